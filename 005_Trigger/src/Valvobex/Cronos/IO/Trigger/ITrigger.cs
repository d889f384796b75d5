using System.Xml.Linq;



namespace Valvobex.Cronos.IO.Trigger
{ 
    public interface ITrigger : System.IDisposable
    {	
        /// <summary>
        /// Raised when the trigger line changes.
        /// </summary>
        event System.EventHandler<TriggerChangedEventArgs> TriggerChanged;

        /// <summary>
        /// The trigger line's current level; false when not connected.
        /// </summary>
        bool State { get; }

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
