/*
 * A marker bound to a rectangular area; Offset moves the whole rectangle and keeps its size.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos.IR;
    using System.Drawing;

    public class AreaMarker : Marker, IAreaMarker
    {
        protected Rectangle _area;

        public AreaMarker(int id, Rectangle area) : base(id)
        {
            _area = area;
        }

        /// <summary>
        /// Leaves the area as an empty rectangle at the origin and uses the parameterless base
        /// constructor, so the name is empty and the identifier is 0.
        /// </summary>
        public AreaMarker()
        {
        }

        public virtual Rectangle AreaRect
        {
            get
            {
                return _area;
            }
            set
            {
                _area = value;
            }
        }

        /// <summary>
        /// Rectangle is a struct, so calling Offset on the field changes the stored area in place;
        /// doing the same on a copy returned by AreaRect would not.
        /// </summary>
        public override void Offset(Point point)
        {
            int x = point.X;
            int y = point.Y;
            _area.Offset(x, y);
        }
    }
}
