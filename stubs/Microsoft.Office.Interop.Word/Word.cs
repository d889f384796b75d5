// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word): the interfaces and enums
// that 042's Word add-in calls, shaped like the interop's (COM interfaces with optional by-reference
// arguments). Word itself, the host program, is not here.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Each enum here keeps only a few of the interop's members, at the same numeric values, so a
    /// member the interop has but this stub lacks is a compile error here rather than a different
    /// value.
    /// </summary>
    public enum WdBorderType { wdBorderTop = -1, wdBorderLeft = -2, wdBorderBottom = -3, wdBorderRight = -4, wdBorderHorizontal = -5, wdBorderVertical = -6 }
    public enum WdContentControlType { wdContentControlRichText = 0, wdContentControlText = 1, wdContentControlPicture = 2 }
    public enum WdInformation { wdActiveEndAdjustedPageNumber = 1 }
    public enum WdInlineShapeType { wdInlineShapePicture = 3 }
    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1 }
    public enum WdMovementType { wdMove = 0, wdExtend = 1 }
    public enum WdProtectionType { wdNoProtection = -1 }
    public enum WdRecoveryType { wdPasteDefault = 0, wdTableOverwriteCells = 23 }
    public enum WdSaveFormat { wdFormatDocumentDefault = 16, wdFormatPDF = 17, wdFormatXPS = 18 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdPromptToSaveChanges = -2, wdSaveChanges = -1 }
    public enum WdStoryType { wdMainTextStory = 1 }
    public enum WdUnits { wdCharacter = 1, wdLine = 5 }
    public enum WdColor { wdColorAutomatic = -16777216 }

    public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
    public delegate void ApplicationEvents4_WindowDeactivateEventHandler(Document Doc, Window Wn);
    public delegate void ApplicationEvents4_WindowBeforeRightClickEventHandler(Selection Sel, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();

    /// <summary>
    /// Each interface in this stub declares only a small part of the interop's members; a property
    /// or method the interop has but this stub lacks, such as most of _Document's, will not compile
    /// against it.
    /// </summary>
    [ComImport, Guid("00020970-0000-0000-C000-000000000046")]
    public interface _Application
    {
        Application Application { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        Selection Selection { get; }
        bool ScreenUpdating { get; set; }
        void ScreenRefresh();
        string Version { get; }
        CommandBars CommandBars { get; }
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("00020A01-0000-0000-C000-000000000046")]
    public interface ApplicationEvents4_Event
    {
        event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        event ApplicationEvents4_WindowDeactivateEventHandler WindowDeactivate;
        event ApplicationEvents4_WindowBeforeRightClickEventHandler WindowBeforeRightClick;
        event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
    }

    /// <summary>
    /// Application carries no CoClass attribute here, unlike the interop, where it names
    /// ApplicationClass so that new Application() starts Word; against this stub that expression
    /// does not compile, and Document likewise lacks its DocumentClass coclass.
    /// </summary>
    [ComImport, Guid("00020970-0000-0000-C000-000000000046")]
    public interface Application : _Application, ApplicationEvents4_Event
    {
    }

    /// <summary>
    /// Documents has no Item indexer in this stub, unlike the interop, which looks a document up by
    /// index or name; here the open documents can be reached only through enumeration and Count.
    /// </summary>
    [ComImport, Guid("0002096C-0000-0000-C000-000000000046")]
    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document Add([Optional] ref object Template, [Optional] ref object NewTemplate, [Optional] ref object DocumentType, [Optional] ref object Visible);
        Document Open(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly,
            [Optional] ref object AddToRecentFiles, [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate,
            [Optional] ref object Revert, [Optional] ref object WritePasswordDocument, [Optional] ref object WritePasswordTemplate,
            [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible, [Optional] ref object OpenAndRepair,
            [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog, [Optional] ref object XMLTransform);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface _Document
    {
        string Name { get; }
        string FullName { get; }
        Window ActiveWindow { get; }
        ContentControls ContentControls { get; }
        dynamic CustomDocumentProperties { get; }
        StoryRanges StoryRanges { get; }
        Variables Variables { get; }
        Bookmarks Bookmarks { get; }
        Fields Fields { get; }
        Hyperlinks Hyperlinks { get; }
        Range Content { get; }
        WdProtectionType ProtectionType { get; }
        Range Range([Optional] ref object Start, [Optional] ref object End);
        ContentControls SelectContentControlsByTag(string Tag);
        void Unprotect([Optional] ref object Password);
        void UpdateAllFields();
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        void SaveAs2([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments,
            [Optional] ref object Password, [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword,
            [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts, [Optional] ref object SaveNativePictureFormat,
            [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding,
            [Optional] ref object AddBiDiMarks, [Optional] ref object CompatibilityMode);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document
    {
    }

    [ComImport, Guid("00020962-0000-0000-C000-000000000046")]
    public interface Window
    {
        Document Document { get; }
    }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046")]
    public interface Selection
    {
        Range Range { get; }
        InlineShapes InlineShapes { get; }
        void Copy();
        void Paste();
        void PasteAndFormat(WdRecoveryType Type);
        int HomeKey([Optional] ref object unit, [Optional] ref object extend);
        int EndKey([Optional] ref object unit, [Optional] ref object extend);
        int MoveRight([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
        void InsertRowsBelow([Optional] ref object NumRows);
    }

    [ComImport, Guid("0002095E-0000-0000-C000-000000000046")]
    public interface Range
    {
        int Start { get; set; }
        int End { get; set; }
        string Text { get; set; }
        Document Document { get; }
        dynamic Parent { get; }
        ContentControl ParentContentControl { get; }
        ContentControls ContentControls { get; }
        Fields Fields { get; }
        InlineShapes InlineShapes { get; }
        Tables Tables { get; }
        Rows Rows { get; }
        Cells Cells { get; }
        ParagraphFormat ParagraphFormat { get; set; }
        Font Font { get; set; }
        WdStoryType StoryType { get; }
        Range NextStoryRange { get; }
        void InsertAfter(string Text);
        int Move([Optional] ref object Unit, [Optional] ref object Count);
        void Copy();
        void Paste();
        void PasteAndFormat(WdRecoveryType Type);
        void Select();
        [DispId(313)]
        object get_Information(WdInformation Type);
    }

    [ComImport, Guid("EE95AFE3-3026-4172-B078-0E79DAB5CC3D")]
    public interface ContentControl
    {
        string ID { get; }
        string Tag { get; set; }
        string Title { get; set; }
        WdContentControlType Type { get; }
        Range Range { get; }
        bool LockContents { get; set; }
        bool LockContentControl { get; set; }
        ContentControl ParentContentControl { get; }
        void Delete(bool DeleteContents = false);
    }

    [ComImport, Guid("804CD967-F83B-432D-9446-C61A45CFEFF0")]
    public interface ContentControls : IEnumerable
    {
        int Count { get; }
        ContentControl Add(WdContentControlType Type, [Optional] ref object Range);
    }

    [ComImport, Guid("0002092F-0000-0000-C000-000000000046")]
    public interface Field
    {
        Range Code { get; set; }
        bool Update();
    }

    [ComImport, Guid("00020930-0000-0000-C000-000000000046")]
    public interface Fields : IEnumerable
    {
        int Count { get; }
        int Update();
    }

    [ComImport, Guid("000209A8-0000-0000-C000-000000000046")]
    public interface InlineShape
    {
        float Width { get; set; }
        float Height { get; set; }
        Range Range { get; }
        WdInlineShapeType Type { get; }
    }

    [ComImport, Guid("000209A9-0000-0000-C000-000000000046")]
    public interface InlineShapes : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("00020951-0000-0000-C000-000000000046")]
    public interface Table
    {
        Borders Borders { get; set; }
        Rows Rows { get; }
        Range Range { get; }
        Cell Cell(int Row, int Column);
    }

    [ComImport, Guid("0002094D-0000-0000-C000-000000000046")]
    public interface Tables : IEnumerable
    {
        int Count { get; }
        Table this[int Index] { get; }
        Table Add(Range Range, int NumRows, int NumColumns, [Optional] ref object DefaultTableBehavior, [Optional] ref object AutoFitBehavior);
    }

    [ComImport, Guid("00020950-0000-0000-C000-000000000046")]
    public interface Row
    {
        Cells Cells { get; }
        Range Range { get; }
        Shading Shading { get; }
        Row Next { get; }
        int Index { get; }
        void Delete();
    }

    [ComImport, Guid("0002094C-0000-0000-C000-000000000046")]
    public interface Rows : IEnumerable
    {
        int Count { get; }
        Row this[int Index] { get; }
        Row First { get; }
        Row Last { get; }
        Row Add([Optional] ref object BeforeRow);
    }

    [ComImport, Guid("0002094E-0000-0000-C000-000000000046")]
    public interface Cell
    {
        Range Range { get; }
        void Merge(Cell MergeTo);
    }

    [ComImport, Guid("0002094A-0000-0000-C000-000000000046")]
    public interface Cells : IEnumerable
    {
        int Count { get; }
        Cell this[int Index] { get; }
    }

    [ComImport, Guid("00020927-0000-0000-C000-000000000046")]
    public interface Borders : IEnumerable
    {
        Border this[WdBorderType Index] { get; }
    }

    [ComImport, Guid("00020952-0000-0000-C000-000000000046")]
    public interface Border
    {
        WdLineStyle LineStyle { get; set; }
        WdColor Color { get; set; }
    }

    [ComImport, Guid("000209A6-0000-0000-C000-000000000046")]
    public interface Shading
    {
        WdColor BackgroundPatternColor { get; set; }
    }

    [ComImport, Guid("00020953-0000-0000-C000-000000000046")]
    public interface ParagraphFormat
    {
        float SpaceBefore { get; set; }
        float SpaceAfter { get; set; }
    }

    [ComImport, Guid("00020952-0000-0000-C000-000000000047")]
    public interface Font
    {
        FillFormat Fill { get; set; }
    }

    [ComImport, Guid("000C0314-0000-0000-C000-000000000046")]
    public interface FillFormat
    {
        ColorFormat ForeColor { get; }
    }

    [ComImport, Guid("000C0312-0000-0000-C000-000000000046")]
    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    [ComImport, Guid("00020968-0000-0000-C000-000000000046")]
    public interface Bookmark
    {
        string Name { get; }
        Range Range { get; }
        void Select();
        void Delete();
        Bookmark Copy(string Name);
    }

    [ComImport, Guid("00020967-0000-0000-C000-000000000046")]
    public interface Bookmarks : IEnumerable
    {
        int Count { get; }
    }

    /// <summary>
    /// Hyperlink declares no members in this stub, unlike the interop's, which exposes among others
    /// its Address, SubAddress and TextToDisplay, so the result of Hyperlinks.Add can only be held
    /// or discarded here.
    /// </summary>
    [ComImport, Guid("0002099D-0000-0000-C000-000000000046")]
    public interface Hyperlink
    {
    }

    [ComImport, Guid("0002099C-0000-0000-C000-000000000046")]
    public interface Hyperlinks
    {
        Hyperlink Add(object Anchor, [Optional] ref object Address, [Optional] ref object SubAddress, [Optional] ref object ScreenTip,
            [Optional] ref object TextToDisplay, [Optional] ref object Target);
    }

    [ComImport, Guid("00020965-0000-0000-C000-000000000046")]
    public interface Variable
    {
        string Name { get; }
        string Value { get; set; }
        void Delete();
    }

    [ComImport, Guid("00020966-0000-0000-C000-000000000046")]
    public interface Variables : IEnumerable
    {
        int Count { get; }
        Variable Add(string Name, [Optional] ref object Value);
    }

    [ComImport, Guid("0002094B-0000-0000-C000-000000000046")]
    public interface StoryRanges : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("000209A4-0000-0000-C000-000000000046")]
    public interface Annotation
    {
    }
}
