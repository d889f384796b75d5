using System;
using System.Collections.Generic;
using System.IO;
using Valvobex.Atlas.DocXEngine.Io;

namespace Valvobex.Reporting.Common.Models
{
    /// <summary>
    /// Templates folder, the previews made of its templates and the last choice, kept as JSON in
    /// %ReportingData%/TemplateSettings.json.
    /// </summary>
    public class TemplateSettings
    {
        public static string TemplateSettingsFilePath = Path.Combine(IOHelpers.GetReportingDataPath(), "TemplateSettings.json");

        private static readonly object locker = new object();

        public TemplateSettings()
        {
            TemplatesPath = IOHelpers.GetDefaultTemplatesPath();
            TemplatePreviews = new List<DocumentPreviewModel>();
        }

        public string TemplatesPath { get; set; }
        public List<DocumentPreviewModel> TemplatePreviews { get; set; }
        public string LastTemplateCategory { get; set; }
        public string LastTemplateFilePath { get; set; }

        /// <summary>
        /// Read from disk on each call, so several processes share one state; a missing or
        /// unreadable file gives default settings.
        /// </summary>
        public static TemplateSettings GetCurrent()
        {
            lock (locker)
            {
                return IOHelpers.GetData<TemplateSettings>(TemplateSettingsFilePath) ?? new TemplateSettings();
            }
        }

        public static bool Store(TemplateSettings settings)
        {
            lock (locker)
            {
                return IOHelpers.StoreData(settings, TemplateSettingsFilePath);
            }
        }
    }

    /// <summary>
    /// The preview of one document: its XPS rendering and one PNG per page.
    /// </summary>
    public class DocumentPreviewModel
    {
        public DocumentPreviewModel()
        {
            PreviewId = Guid.NewGuid().ToString("N");
            PagePaths = new List<PagePreviewModel>();
            Categories = new List<string>();
        }

        public string PreviewId { get; set; }
        public string DocId { get; set; }
        public string DocumentPath { get; set; }
        public string DocumentName { get; set; }
        public string DocumentHash { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsLocked { get; set; }
        public DateTime LastPreviewTime { get; set; }
        public DateTime LastDocumentTime { get; set; }
        public DateTime LastUsedTime { get; set; }
        public bool IsPreviewGenerated { get; set; }
        public List<PagePreviewModel> PagePaths { get; set; }
        public List<string> Categories { get; set; }
        public int PreviewPageNumber { get; set; }
        public string XpsPath { get; set; }
        public string PreviewFolder { get; set; }
    }

    public class PagePreviewModel
    {
        public string Path { get; set; }
        public int PageNumber { get; set; }
    }
}
