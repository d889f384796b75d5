using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using Valvobex.Reporting.Common.Interfaces;
using Valvobex.Reporting.Common.Models;

namespace Valvobex.Reporting.Common.Helpers
{
    public static class PreviewHelpers
    {
        private static ITemplatePreviewGenerator generator;

        /// <summary>
        /// The generator of template previews; the XPS one unless a host sets its own.
        /// </summary>
        public static ITemplatePreviewGenerator Generator
        {
            get { return generator ?? (generator = new SpirePreviewGenerator()); }
            set { generator = value; }
        }

        /// <summary>
        /// Gives every template of the templates folder a preview entry, one without pages where
        /// none could be made, so the gallery lists it by name.
        /// </summary>
        public static void FindOrCreateAllDummies(Action<DocumentPreviewModel> onOneReady)
        {
            using (new InterProcessMutexLock("VALVOBEX_TemplatePreviewMutex"))
            {
                var settings = TemplateSettings.GetCurrent();
                if (!Directory.Exists(settings.TemplatesPath))
                {
                    return;
                }

                foreach (var filePath in Directory.EnumerateFiles(settings.TemplatesPath, "*.dotx").Where(x => !Path.GetFileName(x).StartsWith("~$")))
                {
                    var preview = settings.TemplatePreviews.FirstOrDefault(x => x.DocumentPath == filePath);
                    if (preview == null)
                    {
                        preview = new DocumentPreviewModel
                        {
                            DocumentPath = filePath,
                            DocumentName = Path.GetFileNameWithoutExtension(filePath).Replace("_", " "),
                            IsTemplate = true,
                            LastDocumentTime = File.GetLastWriteTimeUtc(filePath)
                        };
                        settings.TemplatePreviews.Add(preview);
                    }

                    onOneReady?.Invoke(preview);
                }

                TemplateSettings.Store(settings);
            }
        }
    }

    /// <summary>
    /// Holds a named system mutex for its lifetime, so processes take turns.
    /// </summary>
    public sealed class InterProcessMutexLock : IDisposable
    {
        private readonly Mutex mutex;
        private bool owned;

        public InterProcessMutexLock(string name)
        {
            mutex = new Mutex(false, name);
            try
            {
                owned = mutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                owned = true;
            }
        }

        public void Dispose()
        {
            if (owned)
            {
                mutex.ReleaseMutex();
                owned = false;
            }

            mutex.Dispose();
        }
    }

    public static class XpsHelpers
    {
        /// <summary>
        /// Renders each page of the XPS file to a PNG beside it (page1.png, page2.png …) and
        /// returns their paths. Needs an STA thread.
        /// </summary>
        public static List<string> SaveXpsToPngs(string xpsPath, double dpi = 96)
        {
            var paths = new List<string>();
            var folder = Path.GetDirectoryName(xpsPath);
            using (var xps = new XpsDocument(xpsPath, FileAccess.Read))
            {
                var paginator = xps.GetFixedDocumentSequence().DocumentPaginator;
                for (int i = 0; i < paginator.PageCount; i++)
                {
                    DocumentPage page = paginator.GetPage(i);
                    var bitmap = new RenderTargetBitmap(
                        (int)(page.Size.Width * dpi / 96), (int)(page.Size.Height * dpi / 96), dpi, dpi, PixelFormats.Pbgra32);
                    var background = new DrawingVisual();
                    using (var context = background.RenderOpen())
                    {
                        context.DrawRectangle(Brushes.White, null, new System.Windows.Rect(page.Size));
                    }

                    bitmap.Render(background);
                    bitmap.Render(page.Visual);

                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    var path = Path.Combine(folder, "page" + (i + 1) + ".png");
                    using (var stream = File.Create(path))
                    {
                        encoder.Save(stream);
                    }

                    paths.Add(path);
                }
            }

            return paths;
        }
    }
}
