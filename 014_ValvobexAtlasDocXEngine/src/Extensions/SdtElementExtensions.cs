/*
 * Extension methods for Word content controls: they read a control's tag value, find the enclosing
 * control, read and resize the size of an embedded picture, and replace a control's text or image
 * data. With flattening, FillText swaps the control for a rebuilt cell, row or run, while Flatten
 * and the flattening FillImage put cloned content in its place. In each of these cases the
 * SdtElement passed in is no longer in the document afterwards. Sizes are in EMUs, and the
 * conversions use 9525 EMUs per pixel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;
using RunProperties = DocumentFormat.OpenXml.Wordprocessing.RunProperties;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;

namespace Valvobex.Atlas.DocXEngine.Extensions
{
  public static class SdtElementExtensions
  {
    /// <summary>
    /// Takes the first Tag anywhere below the control, in document order, and returns its value, or
    /// an empty string when there is no tag or it has no value.
    /// </summary>
    public static string FindContentControlWordId(this SdtElement t)
    {
      var tag = t.Descendants<Tag>().FirstOrDefault();
      if (tag != null && tag.Val != null && tag.Val.HasValue)
      {
        return tag.Val.Value;
      }

      return String.Empty;
    }

    /// <summary>
    /// Starts at the parent, not the control itself, so it returns the nearest enclosing control,
    /// or null once the walk reaches the Document or the root.
    /// </summary>
    public static SdtElement FindParentContentControl(this SdtElement t)
    {
      var current = t.Parent;
      do
      {
        var sdtElement = current as SdtElement;
        if (sdtElement != null)
        {
          return sdtElement;
        }

        current = current.Parent;
      } while (current != null && !(current is Document));

      return null;
    }

    /// <summary>
    /// Reads the first drawing's Extent and converts it to whole pixels: for example, Cx 1905000 /
    /// 9525 gives 200. Returns null when there is no drawing or blip relationship id, when Extent
    /// or Extents is missing, or when either size is not positive.
    /// </summary>
    public static Tuple<int, int> FindImagePhysicalSize(this SdtElement contentControl)
    {
      string imagePartName = null;
      Drawing drawing = contentControl.Descendants<Drawing>().FirstOrDefault();
      if (drawing == null)
      {
        return (null);
      }

      var blip = drawing.Descendants<Blip>().FirstOrDefault();
      if (blip != null)
      {
        imagePartName = blip.Embed;
      }

      if (imagePartName == null)
      {
        return (null);
      }

      Extent extent = drawing.Descendants<Extent>().FirstOrDefault();
      Extents extents = drawing.Descendants<Extents>().FirstOrDefault();

      if (extent != null && extents != null && extent.Cx > 0 && extent.Cy > 0)
      {
        // 9525 EMUs make one pixel at 96 dpi (914400 EMUs per inch divided by 96).
        const double emu = 9525.0;
        // convert the size from EMUs to pixels
        double widthEMU = extent.Cx / emu;
        double heightEMU = extent.Cy / emu;

        // truncate the sizes to int
        return Tuple.Create((int)widthEMU, (int)heightEMU);
      }

      return (null);
    }

    /// <summary>
    /// Normalizes the color to six hex digits: "0xFF336699" loses "0x" and then the leading "FF",
    /// leaving "336699". The color is then set on every RunProperties below the element. Runs
    /// without RunProperties keep their color, and a blank color changes nothing.
    /// </summary>
    private static void ColorTheRun(OpenXmlElement element, string color)
    {
      if (!string.IsNullOrWhiteSpace(color))
      {
        if (color.StartsWith("0x"))
        {
          color = color.Substring(2);
        }

        if (color.Length >= 8)
        {
          color = color.Substring(2);
        }
        var runs = element.Descendants<RunProperties>().ToList();  // carful, run properties also modifies the runs in tables!
        foreach (var prop in runs)
        {
          prop.Color = new DocumentFormat.OpenXml.Wordprocessing.Color { Val = color };
        }
      }
    }

    /// <summary>
    /// Without flatten, the control's first Text gets the value and the color is applied, but the
    /// control stays in place. If the control has no Text, nothing is written. With flatten, a new
    /// node is built from clones of the control's content and put where the control was.
    /// </summary>
    public static void FillText(this SdtElement contentControl, string text, bool flatten = false, string color = null)
    {
      if (!flatten)
      {
        var text_item = contentControl.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>().FirstOrDefault();
        if (text_item != null)
        {
          // Every Text after the first is deleted so the control shows only the new value, which
          // may leave empty runs behind.
          var itemsToDelete = contentControl.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>().Skip(1).ToList();
          foreach (var item in itemsToDelete)
          {
            item.Remove();
          }

          text_item.Text = text;
        }

        ColorTheRun(contentControl, color);
        return;
      }

      // These factories clone the control's first Text, Run or Paragraph. When one is missing they
      // fall back down the chain: a new paragraph wraps a cloned or new run, and a new run wraps a
      // cloned or new Text.
      Func<DocumentFormat.OpenXml.Wordprocessing.Text> getTextFn = () =>
      {
        var result_text = contentControl.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>().FirstOrDefault();
        if (result_text != null)
        {
          return (DocumentFormat.OpenXml.Wordprocessing.Text) result_text.Clone();
        }

        return new DocumentFormat.OpenXml.Wordprocessing.Text();
      };

      Func<Run> getRunFn = () =>
      {
        Run result = contentControl.Descendants<Run>().FirstOrDefault();
        if (result != null)
        {
          return (Run) result.Clone();
        }
        else
        {
          return new Run(getTextFn());
        }
      };

      Func<Paragraph> getParagraphFn = () =>
      {
        Paragraph result = contentControl.Descendants<Paragraph>().FirstOrDefault();
        if (result != null)
        {
          return (Paragraph) result.Clone();
        }
        else
        {
          return new Paragraph(getRunFn());
        }
      };

      DocumentFormat.OpenXml.OpenXmlElement resultNode = null;

      // A cell control becomes a TableCell, and a row control becomes a row with a single cell.
      // Only a run control gets the color in this mode. A block control is only logged and stays
      // in place.
      if (contentControl is SdtCell)
      {
        resultNode = new TableCell(getParagraphFn());
      }
      else if (contentControl is SdtRow)
      {
        resultNode = new TableRow(new TableCell(getParagraphFn()));
      }
      else if (contentControl is SdtRun)
      {
        resultNode = getRunFn();
        ColorTheRun(resultNode, color);
      }
      else
      {
        Log.Message("FillText (flatten): unsupported  content control type: " + contentControl.GetType().Name );
      }

      if (resultNode != null)
      {
        // Only the first Text of the new node gets the value. The rest are removed so that
        // duplicated content from the cloned paragraph or run does not remain.
        var t = resultNode.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>().First();
        t.Text = text;

        var itemsToDelete = resultNode.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>().Skip(1).ToList();
        itemsToDelete.ForEach(x => x.Remove());

        // ReplaceChild puts the new node at the control's position and detaches the control.
        var parent = contentControl.Parent;
        parent.ReplaceChild(resultNode, contentControl);
      }
    }

    /// <summary>
    /// The blip's Embed value is a relationship id, and it is looked up among the main document
    /// part's relationships only. The matching part is cast to ImagePart and gets the new bytes,
    /// while the drawing's markup stays the same.
    /// </summary>
    public static void FillImage(this SdtElement contentControl, Stream source, int width, int height, bool fixProportions = true, bool flatten = false)
    {
      var document = contentControl.GetDocument();

      if (document == null)
      {
        // fail
        return;
      }

      // With flatten, the control is unwrapped before any check below, so it stays unwrapped even
      // if the method then returns early. The drawing is searched for in the inserted clones.
      var drawing = flatten
        ? Flatten(contentControl).SelectMany(e => e.Descendants<Drawing>()).FirstOrDefault()
        : contentControl.Descendants<Drawing>().FirstOrDefault();

      if (drawing == null)
      {
        return;
      }

      var blip = drawing.Descendants<Blip>().FirstOrDefault();

      if (blip == null || blip.Embed == null)
      {
        return;
      }

      var pair = document.MainDocumentPart.Parts.Where(t => t.RelationshipId == blip.Embed).FirstOrDefault();

      if (pair == null)
      {
        return;
      }

      var imagePart = (ImagePart)pair.OpenXmlPart;

      // A failed FeedData is only logged. The method then goes on to the size adjustment.
      try
      {
        imagePart.FeedData(source);
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }

      // With fixProportions, the frame is reshaped to the width:height ratio of the new image
      // while the existing larger side is kept.
      if (!fixProportions)
      {
        return;
      }

      var extent = drawing.Descendants<Extent>().FirstOrDefault();
      var extents = drawing.Descendants<Extents>().FirstOrDefault();

      if (extent == null || extents == null)
      {
        return;
      }

      int newW = width;
      int newH = height;

      if (extent.Cx <= 0 || extent.Cy <= 0 || newW <= 0 || newH <= 0)
      {
        return;
      }

      double ratioOld = (double)extent.Cx / (double)extent.Cy;
      double ratioNew = (double)newW / (double)newH;

      // Ratios within 0.005 count as equal. Example: a 200x200 px frame with a 400x200 image gives
      // ratioNew 2, so the width becomes 200 and the height 100. A 200x400 image gives a width of
      // 100 and a height of 200.
      if (Math.Abs(ratioOld - ratioNew) > 0.005)
      {
        // The integer division truncates the larger side to whole pixels before scaling.
        Int64 maxDimension = Math.Max(extent.Cx, extent.Cy) / 9525;

        // calculate the new size in pixels, but keep proportions
        double newWidthEMU = newW > newH ? maxDimension : maxDimension * ratioNew;
        double newHeightEMU = newW > newH ? maxDimension / ratioNew : maxDimension;

        // Both the inline Extent and the shape Extents are written so that the layout frame and
        // the picture's transform agree. The computed pixel values are truncated before they are
        // multiplied back into EMUs.
        extent.Cx = extents.Cx = (Int64Value)((long)newWidthEMU * 9525);
        extent.Cy = extents.Cy = (Int64Value)((long)newHeightEMU * 9525);
      }
    }

    /// <summary>
    /// Returns the raw EMU width cast to int, not pixels as in FindImagePhysicalSize. It returns 0
    /// when there is no drawing or Extent.
    /// </summary>
    public static int GetWidth(this SdtElement contentControl)
    {
      var drawing = contentControl.Descendants<Drawing>().FirstOrDefault();
      if (drawing == null)
      {
        return 0;
      }

      var extent = drawing.Descendants<Extent>().FirstOrDefault();

      if (extent == null)
      {
        return 0;
      }

      return (int)extent.Cx;
    }

    /// <summary>
    /// Returns the raw EMU height, with the same zero fallbacks as GetWidth.
    /// </summary>
    public static int GetHeight(this SdtElement contentControl)
    {
      var drawing = contentControl.Descendants<Drawing>().FirstOrDefault();
      if (drawing == null)
      {
        return 0;
      }

      var extent = drawing.Descendants<Extent>().FirstOrDefault();

      if (extent == null)
      {
        return 0;
      }

      return (int)extent.Cy;
    }

    /// <summary>
    /// Same flow as the Stream overload, but it reads the image from a path. FileShare.ReadWrite
    /// lets the file be opened while other handles are writing to it. Open errors are logged like
    /// feed errors, and resizing still follows.
    /// </summary>
    public static void FillImage(this SdtElement contentControl, string imagePath, int width, int height, bool fixProportions = true, bool flatten = false)
    {
      var document = contentControl.GetDocument();

      if (document == null)
      {
        // fail
        return;
      }

      var drawing = flatten
        ? Flatten(contentControl).SelectMany(e => e.Descendants<Drawing>()).FirstOrDefault()
        : contentControl.Descendants<Drawing>().FirstOrDefault();

      if (drawing == null)
      {
        return;
      }

      var blip = drawing.Descendants<Blip>().FirstOrDefault();

      if (blip == null || blip.Embed == null)
      {
        return;
      }

      var pair = document.MainDocumentPart.Parts.Where(t => t.RelationshipId == blip.Embed).FirstOrDefault();

      if (pair == null)
      {
        return;
      }

      var imagePart = (ImagePart)pair.OpenXmlPart;

      try
      {
        using (var stream = File.Open(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
          imagePart.FeedData(stream);
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }

      if (!fixProportions)
      {
        return;
      }

      var extent = drawing.Descendants<Extent>().FirstOrDefault();
      var extents = drawing.Descendants<Extents>().FirstOrDefault();

      if (extent == null || extents == null)
      {
        return;
      }

      int newW = width;
      int newH = height;

      if (extent.Cx <= 0 || extent.Cy <= 0 || newW <= 0 || newH <= 0)
      {
        return;
      }

      double ratioOld = (double)extent.Cx / (double)extent.Cy;
      double ratioNew = (double)newW / (double)newH;

      if (Math.Abs(ratioOld - ratioNew) > 0.005)
      {
        Int64 maxDimension = Math.Max(extent.Cx, extent.Cy) / 9525;

        // calculate the new size in pixels, but keep proportions
        double newWidthEMU = newW > newH ? maxDimension : maxDimension * ratioNew;
        double newHeightEMU = newW > newH ? maxDimension / ratioNew : maxDimension;

        extent.Cx = extents.Cx = (Int64Value)((long)newWidthEMU * 9525);
        extent.Cy = extents.Cy = (Int64Value)((long)newHeightEMU * 9525);
      }
    }

    /// <summary>
    /// Replaces the control with clones of its content and returns those clones, which are now in
    /// the tree. For cell and row controls, only the first TableCell or TableRow is kept. A block
    /// control yields each child of its first content block. A run control yields every Run below
    /// it.
    /// </summary>
    public static List<OpenXmlElement> Flatten(this SdtElement contentControl)
    {
      var result = new List<OpenXmlElement>();
      bool cleanup = true;
      if (contentControl is SdtCell)
      {
        var cell = contentControl.Descendants<TableCell>().FirstOrDefault();
        if (cell != null)
        {
          result.Add((DocumentFormat.OpenXml.OpenXmlElement)cell.Clone());
        }
      }
      else if (contentControl is SdtRow)
      {
        var row = contentControl.Descendants<TableRow>().FirstOrDefault();
        if (row != null)
        {
          result.Add((DocumentFormat.OpenXml.OpenXmlElement)row.Clone());
        }
      }
      else if (contentControl is SdtBlock)
      {
        var item = contentControl.Descendants<SdtContentBlock>().FirstOrDefault();
        if (item != null)
        {
          foreach (var childElement in item.ChildElements)
          {
            var element = (OpenXmlElement)childElement.Clone();
            result.Add(element);
          }
        }
      }
      else if (contentControl is SdtRun)
      {
        foreach (var r in contentControl.Descendants<Run>())
        {
          var element = (OpenXmlElement)r.Clone();
          result.Add(element);
        }
      }
      else
      {
        cleanup = false;
        Log.Message("Flatten (contentControl): unsupported content control type: " + contentControl.GetType().Name );
      }

      // Each clone goes directly before the control, and so after the ones inserted earlier, which
      // keeps the original order.
      if (result.Count > 0)
      {
        var parent = contentControl.Parent;
        foreach (var element in result)
        {
          parent.InsertBefore(element, contentControl);
        }
      }

      // A supported control is removed even when it yielded no content, so its content then simply
      // disappears. Unsupported types are left in place.
      if (cleanup)
      {
        contentControl.Remove();
      }

      return result;
    }
  }
}
