/*
 * Carries a trigger level and optional XML data to TriggerChanged handlers. Both are set only in
 * the constructor and can't change afterwards. SerialPortTrigger always passes null for the XML.
 */
using System;
using System.Xml.Linq;


namespace Valvobex.Cronos.IO.Trigger
{
    public class TriggerChangedEventArgs 
        : EventArgs
    {
        public TriggerChangedEventArgs([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool state, XElement args)
        {
            this.xmlData = args;
            this.state = state;
        }

        public XElement XMLData
        {
            get
            {
                return this.xmlData;
            }
        }

        public bool State
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.state;
            }
        }

        // Fields
        private XElement xmlData;
        private bool state;
    }

}
