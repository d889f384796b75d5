using System.Xml.Linq;



namespace Valvobex.Cronos.IO.Trigger
{ 
    public interface ITrigger
    {	
        /// <summary>
        /// Lists the available ports so one can be chosen.
        /// </summary>
        XElement Settings{ get;} 

        /// <summary>
        /// Reconnecting replaces any port connected before.
        /// </summary>
        void Connect( XElement settings); 

        void Disconnect();
	
    }
}
