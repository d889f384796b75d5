// Stand-in for OpenXmlPowerTools' DocumentBuilder (WmlDocument, Source, DocumentBuilder.BuildDocument)
// that 014 joins report sections with: every source is a range of body elements of one document.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace OpenXmlPowerTools
{
    /// <summary>
    /// A Word document held in memory.
    /// </summary>
    public class WmlDocument
    {
        public WmlDocument(string fileName)
        {
            FileName = fileName;
            DocumentByteArray = File.ReadAllBytes(fileName);
        }

        public string FileName { get; }

        public byte[] DocumentByteArray { get; }
    }

    /// <summary>
    /// Count body elements of a document from Start on.
    /// </summary>
    public class Source
    {
        public Source(WmlDocument source, int start, int count, bool keepSections)
        {
            WmlDocument = source;
            Start = start;
            Count = count;
            KeepSections = keepSections;
        }

        public WmlDocument WmlDocument { get; }

        public int Start { get; }

        public int Count { get; }

        public bool KeepSections { get; }
    }

    public static class DocumentBuilder
    {
        /// <summary>
        /// Writes the first source's document to fileName with its body made of the sources' ranges in
        /// order, keeping the document's last section properties. Every copy of a range gets its own
        /// copies of the images it shows, so filling one picture leaves the others alone.
        /// </summary>
        public static void BuildDocument(List<Source> sources, string fileName)
        {
            // The byte arrays are compared by reference, so sources from two WmlDocument objects
            // are rejected here even when both were read from one file. OpenXmlPowerTools'
            // BuildDocument merges ranges taken from different documents.
            if (sources.Any(s => s.WmlDocument.DocumentByteArray != sources[0].WmlDocument.DocumentByteArray))
            {
                throw new System.NotSupportedException("All sources must be ranges of one document.");
            }

            using (var stream = new MemoryStream())
            {
                var bytes = sources[0].WmlDocument.DocumentByteArray;
                stream.Write(bytes, 0, bytes.Length);
                using (var doc = WordprocessingDocument.Open(stream, true))
                {
                    var mainPart = doc.MainDocumentPart;
                    var body = mainPart.Document.Body;
                    var elements = body.ChildElements.ToList();
                    var lastSection = body.Elements<SectionProperties>().LastOrDefault();
                    var usedImageIds = new HashSet<string>();
                    var newChildren = new List<OpenXmlElement>();

                    foreach (var source in sources)
                    {
                        foreach (var element in elements.Skip(source.Start).Take(source.Count))
                        {
                            if (element is SectionProperties)
                            {
                                continue;
                            }

                            var copy = element.CloneNode(true);
                            if (!source.KeepSections)
                            {
                                foreach (var sectPr in copy.Descendants<SectionProperties>().ToList())
                                {
                                    sectPr.Remove();
                                }
                            }

                            CopyImages(mainPart, copy, usedImageIds);
                            newChildren.Add(copy);
                        }
                    }

                    body.RemoveAllChildren();
                    body.Append(newChildren);
                    if (lastSection != null)
                    {
                        body.Append(lastSection.CloneNode(true));
                    }

                    mainPart.Document.Save();
                }

                File.WriteAllBytes(fileName, stream.ToArray());
            }
        }

        private static void CopyImages(MainDocumentPart mainPart, OpenXmlElement copy, HashSet<string> usedImageIds)
        {
            foreach (var element in new[] { copy }.Concat(copy.Descendants()))
            {
                foreach (var attribute in element.GetAttributes().Where(a => a.NamespaceUri == "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                {
                    var part = mainPart.Parts.Where(p => p.RelationshipId == attribute.Value).Select(p => p.OpenXmlPart).OfType<ImagePart>().FirstOrDefault();
                    if (part == null || usedImageIds.Add(attribute.Value))
                    {
                        continue;
                    }

                    var newPart = mainPart.AddImagePart(part.ContentType);
                    using (var data = part.GetStream())
                    {
                        newPart.FeedData(data);
                    }

                    var newId = mainPart.GetIdOfPart(newPart);
                    usedImageIds.Add(newId);
                    element.SetAttribute(new OpenXmlAttribute(attribute.Prefix, attribute.LocalName, attribute.NamespaceUri, newId));
                }
            }
        }
    }
}
