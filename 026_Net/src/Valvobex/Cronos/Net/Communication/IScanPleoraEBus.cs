/*
 * Declares an abstract scan that fills a caller-supplied object list within a time limit and
 * returns whether it succeeded.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.Communication
{
    public abstract class IScanPleoraEBus
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Scan(List<object> listPleoraDeviceInfo, uint nTimeOut);
    }
}
