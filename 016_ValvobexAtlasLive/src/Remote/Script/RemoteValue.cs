using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Valvobex.Atlas.Live.Remote.Script
{
    /// <summary>
    /// Base class for scripting classes (for getting or setting values on the camera).
    /// </summary>
    /// <remarks>
    /// <para>
    /// The class is never instantiated directly, but only through its derived classes.
    /// For example, <see cref="RemoteDouble"/> is a value whose data type is double and <see cref="RemoteBool"/> is boolean.
    /// </para>
    /// </remarks>
    public abstract class RemoteValue
    {
        /// <summary>
        /// Never read or written in this class.
        /// </summary>
        private CommandCategory Category { get; set; }

        /// <summary>
        /// Determines whether the value should be set or got from camera. 
        /// </summary>
        public CommandType Command { get; set; }

        /// <summary>
        /// Path on the camera in dotted notation, for example: Root.General.CameraModel for getting the camera model information,
        /// that has string data type.
        /// </summary>
        /// <seealso cref="RemoteControl.GetValue(string,out int)"/> 
        public string Path { get; set; }

        /// <summary>
        /// Value that is send/get from a camera.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Contains a double precision value that is send/got from a camera.
    /// </summary>
    public class RemoteDouble : RemoteValue
    {
        /// <summary>
        /// Initializes a RemoteDouble instance.
        /// </summary>
        /// <param name="value">Set value.</param>
        public RemoteDouble(double value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Contains a boolean value that is send/got from a camera.
    /// </summary>
    public class RemoteBool : RemoteValue
    {
        /// <summary>
        /// Initializes a RemoteBool instance.
        /// </summary>
        /// <param name="value">Set value.</param>
        public RemoteBool(bool value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Contains an integer value that is send/got from a camera.
    /// </summary>
    public class RemoteInt : RemoteValue
    {
        /// <summary>
        /// Initializes a RemoteInt instance.
        /// </summary>
        /// <param name="value">Set value.</param>
        public RemoteInt(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Contains a string value that is send/got from a camera.
    /// </summary>
    public class RemoteString : RemoteValue
    {
        /// <summary>
        /// Holds a string read from or sent to the camera; null is stored as given.
        /// </summary>
        public RemoteString(string value)
        {
            Value = value;
        }
    }
}
