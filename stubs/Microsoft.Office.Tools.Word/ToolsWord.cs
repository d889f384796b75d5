// Stand-in for VSTO's Microsoft.Office.Tools.Word: the host item Document that wraps a Word document,
// its content-control wrappers and the factory that hands them out. There is no Word here: the wrappers
// read and write the wrapped interop objects, and the factory keeps one wrapper per document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using MSWord = Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Tools.Word
{
    public interface Document
    {
        MSWord.Document InnerObject { get; }
        string Name { get; }
        MSWord.Bookmarks Bookmarks { get; }
        MSWord.ContentControls ContentControls { get; }
        ControlCollection Controls { get; }
        object CustomDocumentProperties { get; }
        MSWord.Fields Fields { get; }
        MSWord.WdProtectionType ProtectionType { get; }
        void Unprotect(ref object Password);
        MSWord.Range Range(ref object Start, ref object End);
    }

    /// <summary>The extended controls of a document: one wrapper for each content control it holds.</summary>
    public class ControlCollection : IEnumerable
    {
        private readonly MSWord.Document document;

        internal ControlCollection(MSWord.Document document)
        {
            this.document = document;
        }

        public int Count { get { return document.ContentControls.Count; } }

        public IEnumerator GetEnumerator()
        {
            return document.ContentControls.Cast<MSWord.ContentControl>().Select(ContentControlBase.For).ToList().GetEnumerator();
        }
    }

    public class ContentControlBase
    {
        private static readonly ConditionalWeakTable<MSWord.ContentControl, ContentControlBase> wrappers = new ConditionalWeakTable<MSWord.ContentControl, ContentControlBase>();

        protected ContentControlBase(MSWord.ContentControl inner)
        {
            InnerObject = inner;
        }

        /// <summary>The one wrapper of a content control; picture controls get a <see cref="PictureContentControl"/>.</summary>
        internal static ContentControlBase For(MSWord.ContentControl inner)
        {
            return wrappers.GetValue(inner, x => x.Type == MSWord.WdContentControlType.wdContentControlPicture
                ? new PictureContentControl(x)
                : new ContentControlBase(x));
        }

        public MSWord.ContentControl InnerObject { get; private set; }
        public MSWord.Range Range { get { return InnerObject.Range; } }
    }

    public class PictureContentControl : ContentControlBase
    {
        internal PictureContentControl(MSWord.ContentControl inner) : base(inner)
        {
        }

        public Image Image { get; set; }
    }

    /// <summary>Hands out the host item of a Word document, one for each document.</summary>
    public class ApplicationFactory
    {
        private readonly ConditionalWeakTable<MSWord.Document, Document> hostItems = new ConditionalWeakTable<MSWord.Document, Document>();

        public Document GetVstoObject(MSWord.Document document)
        {
            return hostItems.GetValue(document, x => new HostDocument(x));
        }

        private class HostDocument : Document
        {
            private ControlCollection controls;

            public HostDocument(MSWord.Document inner)
            {
                InnerObject = inner;
            }

            public MSWord.Document InnerObject { get; private set; }
            public string Name { get { return InnerObject.Name; } }
            public MSWord.Bookmarks Bookmarks { get { return InnerObject.Bookmarks; } }
            public MSWord.ContentControls ContentControls { get { return InnerObject.ContentControls; } }
            public ControlCollection Controls { get { return controls ?? (controls = new ControlCollection(InnerObject)); } }
            public object CustomDocumentProperties { get { return InnerObject.CustomDocumentProperties; } }
            public MSWord.Fields Fields { get { return InnerObject.Fields; } }
            public MSWord.WdProtectionType ProtectionType { get { return InnerObject.ProtectionType; } }

            public void Unprotect(ref object Password)
            {
                InnerObject.Unprotect(ref Password);
            }

            public MSWord.Range Range(ref object Start, ref object End)
            {
                return InnerObject.Range(ref Start, ref End);
            }
        }
    }
}
