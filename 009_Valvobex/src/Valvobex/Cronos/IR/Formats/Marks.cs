namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>A range of frames, first and last index included (IFormat.Extract).</summary>
    public struct Marks
    {
        public int StartIndex { get; set; }

        public int StopIndex { get; set; }
    }

    /// <summary>Progress of a long operation: Current of Total.</summary>
    public class Progress
    {
        public Progress(int current, int total)
        {
            Current = current;
            Total = total;
        }

        public int Current { get; private set; }

        public int Total { get; private set; }
    }
}
