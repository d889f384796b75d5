/*
 * Creates a serial port trigger when the element's Id attribute names that type. Any other Id
 * throws NotImplementedException, and a missing Id attribute throws NullReferenceException.
 */
using System;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

using Valvobex.Cronos.Entities;


namespace Valvobex.Cronos.IO.Trigger
{
    public class TriggerFactory 
    {
        public static ITrigger Create(XElement id)
        {
            if ((XName)id.Attribute((XName)"Id").Value == Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoSerialPortTriggerXName)
            {
                return new SerialPortTrigger();
            }
            throw new NotImplementedException();
        }
    }
}
