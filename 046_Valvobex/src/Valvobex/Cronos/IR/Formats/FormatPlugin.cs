/*
 * Publishes the identifier and extension tables of its IRSDKFactory base under the plugin
 * interface and forwards disposal to the base. The tables come from the base's parameterless
 * constructor, which reads them from resources.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IR.Formats
{
    public class FormatPlugin : IRSDKFactory, IFormatPlugin
    {
        public FormatPlugin()
            : base()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Initialize()
        {
            // No setup is done, and success is reported in every case.
            return true;
        }

        // Pertains to this plugin instance only
        public virtual string[] Identifiers { get { return _ID; } }
        /// <summary>
        /// Returns the base's array reference itself. It is null if loading the resources failed in
        /// the base constructor.
        /// </summary>
        public virtual string PluginIdentifier { get { return _pluginID; } }
        public virtual string[] SingleFrameExtensions { get { return _singleFrameExtensions; } }
        public virtual string[] MultiFrameExtensions { get { return _multiFrameExtensions; } }
        public virtual string FriendlyName { get { return "IRSDK file formats"; } }

        // Summary:
        //     Resource cleanup during finalization.
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // Passes the same disposing flag this method received on to the base class.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
