/*
 * Tests VstoDocContext on in-memory Word documents wrapped as VSTO objects: removing
 * section-border content controls and listing the controls after a given one.
 */
using System.Linq;
using Microsoft.Office.Interop.Word;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Template.Editor.Targets.WordApi;
using Xunit;
using ApplicationFactory = Microsoft.Office.Tools.Word.ApplicationFactory;

namespace Valvobex.Template.Editor.Tests
{
    public class VstoDocContextTests
    {
        [Fact]
        public void RemoveSectionBordersKeepsTheTextAndLeavesAnUntaggedControl()
        {
            // A rich-text control tagged as the first section border wraps the whole content, and
            // an untagged text control is added with a null range.
            var doc = new InMemoryDocument("a.docx", "First part\r");
            object whole = doc.Content, end = null;
            var border = doc.ContentControls.Add(WdContentControlType.wdContentControlRichText, ref whole);
            border.Tag = Constants.VALVOBEXSectionFirst;
            doc.ContentControls.Add(WdContentControlType.wdContentControlText, ref end);

            new VstoDocContext(new ApplicationFactory().GetVstoObject(doc)).RemoveSectionBorders();

            // Only the untagged control survives, and the text the border held is unchanged.
            Assert.Equal(1, doc.ContentControls.Count);
            Assert.Equal("First part\r", doc.Content.Text);
        }

        [Fact]
        public void ControlsAfterAReferenceAreOnlyThoseThatFollowIt()
        {
            var doc = new InMemoryDocument("a.docx", "one two three");
            foreach (var at in new[] { 0, 4, 8 })
            {
                // Three-character ranges at offsets 0, 4 and 8 get controls tagged f0, f4 and f8.
                object start = at, end = at + 3;
                object range = doc.Range(ref start, ref end);
                doc.ContentControls.Add(WdContentControlType.wdContentControlText, ref range).Tag = "f" + at;
            }
            var context = new VstoDocContext(new ApplicationFactory().GetVstoObject(doc));

            var after = context.GetContentControlsAfterReference(context.GetContentControlsById("f4").Single());

            // The ids compared are the tags set above; f0 precedes the reference, and f4 itself is
            // excluded.
            Assert.Equal(new[] { "f8" }, after.Select(x => x.GetWordId()).ToArray());
        }
    }
}
