// Stand-in for a document open in Word, the host program: a plain in-memory document that keeps its text,
// variables, content controls and custom properties, so the add-in reads back what it wrote; it holds no
// pictures (no inline shapes) and no hyperlinks (a link added keeps only its text). Stories, layout, tables,
// the clipboard and saving need Word and are refused with NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class InMemoryDocument : Document
    {
        private string text = string.Empty;
        private readonly InMemoryVariables variables;
        private readonly InMemoryContentControls contentControls;
        private readonly DocumentPropertyList properties = new DocumentPropertyList();
        private readonly List<InMemoryRange> ranges = new List<InMemoryRange>();
        private InMemoryWindow window;

        /// <param name="fullName">The path the document was opened from (or its name when never saved).</param>
        public InMemoryDocument(string fullName, string body = "")
        {
            FullName = fullName;
            text = body ?? string.Empty;
            variables = new InMemoryVariables();
            contentControls = new InMemoryContentControls(this);
        }

        internal string Text { get { return text; } }

        public string Name { get { return System.IO.Path.GetFileName(FullName); } }
        public string FullName { get; private set; }
        public Window ActiveWindow { get { return window ?? (window = new InMemoryWindow(this)); } }
        public ContentControls ContentControls { get { return contentControls; } }
        public dynamic CustomDocumentProperties { get { return properties; } }
        public StoryRanges StoryRanges { get { throw NotHere(); } }
        public Variables Variables { get { return variables; } }
        /// <summary>
        /// Gives a new, always empty collection on each call, so no bookmarks are kept here,
        /// whereas Word returns the document's own bookmarks.
        /// </summary>
        public Bookmarks Bookmarks { get { return new InMemoryBookmarks(); } }
        public Fields Fields { get { return new InMemoryFields(); } }
        public Hyperlinks Hyperlinks { get { return new InMemoryHyperlinks(); } }
        public Range Content { get { return NewRange(0, text.Length); } }
        public WdProtectionType ProtectionType { get { return WdProtectionType.wdNoProtection; } }

        public Range Range(ref object Start, ref object End)
        {
            var start = Start is int s ? s : 0;
            var end = End is int e ? e : text.Length;
            return NewRange(start, end);
        }

        public ContentControls SelectContentControlsByTag(string Tag)
        {
            return new InMemoryContentControls(this, contentControls.Items.Where(x => x.Tag == Tag));
        }

        /// <summary>
        /// Does nothing, which matches a document that always reports no protection, whereas Word
        /// lifts the protection set on the document.
        /// </summary>
        public void Unprotect(ref object Password)
        {
        }

        /// <summary>
        /// Does nothing, since no fields exist here, whereas Word recalculates every field in the
        /// document.
        /// </summary>
        public void UpdateAllFields()
        {
        }

        /// <summary>
        /// Does nothing: the document stays open and in the application's documents here, whereas
        /// Word closes it and removes it from Documents.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode)
        {
            throw NotHere();
        }

        internal InMemoryRange NewRange(int start, int end)
        {
            start = Math.Max(0, Math.Min(start, text.Length));
            end = Math.Max(start, Math.Min(end, text.Length));
            var range = new InMemoryRange(this, start, end);
            ranges.Add(range);
            return range;
        }

        /// <summary>
        /// Puts the text in place of the range's text; ranges after it move, ranges around it grow or
        /// shrink, a range ending where text is inserted stays as it is.
        /// </summary>
        internal void Replace(InMemoryRange target, string value)
        {
            value = value ?? string.Empty;
            int start = target.Start, end = target.End, delta = value.Length - (end - start);
            text = text.Substring(0, start) + value + text.Substring(end);
            foreach (var range in ranges)
            {
                if (range == target)
                    continue;
                if (range.Start >= end)
                {
                    range.Start += delta;
                    range.End += delta;
                }
                else if (range.End >= end && range.End > start)
                {
                    range.End += delta;
                    range.Start = Math.Min(range.Start, range.End);
                }
            }
            target.End = start + value.Length;
        }

        internal static NotSupportedException NotHere()
        {
            return new NotSupportedException("Word is not here: the in-memory document keeps text, variables, content controls and properties only.");
        }
    }

    public class InMemoryRange : Range
    {
        private readonly InMemoryDocument document;

        internal InMemoryRange(InMemoryDocument document, int start, int end)
        {
            this.document = document;
            Start = start;
            End = end;
        }

        internal InMemoryContentControl Owner { get; set; }

        public int Start { get; set; }
        public int End { get; set; }

        public string Text
        {
            get { return document.Text.Substring(Start, End - Start); }
            set { document.Replace(this, value); }
        }

        public Document Document { get { return document; } }
        public dynamic Parent { get { return document; } }

        public ContentControl ParentContentControl
        {
            get
            {
                return ((InMemoryContentControls)document.ContentControls).Items
                    .Where(x => x.Range != this && x.Range.Start <= Start && End <= x.Range.End)
                    .OrderBy(x => x.Range.End - x.Range.Start)
                    .FirstOrDefault();
            }
        }

        public ContentControls ContentControls
        {
            get
            {
                return new InMemoryContentControls(document, ((InMemoryContentControls)document.ContentControls).Items
                    .Where(x => Start <= x.Range.Start && x.Range.End <= End));
            }
        }

        public Fields Fields { get { return new InMemoryFields(); } }
        public InlineShapes InlineShapes { get { return new InMemoryInlineShapes(); } }
        public Tables Tables { get { throw InMemoryDocument.NotHere(); } }
        public Rows Rows { get { throw InMemoryDocument.NotHere(); } }
        public Cells Cells { get { throw InMemoryDocument.NotHere(); } }
        public ParagraphFormat ParagraphFormat { get { throw InMemoryDocument.NotHere(); } set { throw InMemoryDocument.NotHere(); } }
        public Font Font { get { throw InMemoryDocument.NotHere(); } set { throw InMemoryDocument.NotHere(); } }
        public WdStoryType StoryType { get { return WdStoryType.wdMainTextStory; } }
        public Range NextStoryRange { get { return null; } }

        public void InsertAfter(string Text)
        {
            var after = document.NewRange(End, End);
            after.Text = Text;
            End = after.End;
        }

        public int Move(ref object Unit, ref object Count)
        {
            throw InMemoryDocument.NotHere();
        }

        public void Copy()
        {
            throw InMemoryDocument.NotHere();
        }

        public void Paste()
        {
            throw InMemoryDocument.NotHere();
        }

        public void PasteAndFormat(WdRecoveryType Type)
        {
            throw InMemoryDocument.NotHere();
        }

        /// <summary>
        /// Does nothing here, because the application's selection moves only through its own Select
        /// and Activate, whereas in Word this makes the range the selection.
        /// </summary>
        public void Select()
        {
        }

        public object get_Information(WdInformation Type)
        {
            throw InMemoryDocument.NotHere();
        }
    }

    public class InMemoryContentControl : ContentControl
    {
        private static int lastId;
        private readonly InMemoryContentControls owner;

        internal InMemoryContentControl(InMemoryContentControls owner, WdContentControlType type, InMemoryRange range)
        {
            this.owner = owner;
            ID = (++lastId).ToString();
            Type = type;
            Range = range;
            range.Owner = this;
        }

        public string ID { get; private set; }
        public string Tag { get; set; }
        public string Title { get; set; }
        public WdContentControlType Type { get; private set; }
        public Range Range { get; private set; }
        /// <summary>
        /// Only stored: when these are set, editing the range or deleting the control is still
        /// allowed here, whereas Word refuses such edits.
        /// </summary>
        public bool LockContents { get; set; }
        public bool LockContentControl { get; set; }
        public ContentControl ParentContentControl { get { return Range.ParentContentControl; } }

        public void Delete(bool DeleteContents = false)
        {
            if (DeleteContents)
                Range.Text = string.Empty;
            owner.Items.Remove(this);
        }
    }

    public class InMemoryContentControls : ContentControls
    {
        private readonly InMemoryDocument document;

        internal InMemoryContentControls(InMemoryDocument document, IEnumerable<InMemoryContentControl> items = null)
        {
            this.document = document;
            Items = items == null ? new List<InMemoryContentControl>() : items.ToList();
        }

        internal List<InMemoryContentControl> Items { get; private set; }

        public int Count { get { return Items.Count; } }

        /// <summary>
        /// The control covers the range given (an empty range at the end of the document when none is).
        /// </summary>
        public ContentControl Add(WdContentControlType Type, ref object Range)
        {
            // With no range given, the control goes at the end of the document here, whereas Word
            // puts it at the current selection.
            var range = Range as Range;
            var own = range == null ? document.NewRange(document.Text.Length, document.Text.Length) : document.NewRange(range.Start, range.End);
            var control = new InMemoryContentControl((InMemoryContentControls)document.ContentControls, Type, own);
            ((InMemoryContentControls)document.ContentControls).Items.Add(control);
            return control;
        }

        public IEnumerator GetEnumerator()
        {
            return Items.OrderBy(x => x.Range.Start).ToList().GetEnumerator();
        }
    }

    public class InMemoryVariables : Variables
    {
        private readonly List<InMemoryVariable> items = new List<InMemoryVariable>();

        public int Count { get { return items.Count; } }

        /// <summary>
        /// Like Word, adding a name that exists already is refused.
        /// </summary>
        public Variable Add(string Name, ref object Value)
        {
            if (items.Any(x => x.Name == Name))
                throw new System.Runtime.InteropServices.COMException("A document variable named " + Name + " exists already.");
            var variable = new InMemoryVariable(this, Name, Value == null ? string.Empty : Value.ToString());
            items.Add(variable);
            return variable;
        }

        internal void Remove(InMemoryVariable variable)
        {
            items.Remove(variable);
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }
    }

    public class InMemoryVariable : Variable
    {
        private readonly InMemoryVariables owner;

        internal InMemoryVariable(InMemoryVariables owner, string name, string value)
        {
            this.owner = owner;
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; set; }

        public void Delete()
        {
            owner.Remove(this);
        }
    }

    internal class InMemoryBookmarks : Bookmarks
    {
        public int Count { get { return 0; } }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }

    internal class InMemoryHyperlinks : Hyperlinks
    {
        /// <summary>
        /// Returns null and leaves the anchor's text unchanged, whereas Word returns the new
        /// Hyperlink and shows TextToDisplay in the anchor when one is given.
        /// </summary>
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            return null;
        }
    }

    internal class InMemoryInlineShapes : InlineShapes
    {
        public int Count { get { return 0; } }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }

    internal class InMemoryFields : Fields
    {
        public int Count { get { return 0; } }

        public int Update()
        {
            return 0;
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
