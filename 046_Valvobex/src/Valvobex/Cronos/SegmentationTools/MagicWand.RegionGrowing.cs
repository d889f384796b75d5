using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.SegmentationTools
{
    public partial class MagicWand
    {
        public MagicWand(string name, IFrame frame)
            : base(name, frame)
        {
        }

        public MagicWand(IFrame frame)
            : base(frame)
        {
        }

        /// <summary>
        /// Adds the pixels reached from the seed whose value lies within the tolerance of a neighbour.
        /// </summary>
        public virtual void AddRegion(Point seed)
        {
            Fill(seed, 1);
        }

        /// <summary>
        /// Removes the pixels reached from the seed whose value lies within the tolerance of a neighbour.
        /// </summary>
        public virtual void RemoveRegion(Point seed)
        {
            Fill(seed, 0);
        }

        protected void DeleteMagicWand()
        {
            _mask = null;
        }

        private void Fill(Point seed, byte value)
        {
            IRadiometric radiometric = _frame as IRadiometric;
            AllocateMask();
            if (radiometric == null || _mask == null || seed.X < 0 || seed.Y < 0 || seed.X >= _width || seed.Y >= _height)
                return;
            double[] values = radiometric.GetValues(new Rectangle(0, 0, _width, _height));
            double min = double.MaxValue, max = double.MinValue;
            foreach (double v in values)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }
            double tolerance = _toleranceLevel * (max - min);
            bool[] visited = new bool[values.Length];
            Stack<int> stack = new Stack<int>();
            int start = seed.Y * _width + seed.X;
            visited[start] = true;
            stack.Push(start);
            while (stack.Count > 0)
            {
                int i = stack.Pop();
                _mask[i] = value;
                int x = i % _width, y = i / _width;
                Visit(values, visited, stack, i, x > 0 ? i - 1 : -1, tolerance);
                Visit(values, visited, stack, i, x < _width - 1 ? i + 1 : -1, tolerance);
                Visit(values, visited, stack, i, y > 0 ? i - _width : -1, tolerance);
                Visit(values, visited, stack, i, y < _height - 1 ? i + _width : -1, tolerance);
            }
            _isDirty = true;
        }

        private static void Visit(double[] values, bool[] visited, Stack<int> stack, int from, int to, double tolerance)
        {
            if (to >= 0 && !visited[to] && System.Math.Abs(values[to] - values[from]) <= tolerance)
            {
                visited[to] = true;
                stack.Push(to);
            }
        }
    }
}
