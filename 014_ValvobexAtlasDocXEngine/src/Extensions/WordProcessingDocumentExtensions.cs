/*
 * Extension methods on a WordprocessingDocument that read and write document variables in the
 * settings part and custom file properties in the custom properties part, look up bookmarks, map
 * paragraphs to positions among the body's children, and turn chained page breaks into line
 * breaks. The variable and property methods return an empty string, an empty dictionary, false or
 * NoValue when the part or its root element is missing. Only SetDocumentProperty saves its part;
 * the other writers just change the in-memory element tree. No state is kept between calls, and
 * each call walks the tree again.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Valvobex.Atlas.DocXEngine.Extensions
{
  public static class WordProcessingDocumentExtensions
  {
    /// <summary>
    /// Returns the value of the first variable whose name equals name exactly (case-sensitive), or
    /// an empty string when the settings part, its root, the variable or its value is missing, so
    /// an absent variable and an empty value look the same to callers.
    /// </summary>
    public static string FindDocumentVariable(this WordprocessingDocument doc, string name)
    {
      DocumentSettingsPart documentSettingsPart = doc.MainDocumentPart.DocumentSettingsPart;
      if (documentSettingsPart == null)
        return string.Empty;
      Settings settings = documentSettingsPart.Settings;
      if (settings == null)
        return string.Empty;
      DocumentVariable documentVariable = settings.Descendants<DocumentVariable>().Where<DocumentVariable>(x => x.Name.HasValue && string.Equals(x.Name.Value, name)).FirstOrDefault<DocumentVariable>();
      if (documentVariable != null && documentVariable.Val.HasValue)
        return documentVariable.Val.Value;
      return string.Empty;
    }

    /// <summary>
    /// Builds a name-to-value map of variables, keeping only names that contain namePart
    /// (case-sensitive). A null, empty or whitespace namePart keeps every variable. If two
    /// variables share a name, the later one overwrites the earlier through the indexer.
    /// </summary>
    public static Dictionary<string, string> FindDocumentVariables(
      this WordprocessingDocument doc,
      string namePart = null)
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      DocumentSettingsPart documentSettingsPart = doc.MainDocumentPart.DocumentSettingsPart;
      if (documentSettingsPart == null)
        return dictionary;
      Settings settings = documentSettingsPart.Settings;
      if (settings == null)
        return dictionary;
      IEnumerable<DocumentVariable> source = settings.Descendants<DocumentVariable>();
      if (!string.IsNullOrWhiteSpace(namePart))
        source = source.Where<DocumentVariable>(x => x.Name.HasValue && x.Name.Value.Contains(namePart));
      foreach (DocumentVariable documentVariable in source.ToList<DocumentVariable>())
      {
        if (documentVariable.Name != null && documentVariable.Name.HasValue)
          dictionary[documentVariable.Name.Value] = documentVariable.Val.Value;
      }
      return dictionary;
    }

    /// <summary>
    /// Works like FindDocumentVariables but filters on the value rather than the name. For example,
    /// valuePart "ab" keeps a variable whose value is "xaby", whatever its name is.
    /// </summary>
    public static Dictionary<string, string> SearchDocumentVariables(
      this WordprocessingDocument doc,
      string valuePart = null)
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      DocumentSettingsPart documentSettingsPart = doc.MainDocumentPart.DocumentSettingsPart;
      if (documentSettingsPart == null)
        return dictionary;
      Settings settings = documentSettingsPart.Settings;
      if (settings == null)
        return dictionary;
      IEnumerable<DocumentVariable> source = settings.Descendants<DocumentVariable>();
      if (!string.IsNullOrWhiteSpace(valuePart))
        source = source.Where<DocumentVariable>(x => x.Val.HasValue && x.Val.Value.Contains(valuePart));
      foreach (DocumentVariable documentVariable in source.ToList<DocumentVariable>())
      {
        if (documentVariable.Name != null && documentVariable.Name.HasValue)
          dictionary[documentVariable.Name.Value] = documentVariable.Val.Value;
      }
      return dictionary;
    }

    /// <summary>
    /// Updates the value of the first variable with this exact name, or appends a new variable to
    /// the first DocumentVariables container. Returns false when the settings part, its root or
    /// that container is missing, because no container is ever created here. The part is not saved.
    /// </summary>
    internal static bool SetDocumentVariable(
      this WordprocessingDocument doc,
      string name,
      string value)
    {
      DocumentSettingsPart documentSettingsPart = doc.MainDocumentPart.DocumentSettingsPart;
      if (documentSettingsPart == null)
        return false;
      Settings settings = documentSettingsPart.Settings;
      if (settings == null)
        return false;
      DocumentVariable documentVariable = settings.Descendants<DocumentVariable>().Where<DocumentVariable>(x => x.Name.HasValue && string.Equals(x.Name.Value, name)).FirstOrDefault<DocumentVariable>();
      if (documentVariable == null)
      {
        DocumentVariables parent = settings.Descendants<DocumentVariables>().FirstOrDefault<DocumentVariables>();
        if (parent == null)
          return false;
        documentVariable = new DocumentVariable();
        documentVariable.Name = (StringValue) name;
        documentVariable.Val = new StringValue(value);
        parent.Append((OpenXmlElement) documentVariable);
      }
      else
        documentVariable.Val = new StringValue(value);
      return true;
    }

    /// <summary>
    /// Removes only the first variable with this exact name. It returns true whether or not one
    /// existed, and false only when the settings part or its root is missing.
    /// </summary>
    internal static bool RemoveDocumentVariable(this WordprocessingDocument doc, string name)
    {
      DocumentSettingsPart documentSettingsPart = doc.MainDocumentPart.DocumentSettingsPart;
      if (documentSettingsPart == null)
        return false;
      Settings settings = documentSettingsPart.Settings;
      if (settings == null)
        return false;
      DocumentVariable documentVariable = settings.Descendants<DocumentVariable>().Where<DocumentVariable>(x => x.Name.HasValue && string.Equals(x.Name.Value, name)).FirstOrDefault<DocumentVariable>();
      if (documentVariable == null)
        return true;
      documentVariable.Remove();
      return true;
    }

    /// <summary>
    /// Builds a fresh property whose variant depends on T: int is stored as VTInt32, double and
    /// float as VTDouble, DateTime as VTFileTime, bool as VTBool, and any other type, such as long,
    /// as the ToString text in VTLPWSTR.
    /// </summary>
    internal static bool SetDocumentProperty<T>(
      this WordprocessingDocument doc,
      string name,
      T value)
    {
      CustomDocumentProperty documentProperty = new CustomDocumentProperty();
      Type type = typeof (T);
      if (type == typeof (int))
        documentProperty.VTInt32 = new VTInt32(((object) value).ToString());
      else if (type == typeof (double) || type == typeof (float))
        documentProperty.VTDouble = new VTDouble(((object) value).ToString());
      else if (type == typeof (DateTime))
        documentProperty.VTFileTime = new VTFileTime(string.Format("{0:s}Z", (object) Convert.ToDateTime((object) value)));
      else if (type == typeof (bool))
        documentProperty.VTBool = new VTBool(Convert.ToBoolean((object) value).ToString().ToLower());
      else
        documentProperty.VTLPWSTR = new VTLPWSTR(((object) value).ToString());
      documentProperty.FormatId = (StringValue) "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
      documentProperty.Name = (StringValue) name;
      CustomFilePropertiesPart customFilePropertiesPart = doc.CustomFilePropertiesPart;
      // When the part is missing, it is created with an empty Properties root, so the null check
      // below fails only for an existing part that has no root.
      if (customFilePropertiesPart == null)
      {
        customFilePropertiesPart = doc.AddCustomFilePropertiesPart();
        customFilePropertiesPart.Properties = new DocumentFormat.OpenXml.CustomProperties.Properties();
      }
      DocumentFormat.OpenXml.CustomProperties.Properties properties = customFilePropertiesPart.Properties;
      if (properties == null)
        return false;
      CustomDocumentProperty existingProperty = ((IEnumerable<OpenXmlElement>) properties).OfType<CustomDocumentProperty>().Where<CustomDocumentProperty>(x =>
      {
        if (x.Name != null)
          return x.Name.HasValue;
        return false;
      }).Where<CustomDocumentProperty>(x => x.Name.Value == name).FirstOrDefault<CustomDocumentProperty>();
      // A property with the same name is removed before appending, so replacing a property moves
      // it to the end of the list.
      if (existingProperty != null)
        ((OpenXmlElement) existingProperty).Remove();
      ((OpenXmlElement) properties).AppendChild<CustomDocumentProperty>(documentProperty);
      // Renumbers every property from 2 in document order after each change, so three properties
      // get ids 2, 3 and 4 whatever ids they had before.
      int propertyId = 2;
      foreach (CustomDocumentProperty property in (OpenXmlElement) properties)
        property.PropertyId = (Int32Value) propertyId++;
      ((OpenXmlPartRootElement) properties).Save();
      return true;
    }

    /// <summary>
    /// Finds the first property with this exact name and parses its InnerText according to T. It
    /// returns NoValue when the part, its root or the property is missing, or when parsing fails.
    /// </summary>
    public static DocumentProperty<T> FindDocumentProperty<T>(
      this WordprocessingDocument doc,
      string name)
    {
      CustomFilePropertiesPart customFilePropertiesPart = doc.CustomFilePropertiesPart;
      if (customFilePropertiesPart == null)
        return DocumentProperty<T>.NoValue();
      DocumentFormat.OpenXml.CustomProperties.Properties properties = customFilePropertiesPart.Properties;
      if (properties == null)
        return DocumentProperty<T>.NoValue();
      CustomDocumentProperty documentProperty = ((IEnumerable<OpenXmlElement>) properties).OfType<CustomDocumentProperty>().Where<CustomDocumentProperty>(x =>
      {
        if (x.Name != null)
          return x.Name.HasValue;
        return false;
      }).Where<CustomDocumentProperty>(x => x.Name.Value == name).FirstOrDefault<CustomDocumentProperty>();
      if (documentProperty == null)
        return DocumentProperty<T>.NoValue();
      object obj = (object) null;
      Type type = typeof (T);
      if (type == typeof (int))
      {
        int result;
        if (int.TryParse(((OpenXmlElement) documentProperty).InnerText, out result))
          obj = (object) result;
      }
      else if (type == typeof (double))
      {
        double result;
        if (double.TryParse(((OpenXmlElement) documentProperty).InnerText, out result))
          obj = (object) result;
      }
      else if (type == typeof (DateTime))
      {
        DateTime result;
        if (DateTime.TryParse(((OpenXmlElement) documentProperty).InnerText, out result))
          obj = (object) result;
      }
      else if (type == typeof (bool))
      {
        bool result;
        // bool.TryParse ignores case, so the lower-case "true" written by SetDocumentProperty
        // reads back as true.
        if (bool.TryParse(((OpenXmlElement) documentProperty).InnerText, out result))
          obj = (object) result;
      }
      else
        obj = (object) ((OpenXmlElement) documentProperty).InnerText;
      // obj is still null here only when a TryParse call failed.
      if (obj == null)
        return DocumentProperty<T>.NoValue();
      return new DocumentProperty<T>()
      {
        HasValue = true,
        Value = (T) obj
      };
    }

    /// <summary>
    /// Returns false when the part or its root is missing, and true both when the property was
    /// removed and when none had the name. Unlike SetDocumentProperty, it does not renumber ids or
    /// save the part.
    /// </summary>
    public static bool RemoveDocumentProperty(this WordprocessingDocument doc, string name)
    {
      CustomFilePropertiesPart customFilePropertiesPart = doc.CustomFilePropertiesPart;
      if (customFilePropertiesPart == null)
        return false;
      DocumentFormat.OpenXml.CustomProperties.Properties properties = customFilePropertiesPart.Properties;
      if (properties == null)
        return false;
      CustomDocumentProperty documentProperty = ((IEnumerable<OpenXmlElement>) properties).OfType<CustomDocumentProperty>().Where<CustomDocumentProperty>(x =>
      {
        if (x.Name != null)
          return x.Name.HasValue;
        return false;
      }).Where<CustomDocumentProperty>(x => x.Name.Value == name).FirstOrDefault<CustomDocumentProperty>();
      if (documentProperty == null)
        return true;
      ((OpenXmlElement) documentProperty).Remove();
      return true;
    }

    /// <summary>
    /// Walks page breaks from the last one backwards, chaining each to the nearest earlier page
    /// break while only whitespace text lies between them. Those earlier breaks become line breaks,
    /// but only when at least one earlier break was chained.
    /// </summary>
    public static void FixRedundantPageBreaks(this WordprocessingDocument doc)
    {
      // The search starts at the last page break in the main document's tree order and works
      // backwards.
      Break pageBreak = doc.MainDocumentPart.Document.Descendants<Break>().Where<Break>(x =>
      {
        if (x.Type != null && x.Type.HasValue)
          return x.Type.Value == BreakValues.Page;
        return false;
      }).LastOrDefault<Break>();
      List<Break> breaksToConvert = new List<Break>();
      List<Break> chainedBreaks = new List<Break>();
      Break earlierBreak;
      // The loop ends when no earlier page break exists or when real text separates the pair; in
      // both cases the first collected break keeps its page type.
      for (; pageBreak != null; pageBreak = earlierBreak)
      {
        chainedBreaks.Add(pageBreak);
        earlierBreak = pageBreak.FindElementsBefore<Break>().Where<Break>(x =>
        {
          if (x.Type != null && x.Type.HasValue)
            return x.Type.Value == BreakValues.Page;
          return false;
        }).FirstOrDefault<Break>();
        if (earlierBreak == null)
          break;
        List<Text> textBetween = ((IEnumerable<Text>) earlierBreak.FindElementsAfter<Text>((OpenXmlElement) pageBreak)).ToList<Text>();
        // The pair counts as adjacent when no Text elements come back or every one is null, empty
        // or whitespace. Any visible text stops the chain.
        if (textBetween.Count != 0 && !((IEnumerable<Text>) textBetween).All<Text>(x => string.IsNullOrWhiteSpace(x.Text)))
          break;
        // The earlier break is queued for conversion and becomes pageBreak on the next pass, so
        // the chain keeps extending backwards.
        breaksToConvert.Add(earlierBreak);
      }
      // Each loop pass adds one break to chainedBreaks but at most one to breaksToConvert, so with breaks
      // A,B,C all adjacent breaksToConvert holds A and B, which are converted; nothing is converted
      // when breaksToConvert is empty.
      if (breaksToConvert.Count == 0)
        return;
      foreach (Break @break in breaksToConvert)
        @break.Type = new EnumValue<BreakValues>(BreakValues.TextWrapping);
    }

    /// <summary>
    /// Upper-cases (invariant culture) and trims each bookmark name, then compares it with
    /// bookmarkName unchanged. The caller must therefore pass an upper-case, trimmed name: a
    /// bookmark named " Intro" matches "INTRO" but not "Intro".
    /// </summary>
    public static BookmarkStart FindBookmark(
      this WordprocessingDocument doc,
      string bookmarkName)
    {
      return ((OpenXmlPart) doc.MainDocumentPart).RootElement.Descendants<BookmarkStart>().Where<BookmarkStart>(x => x.Name.HasValue && string.Equals(x.Name.Value.ToUpperInvariant().Trim(), bookmarkName)).FirstOrDefault<BookmarkStart>();
    }

    /// <summary>
    /// Case-sensitive substring match. The query is lazy, so it runs only when the result is
    /// enumerated and sees the tree as it is at that moment.
    /// </summary>
    public static IEnumerable<BookmarkStart> FindBookmarks(
      this WordprocessingDocument doc,
      string bookmarkNamePart)
    {
      return ((OpenXmlPart) doc.MainDocumentPart).RootElement.Descendants<BookmarkStart>().Where<BookmarkStart>(x =>
      {
        if (x.Name.HasValue)
          return x.Name.Value.Contains(bookmarkNamePart);
        return false;
      });
    }

    /// <summary>
    /// Returns the positions among the body's direct children of the child that is or contains
    /// startPara and of a later child that is or contains endPara. It returns null when there is no
    /// Body, startPara is never found, or endPara is not found after the start child.
    /// </summary>
    public static Tuple<int, int> FindBodyRangeIndeces(
      this WordprocessingDocument doc,
      OpenXmlElement startPara,
      OpenXmlElement endPara)
    {
      int childIndex = -1;
      int startIndex = -1;
      Body body = ((OpenXmlPart) doc.MainDocumentPart).RootElement.Descendants<Body>().FirstOrDefault<Body>();
      if (body == null)
        return (Tuple<int, int>) null;
      foreach (OpenXmlElement childElement in body.ChildElements)
      {
        ++childIndex;
        // The else-if means the child that holds startPara is never tested for endPara. With
        // children [P0, Table1, P2], startPara inside Table1 and endPara equal to P2, the result
        // is (1, 2). If both sit inside Table1, the result is null.
        if (startIndex < 0 && (childElement == startPara || childElement.Descendants().Contains<OpenXmlElement>(startPara)))
          startIndex = childIndex;
        else if (startIndex >= 0 && (childElement == endPara || childElement.Descendants().Contains<OpenXmlElement>(endPara)))
          return Tuple.Create<int, int>(startIndex, childIndex);
      }
      return (Tuple<int, int>) null;
    }
  }
}
