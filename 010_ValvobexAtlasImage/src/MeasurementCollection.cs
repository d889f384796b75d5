/*
 * Keeps a list of measurement shapes in step with the measurement objects stored on the current
 * image frame, which the members reach through _irsdk. Each public Add overload asks the frame to
 * create a native measurement under a fresh Guid, finds it again by that Guid, sets its geometry,
 * and only then wraps it and appends the wrapper to the base list. If the frame yields no match,
 * an InvalidOperationException is thrown instead. LoadFromImage goes the other way: it clears the
 * list and wraps the measurements the frame already holds. Rectangles are checked against the
 * frame size and shifted by the frame's zoom and pan metadata, while the other shapes keep the
 * coordinates they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valvobex.Atlas.Image.Measurements;
using Valvobex.Cronos.IR.Formats;
using System.Drawing;
using System.Xml.Linq;

using ValueMember = Valvobex.Atlas.Image.Measurements.ValueMember;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Collection of measurement shapes.
    /// </summary>
    public class MeasurementCollection : MeasurementShapeCollection<MeasurementShape>
    {
        /// <summary>
        /// The image wrapper goes to the base class, and every member here reads the current frame
        /// back through _irsdk, so all shapes created later belong to whatever frame the wrapper
        /// holds at that moment.
        /// </summary>
        internal MeasurementCollection(IrsdkWrapper image)
            : base(image)
        {
        }

        #region Public Methods
        /// <summary>
        /// Copy collection.
        /// </summary>
        /// <param name="src">Source collection.</param>
        public virtual void Copy(MeasurementCollection src)
        {
            // Existing shapes are removed first, so afterwards the list holds only what was
            // rebuilt from src.
            Clear();

            // Each Add call below creates a new native measurement on this collection's own frame
            // from the source geometry alone; mtDst.Copy then carries over the remaining settings
            // from the source shape.
            foreach (MeasurementShape mtSrc in src)
            {
                // The type tests run in order and the first match wins, so a shape that passes
                // more than one test is rebuilt as the earlier type.
                MeasurementShape mtDst = null;

                // Shapes of any other type leave mtDst null and are silently dropped from the copy.
                if (mtSrc is MeasurementRectangle)
                    mtDst = Add((mtSrc as MeasurementRectangle).Rectangle);
                else if (mtSrc is MeasurementEllipse)
                    mtDst = AddEllipse((mtSrc as MeasurementEllipse).Rectangle);
                else if (mtSrc is MeasurementSpot)
                    mtDst = Add((mtSrc as MeasurementSpot).Point);
                else if (mtSrc is MeasurementPolyLine)
                    mtDst = AddPolyLine((mtSrc as MeasurementPolyLine).Points);
                else if (mtSrc is MeasurementLine)
                {
                    var line = mtSrc as MeasurementLine;
                    // Only the two end points are used to create the line; everything else comes
                    // from the Copy call below.
                    mtDst = Add(line.Start, line.End);
                }
                else if (mtSrc is MeasurementPolygon)
                    mtDst = Add((mtSrc as MeasurementPolygon).Points);

                // Copy runs only when a shape was actually created.
                if (mtDst != null)
                    mtDst.Copy(mtSrc);
            }

            //add delta measurements after all others...
            foreach (MeasurementShape mtSrc in src)
            {
                // This second pass is needed because a delta is rebuilt from the names of its two
                // measurements, and Create resolves those names against the frame, which only
                // knows measurements already added in the first pass.
                MeasurementShape mtDst = null;
                if (mtSrc is MeasurementDelta)
                {
                    var delta = mtSrc as MeasurementDelta;
                    // Measurement1 and Measurement2 are passed as names; see the private Create
                    // for what happens when one or both are not found.
                    mtDst = Add(delta.Measurement1, delta.ValueMember1, delta.Measurement2, delta.ValueMember2);
                }

                if (mtDst != null)
                    mtDst.Copy(mtSrc);
            }
        }

        /// <summary>
        /// Add spot measurement.
        /// </summary>
        /// <param name="point">Spot point.</param>
        /// <returns></returns>
        public MeasurementSpot Add(Point point)
        {
            // Create adds the spot to the frame first, and the wrapper joins this list only after
            // that succeeds, so a throw leaves the list unchanged; the point is stored as given,
            // with no zoom or pan.
            MeasurementSpot ms = Create(point);
            base.Add(ms);
            return ms;
        }

        /// <summary>
        /// Add a polygon.
        /// </summary>
        /// <param name="points">Polygon points.</param>
        /// <returns></returns>
        public MeasurementPolygon Add(List<Point> points)
        {
            // Same steps as AddPolygon: the points go to the frame measurement as given, with no
            // bounds check and no zoom.
            MeasurementPolygon mp = Create(points);
            base.Add(mp);
            return mp;
        }

        /// <summary>
        /// Add spot measurement.
        /// </summary>
        /// <param name="x">Spot point x coordinate.</param>
        /// <param name="y">Spot point y coordinate.</param>
        /// <returns></returns>
        public MeasurementSpot AddSpot(int x, int y)
        {
            return Add(new Point(x, y));
        }

        /// <summary>
        /// Add delta measurement.
        /// </summary>
        /// <param name="name1">Name of measurement 1.</param>
        /// <param name="val1">ValueMember of measurement 1.</param>
        /// <param name="name2">Name of measurement 2.</param>
        /// <param name="val2">ValueMember of measurement 2.</param>
        /// <returns></returns>
        public MeasurementDelta Add(string name1, ValueMember val1, string name2, ValueMember val2)
        {
            // The delta is created on the frame by Create, which may fall back to a
            // reference-temperature or value-only delta when names do not match.
            MeasurementDelta md = Create(name1, val1, name2, val2);
            base.Add(md);
            return md;
        }

        /// <summary>
        /// Add rectangle measurement.
        /// </summary>
        /// <param name="rectangle">Rectangle.</param>
        /// <returns></returns>
        public MeasurementRectangle Add(Rectangle rectangle)
        {
            // The bounds have their origin at 0,0 and use the frame's width and height. Example:
            // on a 320x240 frame, X 300 with Width 30 ends at 330 > 320 and throws, while X 290
            // with Width 30 ends exactly at 320 and passes.
            Rectangle rectangleBoundaries = GetBoundaries();
            if ((rectangle.X < 0) || (rectangle.X + rectangle.Width > rectangleBoundaries.Width) ||
                (rectangle.Y < 0) || (rectangle.Y + rectangle.Height > rectangleBoundaries.Height))
            {
                throw new InvalidOperationException(String.Format("Rectangle out of boundaries. Image = {0},{1}, Rectangle = {2}, {3}, {4}, {5}", rectangleBoundaries.Width, rectangleBoundaries.Height, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
            }

            // The check above uses the caller's coordinates; Create then passes the rectangle
            // through zoomRectangle before storing it.
            MeasurementRectangle mr = Create(rectangle);
            base.Add(mr);
            return mr;
        }

        /// <summary>
        /// Covers the full current frame, which is the only area a rectangle may occupy.
        /// </summary>
        private Rectangle GetBoundaries()
        {
            return new Rectangle(0, 0, _irsdk.Frame.Width, _irsdk.Frame.Height);
        }

        /// <summary>
        /// Add rectangle measurement.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <returns></returns>
        public MeasurementRectangle AddRectangle(int x, int y, int width, int height)
        {
            return Add(new Rectangle(x, y, width, height));
        }

        /// <summary>
        /// Add Polygon measurement.
        /// </summary>
        /// <param name="points">Points belongs to Poligon.</param>
        /// <returns></returns>
        public MeasurementPolygon AddPolygon(List<Point> points)
        {
            // Identical to Add(List<Point>), with no point-count check.
            MeasurementPolygon mr = Create(points);
            base.Add(mr);
            return mr;
        }


        /// <summary>
        /// Add ellipse measurement.
        /// </summary>
        /// <param name="rectangle">Rectangle.</param>
        /// <returns></returns>
        public MeasurementEllipse AddEllipse(Rectangle rectangle)
        {
            // Unlike rectangles, ellipses get no bounds check and no zoom or pan adjustment; the
            // rectangle is stored unchanged as the ellipse's rectangle.
            MeasurementEllipse me = Create(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            base.Add(me);
            return me;
        }

        /// <summary>
        /// Add ellipse measurement.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <returns></returns>
        public MeasurementEllipse AddEllipse(int x, int y, int width, int height)
        {
            return AddEllipse(new Rectangle(x, y, width, height));
        }

        /// <summary>
        /// Add line measurement.
        /// </summary>
        /// <param name="start">Start Point.</param>
        /// <param name="end">End Point.</param>
        /// <returns></returns>
        public MeasurementLine Add(Point start, Point end)
        {
            // The line is created with its two points as given, without bounds check or zoom.
            MeasurementLine ml = Create(start, end);
            base.Add(ml);
            return ml;
        }

        /// <summary>
        /// Add polyline measurement.
        /// </summary>
        /// <param name="points">Points in the polyline. Must be two points or more</param>
        /// <returns></returns>
        public MeasurementPolyLine AddPolyLine(List<Point> points)
        {
            // The count is checked before anything is created on the frame, so a rejected call
            // leaves both the frame and the list untouched.
            if (points.Count < 2)
                throw new InvalidOperationException("A poly line needs two or more points.");
                
            // Polylines are created as frame line measurements, the same native kind as straight
            // lines; LoadFromImage tells them apart again by point count.
            MeasurementPolyLine ml = CreatePolyLine(points);
            base.Add(ml);
            return ml;
        }

        /// <summary>
        /// Add line measurement.
        /// </summary>
        /// <param name="x1">Start line p1 x coordinate.</param>
        /// <param name="y1">Start line p1 y coordinate.</param>
        /// <param name="x2">Start line p2 x coordinate.</param>
        /// <param name="y2">Start line p2 y coordinate.</param>
        /// <returns></returns>
        public MeasurementLine AddLine(int x1, int y1, int x2, int y2)
        {
            return Add(new Point(x1, y1), new Point(x2, y2));
        }
  
        #endregion

        #region Properties
        /// <summary>
        /// Gets collection of ellipse measurement shapes.
        /// </summary>
        public IList<MeasurementEllipse> MeasurementEllipses => _measurementShapes.OfType<MeasurementEllipse>().Select(measurementShape => measurementShape).ToList().AsReadOnly();

        /// <summary>
        /// Gets collection of rectangle measurement shapes.
        /// </summary>
        public IList<MeasurementRectangle> MeasurementRectangles => _measurementShapes.OfType<MeasurementRectangle>().Select(measurementShape => measurementShape).ToList().AsReadOnly();

        /// <summary>
        /// Gets collection of polygon measurement shapes.
        /// </summary>
        public IList<MeasurementPolygon> MeasurementPolygons => _measurementShapes.OfType<MeasurementPolygon>().Select(measurementShape => measurementShape).ToList().AsReadOnly();
        /// <summary>
        /// Gets collection of line measurement shapes.
        /// </summary>
        public IList<MeasurementLine> MeasurementLines => _measurementShapes.OfType<MeasurementLine>().Select(measurementShape => measurementShape).ToList().AsReadOnly();

        /// <summary>
        /// Gets collection of spot measurement shapes.
        /// </summary>
        public IList<MeasurementSpot> MeasurementSpots => _measurementShapes.OfType<MeasurementSpot>().Select(measurementShape => measurementShape).ToList().AsReadOnly();

        /// <summary>
        /// Gets collection of delta measurement shapes.
        /// </summary>
        public IList<MeasurementDelta> MeasurementDeltas => _measurementShapes.OfType<MeasurementDelta>().Select(measurementShape => measurementShape).ToList().AsReadOnly();

        /// <summary>
        /// Get spot radius. 
        /// </summary>
        /// <returns>Spot radius or -1 in case of failure.</returns>
        public int GetSpotRadius()
        {
            // 3 is returned when the frame has no metadata or the metadata lacks the
            // minimum-radius attribute.
            int spotRadius = 3;
            try
            {
                // Any failure, such as an attribute value that is not an integer, is caught below
                // and turned into -1, so callers check for a negative result rather than catching.
                XElement elem = _irsdk.Frame.MetaData();
                if (elem != null)
                {
                    var sizeAttribute = elem.Attribute(XNames.MinimumMeasureRadiusAttributeXName);
                    if(sizeAttribute != null)
                        spotRadius = Int32.Parse(sizeAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

                }
                return spotRadius;
            }
            catch (Exception)
            {
                spotRadius = -1;
            }
            return spotRadius;
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Wraps the frame's existing measurements without creating new ones, loading deltas last
        /// after every other kind. Only the polygon list is allowed to be null.
        /// </summary>
        internal void LoadFromImage()
        {
            Clear();

            // A frame that does not expose measurements leaves the collection empty after the
            // Clear above.
            var measurements = _irsdk.Frame as IMeasurements;
            if (measurements == null)
                return;

            // Load area measurements
            foreach (IArea area in measurements.Areas)
                Add(area);

            // Load line measurements
            foreach (ILine line in measurements.Lines)
                Add(line);

            // Load spot measurements
            foreach (ISpot spot in measurements.Spots)
                Add(spot);

            // Load circle measurements
            foreach (IEllipse ellipse in measurements.Ellipses)
                Add(ellipse);

            // Load poly measurements
            if (measurements.Polygons != null)
            foreach (IPolygon polygon in measurements.Polygons)
                Add(polygon);

            // Load delta measurements
            foreach (IDeltaT delta in (_irsdk.Frame as IDeltas).Deltas)
                Add(delta);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// These private overloads wrap a measurement the frame already holds and append it; unlike
        /// the public Add methods, they create nothing on the frame.
        /// </summary>
        private void Add(IDeltaT delta)
        {
            var md = new MeasurementDelta(delta, _irsdk);
            base.Add(md);
        }

        private void Add(ISpot spot)
        {
            var ms = new MeasurementSpot(spot, _irsdk);
            base.Add(ms);
        }

        private void Add(ILine line)
        {
            // A frame line with more than two points loads as a polyline, one with two or fewer as
            // a plain line. Example: three points give MeasurementPolyLine, two give
            // MeasurementLine.
            if(line.Points.Count > 2)
            {
                var polyline = new MeasurementPolyLine(line, _irsdk);
                base.Add(polyline);
            }
            else
            {
                var ml = new MeasurementLine(line, _irsdk);
                base.Add(ml);
            }
        }

        private void Add(IArea area)
        {
			var mr = new MeasurementRectangle(area, _irsdk);
            base.Add(mr);

		}

	    private void Add(IEllipse ellipse)
	    {
			var me = new MeasurementEllipse(ellipse, _irsdk);
			base.Add(me);
		}

		private void Add(IPolygon polygon)
		{
			var me = new MeasurementPolygon(polygon, _irsdk);
			base.Add(me);
		}

		/// <summary>
		/// Converts a rectangle in frame pixels to the zoomed and panned coordinates stored on the
		/// area: zoomPoint moves the top-left corner and the size is divided by the zoom factor.
		/// Example: zoom 2 turns a 40x20 rectangle into 20x10, and the int casts drop any fraction,
		/// so 41 wide also gives 20.
		/// </summary>
		private Rectangle zoomRectangle(Rectangle rec)
        {
            XElement elem = _irsdk.Frame.MetaData();

            float zoom = 1.0f;
            
            // This has no try/catch, unlike zoomPoint, so an unparsable zoom throws out of
            // Create(Rectangle). A frame without metadata keeps zoom 1.
            var zoomAttribute = elem?.Attribute(XNames.ZoomFactorAttributeXName);
            if(zoomAttribute != null)
                zoom = float.Parse(zoomAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

            // The corner shift, including pan, comes from zoomPoint, which reads the zoom
            // attribute again on its own.
            Point zoomedP = zoomPoint(new Point(rec.X, rec.Y));

            int newW = (int)(rec.Width / zoom);
            int newH = (int)(rec.Height / zoom);

            return new Rectangle(zoomedP.X, zoomedP.Y, newW, newH);
        }

        /// <summary>
        /// Shifts a point by the gap between the centre of the frame scaled by zoom and the centre
        /// of the unscaled frame, plus the pan scaled from original-image units to zoomed-frame
        /// pixels.
        /// </summary>
        private Point zoomPoint(Point value)
        {
            var frame = _irsdk.Frame;
            XElement elem = frame.MetaData();

            float zoom = 1.0f;
            int panx = 0;
            int pany = 0;
            int orgWidth = 0;

            // Attributes are parsed in turn; an exception is swallowed, so the attribute that
            // failed and every later one keep the starting values set above, while earlier ones
            // keep what they parsed.
            try
            {
                var zoomAttribute = elem?.Attribute(XNames.ZoomFactorAttributeXName);
                if(zoomAttribute != null)
                    zoom = float.Parse(zoomAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

                var panxAttribute = elem?.Attribute(XNames.PanXAttributeXName);
                if(panxAttribute != null)
                    panx = (int)(float.Parse(panxAttribute.Value, System.Globalization.CultureInfo.InvariantCulture));

                var panyAttribute = elem?.Attribute(XNames.PanYAttributeXName);
                if(panyAttribute != null)
                    pany = (int)(float.Parse(panyAttribute.Value, System.Globalization.CultureInfo.InvariantCulture));

                var orgWidthAttribute = elem?.Attribute(XNames.OrgWidthAttributeXName);
                if (orgWidthAttribute != null)
                {
                    // An orgWidth of 0, like a missing attribute, falls back to the current frame
                    // width.
                    orgWidth = Int32.Parse(orgWidthAttribute.Value);

                    if (orgWidth == 0)
                        orgWidth = frame.Width;
                }
                else
                    orgWidth = frame.Width;

            }
            catch (Exception)
            {
            }

            // Pan values are divided by this ratio of original width to zoomed frame width.
            // Example: frame width 320, zoom 2, no orgWidth attribute gives 320 / 640 = 0.5.
            float factorOfActualToOriginalSize = (float)orgWidth / (float)(frame.Width * zoom);

            // Example with a 320x240 frame, zoom 2 and no pan: deltaX = 320 - 160 + 0 = 160 and
            // deltaY = 240 - 120 + 0 = 120, so point (10,10) becomes (170,130). A pan X of 50 adds
            // 50 / 0.5 = 100, giving deltaX 260.
            int deltaX = ((int)System.Math.Round(((float)frame.Width * zoom / 2.0f))) - ((int)System.Math.Round((float)frame.Width / 2.0f)) + ((int)(panx / factorOfActualToOriginalSize));
            int deltaY = ((int)System.Math.Round(((float)frame.Height * zoom / 2.0f))) - ((int)System.Math.Round((float)frame.Height / 2.0f)) + ((int)(pany / factorOfActualToOriginalSize));

            return new Point(deltaX + value.X, deltaY + value.Y);
        }

        /// <summary>
        /// Adds a native spot under a fresh Guid, then searches the frame's spots for that Guid to
        /// get the new object back; the loop returns on its first match, so it runs at most once,
        /// and if no spot carries the Guid the throw below is reached.
        /// </summary>
        private MeasurementSpot Create(Point point)
        {
            Guid guid = Guid.NewGuid();
            var m = _irsdk.Frame as IMeasurements;

            m.AddSpot(guid);

            foreach (var ms in m.Spots.Where(item => item.UniqueIdentifier == guid))
            {
                ms.Point = point;

                return new MeasurementSpot(ms, _irsdk);
            }

            throw new InvalidOperationException("Add MeasurementSpot failed");
        }

        /// <summary>
        /// Searches the frame by name in a fixed order: ellipses, lines, areas, polygons (only if
        /// that list exists), spots, then deltas. SingleOrDefault throws if two measurements of one
        /// kind share the name, while the same name in two kinds resolves to the earlier kind.
        /// Returns null when nothing matches or the frame has no measurements.
        /// </summary>
        private IMeasurement GetMeasurement(string name)
        {
            var m = _irsdk.Frame as IMeasurements;
            if (m != null)
            {
                IMeasurement im = m.Ellipses.SingleOrDefault(item => item.Name == name);
                if (im == null)
                    im = m.Lines.SingleOrDefault(item => item.Name == name);
                if (im == null)
                    im = m.Areas.SingleOrDefault(item => item.Name == name);
				if (im == null && m.Polygons != null)
					im = m.Polygons.SingleOrDefault(item => item.Name == name);
				if (im == null)
                    im = m.Spots.SingleOrDefault(item => item.Name == name);

                if (im == null)
                    foreach (var mDelta in (_irsdk.Frame as IDeltas).Deltas)
                    {
                        if (mDelta.Name == name)
                            return mDelta;
                    }

                return im;
            }
            return null;
        }

        private MeasurementDelta ToMeasurementDelta(IDeltaT delta)
        {
            return new MeasurementDelta(delta, _irsdk);
        }

        /// <summary>
        /// Chooses among four frame calls: both names found; first found with name2
        /// "ReferenceTemperature"; second found with name1 "ReferenceTemperature"; otherwise a
        /// delta from the two value members alone, which also covers one name found and the other
        /// unknown. Example: a found spot plus "ReferenceTemperature" as name2 takes the second
        /// call, and val2 is replaced by Temperature.
        /// </summary>
        private MeasurementDelta Create(string name1, ValueMember val1, string name2, ValueMember val2)
        {
            var deltas = (_irsdk.Frame as IDeltas);

            if (deltas != null)
            {
                IMeasurement m1 = GetMeasurement(name1);
                IMeasurement m2 = GetMeasurement(name2);

                // Each cast maps this library's ValueMember to the format library's type of the
                // same name before the frame sees it.
                if ((m1 != null) && (m2 != null))
                    return ToMeasurementDelta(deltas.Add(m1, (Valvobex.Cronos.IR.Formats.ValueMember)val1, m2, (Valvobex.Cronos.IR.Formats.ValueMember)val2));
                if ((m1 != null) && (name2 == "ReferenceTemperature"))
                    return ToMeasurementDelta(deltas.Add(m1, (Valvobex.Cronos.IR.Formats.ValueMember)val1, Valvobex.Cronos.IR.Formats.ValueMember.Temperature));
                if ((m2 != null) && (name1 == "ReferenceTemperature"))
                    return ToMeasurementDelta(deltas.Add(Valvobex.Cronos.IR.Formats.ValueMember.Temperature, m2, (Valvobex.Cronos.IR.Formats.ValueMember)val2));

                return ToMeasurementDelta(deltas.Add((Valvobex.Cronos.IR.Formats.ValueMember)val1, (Valvobex.Cronos.IR.Formats.ValueMember)val2));
            }

            // Only a frame that is not IDeltas reaches this throw; every other path returns a
            // delta.
            throw new InvalidOperationException("Add MeasurementDelta failed");
        }

        private MeasurementRectangle Create(Rectangle rectangle)
        {
            // Same create-then-find-by-Guid pattern as the spot; the loop returns on its first
            // match.
            Guid guid = Guid.NewGuid();
            var m = _irsdk.Frame as IMeasurements;
            m.AddArea(guid);
            foreach (var ms in m.Areas.Where(item => item.UniqueIdentifier == guid))
            {
                // The frame stores the zoomed rectangle, not the one the caller passed or the one
                // Add checked against the frame bounds.
                ms.AreaRect = zoomRectangle(rectangle);
                ms.Update();
                return new MeasurementRectangle(ms, _irsdk);
                
            }

            throw new InvalidOperationException("Add MeasurementRectangle failed");
        }

        private MeasurementPolygon Create(List<Point> points)
        {
            Guid guid = Guid.NewGuid();
            var m = _irsdk.Frame as IMeasurements;
            m.AddPolygon(guid);
            foreach (var ms in m.Polygons.Where(item => item.UniqueIdentifier == guid))
            {
                ms.Points = points;
                ms.Update();
                return new MeasurementPolygon(ms, _irsdk);

            }

            throw new InvalidOperationException("Add MeasurementPolygon failed");
        }

        /// <summary>
        /// Same create-then-find pattern; the four values are rebuilt into a Rectangle and stored
        /// without zoom.
        /// </summary>
        private MeasurementEllipse Create(int x, int y, int width, int height)
        {
            Guid guid = Guid.NewGuid();
            var m = _irsdk.Frame as IMeasurements;
            m.AddEllipse(guid);
            foreach (var ms in m.Ellipses.Where(item => item.UniqueIdentifier == guid))
            {
                var e = new Rectangle(x, y, width, height);
                ms.EllipseRect = e;
                ms.Update();
                return new MeasurementEllipse(ms, _irsdk);

            }

            throw new InvalidOperationException("Add MeasurementRectangle failed");
        }

        /// <summary>
        /// Created through AddLine like a straight line, but Points is set instead of Start and
        /// End.
        /// </summary>
        private MeasurementPolyLine CreatePolyLine(List<Point> points)
        {
            Guid guid = Guid.NewGuid();
            var m = _irsdk.Frame as IMeasurements;
            m.AddLine(guid);
            foreach (var ms in m.Lines.Where(item => item.UniqueIdentifier == guid))
            {
                ms.Points = points;

                ms.Update();
                return new MeasurementPolyLine(ms, _irsdk);

            }

            throw new InvalidOperationException("Add MeasurementPolyLine failed");
        }

        private MeasurementLine Create(Point start, Point end)
        {
            // Same create-then-find pattern; Start and End are stored as given, with no zoom or
            // pan, before Update runs.
            Guid guid = Guid.NewGuid();
            var m = _irsdk.Frame as IMeasurements;
            m.AddLine(guid);
            foreach (var ms in m.Lines.Where(item => item.UniqueIdentifier == guid))
            {
                ms.Start = start;
                ms.End = end;

                ms.Update();
                return new MeasurementLine(ms, _irsdk);

            }

            throw new InvalidOperationException("Add MeasurementLine failed");
        }

        #endregion
    }
}
