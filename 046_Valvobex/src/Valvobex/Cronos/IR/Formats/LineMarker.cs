/*
 * A marker for a line segment between two points, with an arrow style at each end. Both
 * constructors default to no arrow at the start and a filled arrow at the end. Offset shifts both
 * endpoints by the same amount, so the line's length and direction stay the same.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos.IR;
    using System.Drawing;

    public class LineMarker : Marker, ILineMarker
    {
        protected Point _start;
        protected Point _end;
        protected ArrowType _startArrowType;
        protected ArrowType _endArrowType;

        public LineMarker(int id, Point start, Point end) : base(id)
        {
            _start = start;
            _end = end;
            _startArrowType = ArrowType.None;
            _endArrowType = ArrowType.FilledArrow;
        }

        /// <summary>
        /// Leaves both points at (0,0) and takes the base default name and identifier, but still
        /// sets the arrow defaults.
        /// </summary>
        public LineMarker()
        {
            _startArrowType = ArrowType.None;
            _endArrowType = ArrowType.FilledArrow;
        }

        public virtual Point Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }

        public virtual Point End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
            }
        }

        public virtual ArrowType StartArrowType
        {
            get
            {
                return _startArrowType;
            }
            set
            {
                _startArrowType = value;
            }
        }

        public virtual ArrowType EndArrowType
        {
            get
            {
                return _endArrowType;
            }
            set
            {
                _endArrowType = value;
            }
        }

        /// <summary>
        /// Adds the offset to the stored structs directly. For example, start (2,3) and end (10,3)
        /// offset by (5,-1) become (7,2) and (15,2). In the default unchecked context, an int sum
        /// that overflows wraps around.
        /// </summary>
        public override void Offset(Point point)
        {
            _start.X = _start.X + point.X;
            _start.Y = _start.Y + point.Y;
            _end.X = _end.X + point.X;
            _end.Y = _end.Y + point.Y;
        }
    }
}
