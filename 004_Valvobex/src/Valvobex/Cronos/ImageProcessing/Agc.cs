using System;

namespace Valvobex.Cronos.ImageProcessing
{
    /// <summary>
    /// The 16-byte AGC object that AgcFilter allocates; it holds the handle of its ColorAgc.
    /// </summary>
    internal struct Agc
    {
        public IntPtr State;
        public IntPtr Reserved;
    }
}
