// Stands in for Spire.Doc, the Word document library (Document, FileFormat) that 040's template
// preview generator calls. Only saving to XPS is done: the document is read with DocumentFormat.OpenXml,
// its paragraphs are laid out line by line on pages of the document's page size and margins (a new
// page at each page break or when a page is full) and written as an XPS package whose text uses the
// first TrueType font found on the machine; without a font the pages hold no text.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc
{
    public enum FileFormat
    {
        XPS
    }

    public class Document
    {
        private const double FontSize = 14.67; // 11 pt in 1/96 inch
        private const double LineHeight = FontSize * 1.3;

        private readonly string fileName;
        private readonly List<List<string>> pages = new List<List<string>>();
        private double pageWidth = 816, pageHeight = 1056, marginLeft = 96, marginTop = 96, marginRight = 96, marginBottom = 96;

        public Document(string fileName)
        {
            this.fileName = fileName;
            Layout();
        }

        /// <summary>
        /// fileFormat is not read, and the output is always an XPS package. Spire.Doc writes
        /// whichever format it is given.
        /// </summary>
        public void SaveToFile(string fileName, FileFormat fileFormat)
        {
            var font = FindFont();
            using (var package = Package.Open(fileName, FileMode.Create))
            {
                Uri fontUri = null;
                if (font != null)
                {
                    fontUri = new Uri("/Resources/font.ttf", UriKind.Relative);
                    var fontPart = package.CreatePart(fontUri, "application/vnd.ms-opentype");
                    using (var stream = fontPart.GetStream())
                    using (var source = File.OpenRead(font))
                    {
                        source.CopyTo(stream);
                    }
                }

                var pageRefs = new StringBuilder();
                for (int i = 0; i < pages.Count; i++)
                {
                    var pageUri = new Uri("/Documents/1/Pages/" + (i + 1) + ".fpage", UriKind.Relative);
                    var part = package.CreatePart(pageUri, "application/vnd.ms-package.xps-fixedpage+xml");
                    if (fontUri != null)
                    {
                        part.CreateRelationship(fontUri, TargetMode.Internal, "http://schemas.microsoft.com/xps/2005/06/required-resource");
                    }

                    WriteText(part, PageXml(pages[i], fontUri));
                    pageRefs.AppendFormat("<PageContent Source=\"{0}\" />", pageUri);
                }

                var docUri = new Uri("/Documents/1/FixedDocument.fdoc", UriKind.Relative);
                WriteText(package.CreatePart(docUri, "application/vnd.ms-package.xps-fixeddocument+xml"),
                    "<FixedDocument xmlns=\"http://schemas.microsoft.com/xps/2005/06\">" + pageRefs + "</FixedDocument>");
                var seqUri = new Uri("/FixedDocumentSequence.fdseq", UriKind.Relative);
                WriteText(package.CreatePart(seqUri, "application/vnd.ms-package.xps-fixeddocumentsequence+xml"),
                    "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"" + docUri + "\" /></FixedDocumentSequence>");
                package.CreateRelationship(seqUri, TargetMode.Internal, "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation");
            }
        }

        /// <summary>
        /// This stub's Close does nothing. Spire.Doc's Close releases the loaded document.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Lines of each page: paragraphs wrapped at the text width (an average character is half
        /// the font size wide), a new page at a page break or when the page is full.
        /// </summary>
        private void Layout()
        {
            using (var doc = WordprocessingDocument.Open(fileName, false))
            {
                var body = doc.MainDocumentPart.Document.Body;
                var sectPr = body.Elements<W.SectionProperties>().LastOrDefault();
                var size = sectPr?.GetFirstChild<W.PageSize>();
                var margin = sectPr?.GetFirstChild<W.PageMargin>();
                if (size?.Width != null && size.Height != null)
                {
                    pageWidth = size.Width.Value / 15.0;
                    pageHeight = size.Height.Value / 15.0;
                }

                if (margin != null)
                {
                    marginLeft = (margin.Left?.Value ?? 1440) / 15.0;
                    marginRight = (margin.Right?.Value ?? 1440) / 15.0;
                    marginTop = (margin.Top?.Value ?? 1440) / 15.0;
                    marginBottom = (margin.Bottom?.Value ?? 1440) / 15.0;
                }

                // Line wrapping here is estimated from one font size and a fixed character width.
                // For example, on the default 816 by 1056 page with 96 margins, the text is 624
                // wide, which gives 85 characters per line, and 864 high, which gives 45 lines per
                // page. Only paragraph text, tabs and page breaks are laid out, with no images,
                // tables or formatting, whereas Spire.Doc renders the document's own fonts and
                // layout.
                var charsPerLine = Math.Max(1, (int)((pageWidth - marginLeft - marginRight) / (FontSize / 2)));
                var linesPerPage = Math.Max(1, (int)((pageHeight - marginTop - marginBottom) / LineHeight));
                var page = new List<string>();
                pages.Add(page);
                foreach (var paragraph in body.Descendants<W.Paragraph>())
                {
                    var text = new StringBuilder();
                    foreach (var element in paragraph.Descendants())
                    {
                        if (element is W.Text t)
                        {
                            text.Append(t.Text);
                        }
                        else if (element is W.TabChar)
                        {
                            text.Append("    ");
                        }
                        else if (element is W.Break br && br.Type != null && br.Type.Value == W.BreakValues.Page)
                        {
                            AddLines(ref page, text.ToString(), charsPerLine, linesPerPage);
                            text.Clear();
                            page = new List<string>();
                            pages.Add(page);
                        }
                    }

                    AddLines(ref page, text.ToString(), charsPerLine, linesPerPage);
                }
            }
        }

        private void AddLines(ref List<string> page, string text, int charsPerLine, int linesPerPage)
        {
            var line = new StringBuilder();
            var lines = new List<string>();
            foreach (var word in text.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > charsPerLine)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                }

                line.Append(line.Length > 0 ? " " : string.Empty).Append(word);
            }

            lines.Add(line.ToString());
            foreach (var l in lines)
            {
                if (page.Count >= linesPerPage)
                {
                    page = new List<string>();
                    pages.Add(page);
                }

                page.Add(l);
            }
        }

        private string PageXml(List<string> lines, Uri fontUri)
        {
            var xml = new StringBuilder();
            xml.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                "<FixedPage xmlns=\"http://schemas.microsoft.com/xps/2005/06\" xml:lang=\"und\" Width=\"{0}\" Height=\"{1}\">", pageWidth, pageHeight);
            for (int i = 0; i < lines.Count && fontUri != null; i++)
            {
                if (lines[i].Trim().Length == 0)
                {
                    continue;
                }

                xml.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                    "<Glyphs Fill=\"#FF000000\" FontUri=\"{0}\" FontRenderingEmSize=\"{1}\" OriginX=\"{2}\" OriginY=\"{3}\" UnicodeString=\"{4}\" />",
                    fontUri, FontSize, marginLeft, marginTop + (i + 1) * LineHeight, SecurityElement.Escape(lines[i].StartsWith("{") ? "{}" + lines[i] : lines[i]));
            }

            return xml.Append("</FixedPage>").ToString();
        }

        private static void WriteText(PackagePart part, string text)
        {
            using (var writer = new StreamWriter(part.GetStream(FileMode.Create), new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }

        private static string FindFont()
        {
            foreach (var folder in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts" })
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }

                var fonts = Directory.GetFiles(folder, "*.ttf", SearchOption.AllDirectories).OrderBy(x => x).ToList();
                var font = fonts.FirstOrDefault(x => Path.GetFileName(x).StartsWith("arial", StringComparison.OrdinalIgnoreCase) || Path.GetFileName(x).StartsWith("DejaVuSans.", StringComparison.OrdinalIgnoreCase))
                           ?? fonts.FirstOrDefault();
                if (font != null)
                {
                    return font;
                }
            }

            return null;
        }
    }
}
