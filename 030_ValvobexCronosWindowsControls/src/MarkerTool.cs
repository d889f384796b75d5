/*
 * Draws an arrow from P1 to P2 as one Path made of a fixed arrowhead and a unit-length stem. Draw
 * never rebuilds the geometry; it only updates four transform objects that the geometry already
 * references. The rotation object is shared by the head and the stem, so both always turn to the
 * same angle.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;

namespace Valvobex.Cronos.Windows.Controls
{
    public class MarkerTool : LineTool
    {
        /// <summary>
        /// A single instance sits in both transform groups, so setting its Angle once rotates head
        /// and stem together.
        /// </summary>
        RotateTransform _rot = new RotateTransform();
        ScaleTransform _scale = new ScaleTransform();
        TranslateTransform _arrowHeadTransl = new TranslateTransform();
        TranslateTransform _arrowStemTransl = new TranslateTransform();

        #region constructors
        public MarkerTool()
        {
            // The head is an open chevron whose tip is at the origin, so translating it to P2 puts
            // the tip exactly on P2.
            var arrowHead   = new PathFigure() { StartPoint = new Point(-7, -4) };
            arrowHead.Segments.Add( new LineSegment() { Point = new Point( 0,  0) });
            arrowHead.Segments.Add( new LineSegment() { Point = new Point(-7,  4) });
            
            PathGeometry geoArrowHead = new PathGeometry();
            geoArrowHead.Figures.Add(arrowHead);
            TransformGroup arrowHeadTransGroup = new TransformGroup();
            arrowHeadTransGroup.Children.Add(_rot);
            arrowHeadTransGroup.Children.Add(_arrowHeadTransl);
            geoArrowHead.Transform = arrowHeadTransGroup;

            // The stem runs from (0,0) to (1,0) with length one, so scaling it by the arrow length
            // gives the full stem.
            PathFigure arrowStem = new PathFigure() { StartPoint = new Point(0, 0) };
            arrowStem.Segments.Add(new LineSegment() { Point = new Point(1, 0) });

            PathGeometry geoArrowStem = new PathGeometry();
            geoArrowStem.Figures.Add(arrowStem);
            TransformGroup arrowStemTransGroup = new TransformGroup();
            // Scale comes before rotate and translate: the stem is stretched along x, then turned,
            // then moved to P1. ScaleY has no visible effect because every stem point has y = 0.
            arrowStemTransGroup.Children.Add(_scale);
            arrowStemTransGroup.Children.Add(_rot);
            arrowStemTransGroup.Children.Add(_arrowStemTransl);
            geoArrowStem.Transform = arrowStemTransGroup;

            GeometryGroup geoArrow = new GeometryGroup();
            geoArrow.Children.Add(geoArrowHead);
            geoArrow.Children.Add(geoArrowStem);

            Shape = new Path() {Data = geoArrow};

            Shape.StrokeThickness = 1;
            MinSize = 2;
            DefaultSize = 30;
        }
        #endregion

        protected override void Draw()
        {
            double width = P2.X - P1.X;
            double height = P2.Y - P1.Y;
            // Atan2 gives radians in (-π, π], converted here to degrees. For P1 (0,0) and P2
            // (3,4), the angle is about 53.13°, the length is 5, the stem spans (0,0)–(3,4), and
            // the head tip lands on (3,4).
            _rot.Angle = 180 / Math.PI * Math.Atan2(height, width);
            double length = Math.Sqrt(width * width + height * height);
            _scale.ScaleX = length;
            _scale.ScaleY = length;
            _arrowStemTransl.X = P1.X;
            _arrowStemTransl.Y = P1.Y;
            _arrowHeadTransl.X = P2.X;
            _arrowHeadTransl.Y = P2.Y;
        }
    }
}
