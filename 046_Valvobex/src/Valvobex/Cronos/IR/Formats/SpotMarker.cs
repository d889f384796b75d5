/*
 * A marker at a single point; Offset moves that point by the given amounts.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using System.Drawing;

    public class SpotMarker : Marker, ISpotMarker
    {
        private Point _position;

        public SpotMarker(int id, Point position) : base(id)
        {
            _position = position;
        }

        public SpotMarker()
        {
        }

        public virtual Point Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        /// <summary>
        /// Point is a struct, so updating the field's X and Y changes the stored position in place.
        /// For example, (4,5) offset by (−1,2) becomes (3,7).
        /// </summary>
        public override void Offset(Point point)
        {
            _position.X = _position.X + point.X;
            _position.Y = _position.Y + point.Y;
        }
    }
}
