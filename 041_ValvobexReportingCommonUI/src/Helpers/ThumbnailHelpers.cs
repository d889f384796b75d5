/*
 * Loads an image file as a small thumbnail of a given pixel height and passes it to a callback
 * rather than returning it. If the file is missing, too short or fails to decode, it falls back to
 * IconHelpers.FromPath. Decoding runs inside Run.Dispatched. One particular HRESULT is logged as
 * an unsupported image, and other exceptions are logged in full.
 */
using System;
using System.IO;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.Common.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Atlas.DocXEngine.Maintenance;

namespace Valvobex.Reporting.Common.UI.Helpers
{
    public class ThumbnailHelpers
    {
        public static void ExtractThumb(Action<ImageSource> applyThumb, string filePath, int thumbSize = 32)
        {
            var info = new FileInfo(filePath);
            // A missing file or one under 4 bytes is never decoded, and the fallback runs here,
            // before anything is dispatched.
            if (!info.Exists || info.Length < 4)
            {
                ReportInvalidImage(filePath);
                IconHelpers.FromPath(applyThumb, filePath, thumbSize, true);
                return;
            }
            Run.Dispatched(() =>
            {
                try
                {
                    var bitmap = new BitmapImage();
                    // FileShare.ReadWrite lets the file be read even while another handle has it
                    // open for writing.
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        bitmap.BeginInit();
                        // OnLoad reads the whole image during EndInit, so the using block can
                        // close the stream without losing pixels.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = stream;
                        // Only the height is set, so the width scales to keep the aspect ratio: a
                        // 640x480 image with thumbSize 32 decodes to about 43x32.
                        bitmap.DecodePixelHeight = thumbSize;
                        bitmap.EndInit();
                    }

                    if (applyThumb != null)
                        applyThumb(bitmap);
                }
                catch(Exception e)
                {
                    var hresult = e.GetHResult();
                    if (hresult == -2146233067)
                    {
                        ReportInvalidImage(filePath);
                    }
                    else
                        Log.Exception(e);
                    IconHelpers.FromPath(applyThumb, filePath, thumbSize, true);
                }
            });
        }

        private static void ReportInvalidImage(string filePath)
        {
            Log.Message(String.Format("{0}: ExtractThumb: {1} is not supported/invalid (full path: {2})", nameof(ThumbnailHelpers), Path.GetFileName(filePath), filePath));
        }
    }
}
