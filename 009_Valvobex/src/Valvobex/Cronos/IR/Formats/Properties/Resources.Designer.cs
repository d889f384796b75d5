using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Valvobex.Cronos.IR.Formats.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Valvobex.Cronos.IR.Formats.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string FailedToOpen
        {
            get { return ResourceManager.GetString("FailedToOpen", resourceCulture); }
        }

        internal static string ID
        {
            get { return ResourceManager.GetString("ID", resourceCulture); }
        }

        internal static string MultiFrameExtensions
        {
            get { return ResourceManager.GetString("MultiFrameExtensions", resourceCulture); }
        }

        internal static string NoIRImageOpened
        {
            get { return ResourceManager.GetString("NoIRImageOpened", resourceCulture); }
        }

        internal static string PathMustBeValid
        {
            get { return ResourceManager.GetString("PathMustBeValid", resourceCulture); }
        }

        internal static string PluginID
        {
            get { return ResourceManager.GetString("PluginID", resourceCulture); }
        }

        internal static string SaveFailed
        {
            get { return ResourceManager.GetString("SaveFailed", resourceCulture); }
        }

        internal static string SingleFrameExtensions
        {
            get { return ResourceManager.GetString("SingleFrameExtensions", resourceCulture); }
        }
    }
}
