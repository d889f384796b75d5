using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// The start and end offsets of a Word range, kept after the range itself changes.
    /// </summary>
    public class RangeTuple
    {
        public int Start { get; set; }
        public int End { get; set; }
        public int Item1 { get { return Start; } }
        public int Item2 { get { return End; } }

        public static RangeTuple Create(int start, int end)
        {
            return new RangeTuple { Start = start, End = end };
        }

        public bool IsTheSame(RangeTuple other)
        {
            return other != null && other.Start == Start && other.End == End;
        }

        /// <summary>
        /// True when the other range lies inside this one, borders included.
        /// </summary>
        public bool Contains(RangeTuple other)
        {
            return other != null && Start <= other.Start && other.End <= End;
        }

        public bool Contains(Range range)
        {
            return range != null && Contains(Create(range.Start, range.End));
        }
    }
}
