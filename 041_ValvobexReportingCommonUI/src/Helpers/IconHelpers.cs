using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Threading;

namespace Valvobex.Reporting.Common.UI.Helpers
{
    public static class IconHelpers
    {
        /// <summary>
        /// Hands the shell icon of the file (Windows shell), scaled to size, to apply; on the
        /// dispatcher when dispatched.
        /// </summary>
        public static void FromPath(Action<ImageSource> apply, string path, int size, bool dispatched)
        {
            Action extract = () =>
            {
                try
                {
                    using (var icon = Icon.ExtractAssociatedIcon(path))
                    {
                        if (icon == null)
                        {
                            return;
                        }

                        var source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(size, size));
                        source.Freeze();
                        apply?.Invoke(source);
                    }
                }
                catch (Exception e)
                {
                    Log.Message("IconHelpers.FromPath: " + path + ": " + e.Message);
                }
            };

            if (dispatched)
            {
                Run.Dispatched(extract);
            }
            else
            {
                extract();
            }
        }
    }
}
