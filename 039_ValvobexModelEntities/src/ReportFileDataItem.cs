/*
 * Represents a report file entry whose kind comes from its file extension, and builds a thumbnail
 * for .repx reports by reading them as OPC packages. The thumbnail path runs CreateThumbnail, then
 * CreateThumbnailImage, then OpenFromPackage, which follows a package-level relationship to the
 * document part, copies that part into a temp folder, and loads it as XML. ReadPreviews then
 * follows the first preview entry's relationship to an image part, and ByteToBitmapImage decodes
 * its bytes. InternalInitialize, IsReportFile and CreateThumbnail all map extensions through
 * ReportFileTypeFromExtention and ReportExtensions, where kinds with several extensions use
 * pipe-separated lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Valvobex.Cronos.Model.Interfaces;
using Microsoft.Practices.Unity;

namespace Valvobex.Model.Entities
{
    using ReportFileKind = ReportFileType;

    public class ReportFileDataItem : DataItem, IReportFileDataEntity
    {
        /// <summary>
        /// Relationship type searched at package level to locate the main report document part.
        /// </summary>
        private const string PACKAGE_RELATIONSHIP_TYPE = "http://valvobex.com/reportdocument";
        /// <summary>
        /// Local name of the attribute, in the R namespace, whose value is the relationship id on a
        /// preview element.
        /// </summary>
        private const string SECTION_ID = "ID";
        private const string PreviewsXName = "Previews";
        /// <summary>
        /// Pixel height used to decode previews; because only the height is set, the width follows
        /// the image's aspect ratio.
        /// </summary>
        private const int ICON_SIZE = 80;

        // ReSharper disable once InconsistentNaming
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace Rep = "http://valvobex.com/reportml/main";

        /// <summary>
        /// Holds a ReportFileType value as an int and is set from the file name in
        /// InternalInitialize.
        /// </summary>
        public virtual int ReportFileType { get; set; }

        protected override void InternalSaveFile()
        {
        }

        protected override void CreateThumbnail(bool loadDcImage = true)
        {
            // Only .repx files are read as packages with previews, so other kinds such as .pdf or
            // video get no thumbnail here.
            if (ReportFileTypeFromExtention(Path.GetExtension(FullName)) != ReportFileKind.Repx) return;

            CreateThumbnailImage(FullName);
        }

        private void CreateThumbnailImage(string fullName)
        {
            using (FileStream fileStream = new FileStream(fullName, FileMode.Open))
            {
                byte[] bytes = OpenFromPackage(fileStream);
                // Null means the document has no Previews element or that element has no children.
                if (bytes == null) return;

                // The decoded image goes to the base CreateThumbnail overload that takes a
                // BitmapImage.
                CreateThumbnail(ByteToBitmapImage(bytes));
            }
        }
        
        private static BitmapImage ByteToBitmapImage(byte[] bytes)
        {
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.DecodePixelHeight = ICON_SIZE;
                // OnLoad reads the whole stream during EndInit, so the MemoryStream can be
                // disposed when the using block ends; Freeze then makes the image usable from
                // other threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }

        private static byte[] OpenFromPackage(Stream sourceStream)
        {
            using (Package package = Package.Open(sourceStream, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    // Tick count gives each call its own folder under the temp path and product
                    // name, so extractions do not land in the same directory.
                    var tempName = DateTime.Now.Ticks.ToString();
                    DirectoryInfo tempDirectory =
                        Directory.CreateDirectory(Path.GetTempPath() + GetProductName() + "\\" + tempName);

                    PackageRelationship documentRelationship =
                        package.GetRelationshipsByType(PACKAGE_RELATIONSHIP_TYPE).FirstOrDefault();

                    // Resolves the relationship target against the package root to get an absolute
                    // part URI for GetPart.
                    Uri documentUri = PackUriHelper.ResolvePartUri(
                        new Uri("/", UriKind.Relative), documentRelationship.TargetUri);

                    PackagePart documentPart = package.GetPart(documentUri);

                    string documentFullName = ExtractPart(documentPart, tempDirectory.FullName);

                    XElement rootElement = XElement.Load(documentFullName);

                    return ReadPreviews(rootElement, documentPart, package);
                }
                catch (Exception ex)
                {
                    // ReSharper disable once ExceptionNotDocumented
                    FileStream fileStream = sourceStream as FileStream;
                    // For a file stream the file name is added to the log text; the general
                    // message is logged in every case and the exception is rethrown unchanged.
                    if (fileStream != null)
                    {
                        Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Failed to open report package" + fileStream.Name, ex);
                    }
                    Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Failed to open report package.", ex);
                    throw;
                }
            }
        }

        private static string GetProductName()
        {
            string productName = null;

            // Expects a named "ProductInfo" dictionary registration in the container; if the
            // "ProductName" key is absent, the indexer throws KeyNotFoundException.
            var unityContainer = EntitiesUtilities.Container;
            var productInfo = (Dictionary<string, string>) unityContainer.Resolve(typeof (Dictionary<string, string>),
                "ProductInfo");

            productName = productInfo["ProductName"];

            return productName;
        }

        // ReSharper disable once ExceptionNotDocumented
        private static string ExtractPart(PackagePart packagePart, string targetDirectory)
        {
            // Only the last segment of the part URI is kept, so the extracted file has the part's
            // own file name.
            string targetName = targetDirectory + "\\" + Path.GetFileName(packagePart.Uri.ToString());

            using (FileStream fileStream = new FileStream(targetName, FileMode.Create))
            {
                // Part content is copied in 4096-byte chunks; Read returns 0 only at end of
                // stream, which ends the loop.
                CopyStream(packagePart.GetStream(), fileStream);
            }

            return targetName;
        }

        // ReSharper disable once ExceptionNotDocumented
        private static void CopyStream(Stream source, Stream target)
        {
            const int bufSize = 0x1000;
            byte[] buf = new byte[bufSize];
            int bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }

        private static byte[] ReadPreviews(XElement rootElement, PackagePart documentPart, Package package)
        {
            byte[] bytes = null;

            // SingleOrDefault throws if the root has more than one Previews element, and gives
            // null if it has none.
            XElement previewsElement = rootElement.Elements(Rep + PreviewsXName).SingleOrDefault();

            if (previewsElement != null)
            {
                if (previewsElement.HasElements)
                {
                    // Only the first preview is used, and its R-qualified ID attribute names a
                    // relationship owned by the document part.
                    XElement previewElement = previewsElement.Elements().FirstOrDefault();

                    PackageRelationship previewRelationship = documentPart.GetRelationship(
                        previewElement.Attribute(R + SECTION_ID).Value);

                    // A part's relationship targets are relative to that part, so they are
                    // resolved against the document part's URI, not the root.
                    Uri previewUri = PackUriHelper.ResolvePartUri(
                        documentPart.Uri, previewRelationship.TargetUri);

                    PackagePart previewPart = package.GetPart(previewUri);

                   Stream stream = previewPart.GetStream();
                    // The whole preview part is buffered into a byte array before the stream is
                    // closed.
                    bytes = ConvertStreamToByteArray(stream);
                    stream.Close();
                }
            }

            return bytes;
        }

        private static byte[] ConvertStreamToByteArray(Stream stream)
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                stream.CopyTo(mStream);
                return mStream.ToArray();
            }
        }

        public ReportFileDataItem()
        {
        }

        /// <summary>
        /// The copy and exact flags go to the base class; this class adds only ReportFileType to
        /// the copy.
        /// </summary>
        protected ReportFileDataItem(ReportFileDataItem source, bool copy, bool exact) : base(source, copy, exact)
        {
            DeepCloneMembers(source);
        }

        public override IPersistenceEntity DeepClone()
        {
            // Both DeepClone and ExactCopy pass copy=false; only the exact flag differs.
            return new ReportFileDataItem(this, false, false);
        }

        public override IPersistenceEntity ExactCopy()
        {
            return new ReportFileDataItem(this, false, true);
        }

        private void DeepCloneMembers(ReportFileDataItem source)
        {
            ReportFileType = source.ReportFileType;
        }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            // Uses Name rather than FullName, since only the extension matters.
            ReportFileType type = ReportFileTypeFromExtention(Path.GetExtension(Name));
            ReportFileType = (int)type;
        }

        public static bool IsReportFile(string extention)
        {
            return ReportFileTypeFromExtention(extention) != ReportFileKind.Unknown;
        }

        public static ReportFileType ReportFileTypeFromExtention(string extention)
        {
            // Path.GetExtension lets callers pass a bare extension, a file name or a full path;
            // for example "Q1.REPX" gives ".REPX", which matches ".repx" when case is ignored.
            if (Path.GetExtension(extention).Equals(ReportExtensions(ReportFileKind.Repx),
                StringComparison.InvariantCultureIgnoreCase))
            {
                return ReportFileKind.Repx;
            }
            else if (Path.GetExtension(extention).Equals(ReportExtensions(ReportFileKind.Pdf),
                StringComparison.InvariantCultureIgnoreCase))
            {
                return ReportFileKind.Pdf;
            }
            else if (ReportExtensions(ReportFileKind.DocOrDocx).Split('|').Any(ext => Path.GetExtension(extention).Equals(ext, 
                StringComparison.InvariantCultureIgnoreCase)))
            {
                return ReportFileKind.DocOrDocx;
            }
            else if (ReportExtensions(ReportFileKind.VideoFile).Split('|').Any(ext => Path.GetExtension(extention).Equals(ext,
                StringComparison.InvariantCultureIgnoreCase)))
            {
                return ReportFileKind.VideoFile;
            }

            // Any unmatched extension, including an empty one, gives Unknown, which IsReportFile
            // treats as not a report.
            return ReportFileKind.Unknown;
        }
        public static string ReportExtensions(ReportFileType type)
        {
            switch (type)
            {
                case ReportFileKind.Repx:
                    return ".repx";
                case ReportFileKind.Pdf:
                    return ".pdf";
                case ReportFileKind.DocOrDocx:
                    return ".doc|.docx";
                case ReportFileKind.Docx:
                    return ".docx";
                case ReportFileKind.VideoFile:
                    return ".mp4|.avi|.mpeg|.mpg";
                default:
                    // Unknown and any value not listed above throw, so callers must not pass
                    // Unknown.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Initialize this files date times.
        /// </summary>
        protected override void InitDates()
        {
            FileInfo info = new FileInfo(FullName);
            if (info.Exists)
            {
                // Only dates still at their default are filled from the file system, so values
                // already loaded are kept; each offset is computed from the local time it belongs
                // to.
                if (DateCreated == default(DateTime))
                {
                    DateCreated = info.CreationTime;
                    DateCreatedOffset = EntitiesUtilities.GetLocalUtcOffset(DateCreated);
                }

                if (DateModified == default(DateTime))
                {
                    DateModified = info.LastWriteTime;
                    DateModifiedOffset = EntitiesUtilities.GetLocalUtcOffset(DateModified);
                }
            }
            else
            {
                // When the file does not exist, the base class decides the dates.
                base.InitDates();
            }
        }
    }
}
