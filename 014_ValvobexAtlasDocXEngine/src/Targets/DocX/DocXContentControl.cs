/*
 * Wraps a Word content control (an Open XML `SdtElement`) and implements the content-control
 * operations, mostly by passing the element and the inherited `FillFlat` setting to extension
 * methods. `FillHyperlink` is the one operation built here. It fills the text, then registers an
 * external hyperlink relationship and a PNG image part loaded from an embedded resource. It then
 * builds a clickable inline picture pointing at both and places it after the field. For a
 * cell-level control the whole cell is rebuilt around a block-level control so the icon can sit
 * beside the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Extensions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Maintenance;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
	public class DocXContentControl : DocXElement, IContentControl
	{
		/// <summary>
		/// Holds the same element given to the base, typed as `SdtElement` so the content-control
		/// extension methods can be called on it.
		/// </summary>
		private readonly SdtElement _sdtElement;

		public DocXContentControl(SdtElement docxContentControl, DocumentFormat.OpenXml.Packaging.WordprocessingDocument document, bool flatten = false) : base(docxContentControl, document, flatten)
		{
			_sdtElement = docxContentControl;
		}

		#region IContentControl Members

		public string GetWordId()
		{
			return _sdtElement.FindContentControlWordId();
		}

		/// <summary>
		/// Only the first `Tag` descendant is rewritten; if the control has no tag, nothing changes
		/// and only a log line is written.
		/// </summary>
		public void ChangeRefId(string newId)
		{
			var tag = _sdtElement.Descendants<Tag>().FirstOrDefault();

			if (tag == null)
			{
				Log.Message($"{typeof(IdHelpers).Name}: ChangeFieldId: Unable to update field TAG!");
				return;
			}

			tag.Val = new StringValue(newId);
		}

		public void FillText(string text, string color = null)
		{
			_sdtElement.FillText(text, FillFlat, color);
		}

		public int GetHeight()
		{
			return _sdtElement.GetHeight();
		}

        public int GetWidth()
        {
            return _sdtElement.GetWidth();
        }

        /// <summary>
        /// The text is filled before anything can fail, so a bad link or missing resource still
        /// leaves the text in place. The failure is only logged by the catch below.
        /// </summary>
        public void FillHyperlink(string text, string link)
        {
            try
            {
                // Fill the text
                _sdtElement.FillText(text, FillFlat, null);

                // Return if no text
                if (String.IsNullOrWhiteSpace(text)) return;

                // `RelativeOrAbsolute` lets relative link strings through; a string that is not a
                // valid URI throws and ends the method after the text fill.
                var uri = new Uri(link, UriKind.RelativeOrAbsolute);

                // The relationship is external, and its `Id` becomes the picture's click target in
                // `CreateHyperlinkImage`.
                var linkRelationship = Document.MainDocumentPart.AddHyperlinkRelationship(uri, true);

                var imagePart = Document.MainDocumentPart.AddImagePart(ImagePartType.Png);

                var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

                // Picks the first embedded resource whose name contains "Link.png", whatever
                // namespace prefix it carries.
                var resourceName = executingAssembly.GetManifestResourceNames().Where(x => x.Contains("Link.png")).FirstOrDefault();

                using (var stream = executingAssembly.GetManifestResourceStream(resourceName))
                {
                    imagePart.FeedData(stream);
                }

                // The image part's relationship id is what the picture's `Blip.Embed` points at,
                // so the PNG data and the drawing stay linked.
                var linkImage = CreateHyperlinkImage(Document.MainDocumentPart.GetIdOfPart(imagePart), linkRelationship.Id);

                // A cell-level control wraps a whole table cell, so a run cannot be placed next to
                // it. The cell is rebuilt as tc > tcPr, p > pPr, block control (properties,
                // end-char properties, content holding one run), then a run with a space and the
                // icon, then a bookmark pair.
                if (_sdtElement is SdtCell)
                {
                    // Deep clones are used so the new cell owns its own copies while the old
                    // element is still attached. Removing the placeholder keeps the new control
                    // from pointing at placeholder text.
                    var properties = (SdtProperties)_sdtElement.Descendants<SdtProperties>().First().CloneNode(true);

                    var placeholder = properties.Descendants<SdtPlaceholder>().FirstOrDefault();

                    placeholder?.Remove();

                    // Each `First()` throws if the original cell lacks that element; the catch
                    // below logs it and the rest of the rebuild is skipped.
                    OpenXmlElement cellProperties = _sdtElement.Descendants<ParagraphProperties>().First().CloneNode(true);

                    // Only the first run of the filled text is carried into the new control, so
                    // text spread over several runs keeps just its first run.
                    OpenXmlElement cellRun = (Run)_sdtElement.Descendants<Run>()
                        .First()
                        .CloneNode(true);

                    // Paragraph attributes are copied so the new paragraph keeps the original
                    // paragraph's identity attributes.
                    var attributes = _sdtElement.Descendants<Paragraph>().First().GetAttributes();

                    OpenXmlElement cellPropertyElement = _sdtElement.Descendants<TableCellProperties>().First().CloneNode(true);

                    var cell = new TableCell();
                    cell.AppendChild(cellPropertyElement);

                    var paragraph = new Paragraph();
                    foreach (var attribute in attributes)
                        paragraph.SetAttribute(attribute);

                    cell.AppendChild(paragraph);

                    paragraph.AppendChild(cellProperties);

                    var sdtBlock = new SdtBlock();
                    paragraph.AppendChild(sdtBlock);

                    sdtBlock.AppendChild(properties);
                    sdtBlock.AppendChild(new SdtEndCharProperties());

                    var sdtContentRun = new SdtContentBlock();
                    sdtBlock.AppendChild(sdtContentRun);

                    sdtContentRun.AppendChild(cellRun);

                    // Inserted after the block control, so the space and icon are inside the
                    // paragraph but outside the control's content.
                    sdtBlock.InsertAfterSelf(new Run(new DocumentFormat.OpenXml.OpenXmlElement[] { new Text(" "), linkImage }));

                    // seems to be important to work
                    paragraph.AppendChild(new BookmarkStart() { Id = "0", Name = "_GoBack" });
                    paragraph.AppendChild(new BookmarkEnd() { Id = "0" });

                    // With a parent, the new cell takes the control's place; a detached control
                    // gets the cell appended inside it instead.
                    if (_sdtElement.Parent != null)
                        _sdtElement.Parent.ReplaceChild(cell, _sdtElement);
                    else
                        _sdtElement.Append(cell);
                }
                else if (_sdtElement.Parent == null)
                {
                    // The space and icon go in one run after the field's last run, inside its content.
                    _sdtElement.Descendants<Run>().Last().InsertAfterSelf(new Run(new DocumentFormat.OpenXml.OpenXmlElement[] { new Text(" "), linkImage }));
                }
                else
                {
                    // Both runs go directly after the control, so the second insert lands in front
                    // of the first. After this line the order is control, space; after the next it
                    // is control, icon, space.
                    _sdtElement.InsertAfterSelf(new Run(new DocumentFormat.OpenXml.OpenXmlElement[] { new Text(" ") }));
                    _sdtElement.InsertAfterSelf(new Run(linkImage));
                }
            }
            catch (Exception e)
            {
                // Every exception is swallowed here. Relationships or parts added before the
                // failure stay in the package.
                Log.Message("FillHyperlink failed!");
                Log.Exception(e);
            }
        }

        public void FillImage(string path, int width, int height, bool fixProportions)
        {
            _sdtElement.FillImage(path, width, height, fixProportions, FillFlat);
        }

        public void FillImage(System.IO.Stream source, int width,
            int height, bool fixProportions)
        {
            _sdtElement.FillImage(source, width, height, fixProportions, FillFlat);
        }

        public void Flatten()
        {
            _sdtElement.Flatten();
        }

        #endregion

        /// <summary>
        /// Builds an inline DrawingML picture of the embedded PNG. When a hyperlink relationship id
        /// is given, clicking the picture follows that relationship; with null the picture is not
        /// clickable.
        /// </summary>
        private OpenXmlElement CreateHyperlinkImage(string imageRelationshipId, string hyperlinkRelationshipId = null)
        {
            // The size is in EMUs (914400 per inch), so 160000 gives a square of about 0.175 inch,
            // or 12.6 pt, per side.
            var cx = 160000L;
            var cy = cx;

            // Every icon built here gets the same id 1 and the name "Link".
            DW.DocProperties docProperties =
                new DW.DocProperties()
                {
                    Id = 1U,
                    Name = "Link"
                };

            if (hyperlinkRelationshipId != null)
            {
                docProperties.HyperlinkOnClick =
                    new A.HyperlinkOnClick()
                    {
                        Id = hyperlinkRelationshipId
                    };
            }

            // The inline extent and the shape's `Transform2D` extents both use cx and cy, so the
            // displayed size matches the picture's own size.
            return new Drawing(
                    new DW.Inline(
                        new DW.Extent()
                        {
                            Cx = cx,
                            Cy = cy
                        },
                        new DW.EffectExtent()
                        {
                            LeftEdge = 0L,
                            TopEdge = 0L,
                            RightEdge = 0L,
                            BottomEdge = 0L
                        },
                        docProperties,
                        new DW.NonVisualGraphicFrameDrawingProperties(
                            new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks() { NoChangeAspect = true }),
                        new A.Graphic(
                            new A.GraphicData(
                                new PIC.Picture(
                                    new PIC.NonVisualPictureProperties(
                                        new PIC.NonVisualDrawingProperties()
                                        {
                                            Id = 0U,
                                            Name = "Link.png",

                                        },
                                        new PIC.NonVisualPictureDrawingProperties()),

                                    new PIC.BlipFill(
                                        new DocumentFormat.OpenXml.Drawing.Blip(
                                            new DocumentFormat.OpenXml.Drawing.BlipExtensionList(
                                              new DocumentFormat.OpenXml.Drawing.BlipExtension()
                                              {
                                                  Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}",
                                              }))
                                        {
                                            // The `Embed` relationship id ties this picture to the
                                            // image part added by the caller. The `Print`
                                            // compression state marks the image for print quality.
                                            Embed = imageRelationshipId,
                                            CompressionState =
                                            DocumentFormat.OpenXml.Drawing.BlipCompressionValues.Print
                                        },
                                        new DocumentFormat.OpenXml.Drawing.Stretch(
                                            new DocumentFormat.OpenXml.Drawing.FillRectangle())),

                                    new PIC.ShapeProperties(
                                        new DocumentFormat.OpenXml.Drawing.Transform2D(
                                            new DocumentFormat.OpenXml.Drawing.Offset() { X = 0L, Y = 0L },
                                            new DocumentFormat.OpenXml.Drawing.Extents()
                                            {
                                                Cx = cx,
                                                Cy = cy
                                            }),

                                        new DocumentFormat.OpenXml.Drawing.PresetGeometry(
                                            new DocumentFormat.OpenXml.Drawing.AdjustValueList()
                                        )
                                        { Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle }))
                            )
                            { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })
                    )
                    {
                        // Zero distances leave no extra gap between the icon and the surrounding
                        // text.
                        DistanceFromTop = 0U,
                        DistanceFromBottom = 0U,
                        DistanceFromLeft = 0U,
                        DistanceFromRight = 0U
                    }
                );
        }
    }
}
