/*
 * Extension helpers on Word ranges. They create section borders by passing the work to
 * SectionsHelpers, append a space, select a collapsed range a few characters past a range's end,
 * and copy start and end offsets into a RangeTuple.
 */
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Template.Editor.Helpers;
using Microsoft.Office.Interop.Word;
using System;

namespace Valvobex.Template.Editor.Extensions
{
    public static class RangeExtensions
    {
        public static ContentControl CreateSectionBorder(this Range range, string borderName, DefinedSections sectionType = DefinedSections.Unknown, string sectionName = null)
        {
            return SectionsHelpers.CreateSectionBorder(range, borderName, sectionType, sectionName);
        }

        public static Range WithWhitespaceAfter(this Range oldRange)
        {
            string space = " ";
            // newRange and oldRange are the same Range object, so the insert and move are applied
            // to the range that is returned.
            var newRange = oldRange;
            newRange.InsertAfter(space);
            newRange.Move(WdUnits.wdCharacter, 1);
            return oldRange;
        }

        public static Range MoveCursorAfter(this Range oldRange, int stepsToMove = 1)
        {
            try
            {
                // The owning document comes from Parent, with a second try through
                // ParentContentControl when Parent is not a Document.
                Document doc = oldRange.Parent as Document;
                if (doc == null)
                {
                    if(oldRange.ParentContentControl != null)
                    {
                        doc = oldRange.ParentContentControl as Document;
                    }
                }
                // Places an empty range at End plus the step count and selects it. For example,
                // End 120 with 1 step selects position 121. Any exception is logged and gives
                // null.
                int index = oldRange.End + stepsToMove;
                var range = doc.Range(index, index);
                range.Select();
                return range;
            }
            catch(Exception ex)
            {
                Log.Exception(ex);
            }

            return null;
        }

        public static Range MoveCursorAfterTable(this Range oldRange, int stepsToMove = 3)
        {
            // Moves three characters past the end by default instead of one.
            return oldRange.MoveCursorAfter(stepsToMove);
        }
        
        public static RangeTuple ToRangeTuple(this Range range)
        {
            return new RangeTuple
            {
                Start = range.Start,
                End = range.End
            };
        }
    }
}
