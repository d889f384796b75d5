using System;
 
 
 
namespace Valvobex.Cronos.Net.CameraUpdate

{
    /// <summary>
    ///   Use for getting event from the camera.
    /// </summary>
    public class EngineEventArgs : EventArgs
    {
        private string _message;
        private FIFEngineEvents _engineEvents;
        private FIFEngineEventsResult _result;
        private int _retVal;
 
 
        /// <summary>
        ///   Initializes a new instance of the EngineEventArgs class.
        /// </summary>
        /// <param name="msg"> The message </param>
        /// <param name="ev"> The event. </param>
        /// <param name="result"> The result. </param>
        public EngineEventArgs(string msg, FIFEngineEvents ev, FIFEngineEventsResult result)
        {
            // RetVal is not set here and stays 0 until a handler assigns it.
            Message = msg;
            EngineEvents = ev;
            Result = result;
        }
 
 
        /// <summary>
        ///   Get / set the string message that is added or passed to the event.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
 
 
        /// <summary>
        ///   Get / Set the event call type.
        /// </summary>
        public FIFEngineEvents EngineEvents
        {
            get { return _engineEvents; }
            set { _engineEvents = value; }
        }
 
 
        /// <summary>
        ///   Intialize the parameter.
        /// </summary>
        public FIFEngineEventsResult Result
        {
            // Writable so that a handler can pass a result back to the engine through these args.
            get { return _result; }
            set { _result = value; }
        }
 
 
        /// <summary>
        ///   Get/ Set the Return value that is passed out after
        /// </summary>
        public int RetVal
        {
            // Writable, so a handler can set a value that the raiser may read after the event.
            get { return _retVal; }
            set { _retVal = value; }
        }
    }
}
