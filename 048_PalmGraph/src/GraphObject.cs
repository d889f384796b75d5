using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Palm_Graph
{
    /// <summary>
    /// GraphObject is a set of x and y parameters mapping to draw a graph
    /// </summary>
    public class GraphObject
    {
        // Graph is an array of x and y points to graph
        private string m_sGraphName;             // Friendly name for graph
        /// <summary>
        /// The order of points is the order they are drawn and edited in. The chart keeps them
        /// ordered by X and keeps neighbours' X values as the move limits.
        /// </summary>
        private List<GraphPoint> m_colPoints = new List<GraphPoint>();      // List of graph points to graph
        private Color m_clColor;                 // Color of line
        private float m_fWidth;                  // Width of the line (in pixels)
        private bool m_bVisible = true;          // Determines if graph is visible
        private bool m_bLocked = false;          // Determines if graph can accept transactions (changes, etc)
        /// <summary>
        /// A new pen is made on every color or width change, and the previous pen is not disposed.
        /// </summary>
        private Pen m_clPen;                     // Using above, creates the pen for drawing

        public string Name { get { return m_sGraphName; } set { m_sGraphName = value; } }
        public Color SetLineColor { set { m_clColor = value; UpdatePen(); } }
        public float SetLineWidth { set { m_fWidth = value; UpdatePen(); } }
        public Pen GetLinePen { get { return m_clPen;} }

        public List<GraphPoint> GetPoints { get { return m_colPoints; } }
        public int GetPointsCount { get { return m_colPoints.Count; } }

        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; } }
        public bool Lock { get { return m_bLocked; } set { m_bLocked = value; } }

        /// <summary>
        /// Sets up the graph object
        /// </summary>
        public GraphObject()
        {
            // Set default color to Black
            m_clColor = Color.Black;
            m_fWidth = 1;

            UpdatePen();
        }

        /// <summary>
        /// Adds a new graph point to the graph
        /// </summary>
        /// <param name="valueX">Value of x-axis point to add to graph</param>
        /// <param name="valueY">Value of y-acis point to add to graph</param>
        /// <returns>True if point was added</returns>
        public bool AddPoint(double valueX, double valueY)
        {
            // Perform checks on visibility and lock
            if (m_bLocked )
                return false;
            // Hidden graphs reject new points. A graph copy must therefore be visible while it is
            // being filled.
            if (!m_bVisible)
                return false;

            // Add point to graph
            m_colPoints.Add(new GraphPoint(valueX, valueY));
            
            return true;
        }

        /// <summary>
        /// Adds a new graph point to the graph at a specified index point
        /// </summary>
        /// <param name="valueX">Value of x-axis point to add to graph</param>
        /// <param name="valueY">Value of y-acis point to add to graph</param>
        /// <param name="index">Index point of list to place new point</param>
        /// <returns>True of point was added</returns>
        public bool AddPointAt(double valueX, double valueY, int index)
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;
            if (!m_bVisible)
                return false;
            // index == Count is allowed and appends at the end.
            if (index > m_colPoints.Count)
                return false;

            // Add point to graph
            m_colPoints.Insert(index, new GraphPoint(valueX, valueY));

            return true;
        }

        /// <summary>
        /// Edits a specified point on a graph
        /// </summary>
        /// <param name="valueX">Value of x axis to move point to</param>
        /// <param name="valueY">Value of y axis to move point to</param>
        /// <param name="index">Index of point to change</param>
        /// <returns>True if point was changed</returns>
        public bool EditPointAt(double valueX, double valueY, int index)
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;
            if (!m_bVisible)
                return false;
            // A negative index is not rejected here, and List will throw for it.
            if (index >= m_colPoints.Count)
                return false;

            // Update point values
            GraphPoint currentPoint = m_colPoints[index];
            // The point is read, changed and written back. This write-back is needed if GraphPoint
            // is a value type, since the copy would otherwise hold the change.
            currentPoint.SetValues(valueX, valueY);
            m_colPoints[index] = currentPoint;
            
            return true;
        }

        /// <summary>
        /// Selects a point at the specified index
        /// </summary>
        /// <param name="index">Point index to select</param>
        /// <param name="ignoreVisibility">True disables the visibility checker for selecting points off screen</param>
        /// <returns>True if point is seleected</returns>
        public bool SelectPointAt(int index, bool ignoreVisibility = false)
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;
            // ignoreVisibility lets SelectAll and UnselectAll reach points on hidden graphs, while
            // the lock still blocks them.
            if (!m_bVisible && !ignoreVisibility)
                return false;
            if (index >= m_colPoints.Count)
                return false;

            // Mark point as selected
            GraphPoint currentPoint = m_colPoints[index];
            currentPoint.Select();
            m_colPoints[index] = currentPoint;

            return m_colPoints[index].Selected;
        }

        /// <summary>
        /// Selects all points in the graph
        /// </summary>
        /// <returns>True if success</returns>
        public bool SelectAll()
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;

            // Select all points and ignore visibility flags (if multiple graphs displayed)
            for (int i = 0; i < GetPointsCount; i++)
            {
                SelectPointAt(i, true);
            }

            return true;
        }

        /// <summary>
        /// Removes the selected marker from passed in point index
        /// </summary>
        /// <param name="index">Index of point</param>
        /// <param name="ignoreVisibility">True disables the visibility checker for selecting points off screen</param>
        /// <returns>True if point is unselected</returns>
        public bool UnselectPointAt(int index, bool ignoreVisibility = false)
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;
            if (!m_bVisible && !ignoreVisibility)
                return false;
            if (index >= m_colPoints.Count)
                return false;

            // Remove selection from point
            GraphPoint currentPoint = m_colPoints[index];
            currentPoint.Unselect();
            m_colPoints[index] = currentPoint;

            return !m_colPoints[index].Selected;
        }

        /// <summary>
        /// Removes the selected marker from all points in the graph
        /// </summary>
        /// <returns>True if success</returns>
        public bool UnselectAll()
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;

            // Unselect all points and ignore visibility flags (if multiple graphs displayed)
            for (int i = 0; i < GetPointsCount; i++)
            {
                UnselectPointAt(i, true);
            }

            return true;
        }
        
        /// <summary>
        /// Removes the point from the graph
        /// </summary>
        /// <param name="index">Index of point to remove</param>
        /// <returns>True if point was removed</returns>
        public bool RemovePointAt(int index)
        {
            // Perform checks on visibility and lock
            if (m_bLocked)
                return false;
            if (!m_bVisible)
                return false;
            if (index >= m_colPoints.Count)
                return false;

            m_colPoints.RemoveAt(index);

            return true;
        }

        /// <summary>
        /// Gets the point as a PointF
        /// </summary>
        /// <param name="index">Point index to get</param>
        /// <returns>PointF of graph point</returns>
        public PointF GetPointAsPointF(int index)
        {
            // An index past the end gives (0, 0) instead of throwing. A negative index is not
            // checked.
            if (index >= m_colPoints.Count )
                return PointF.Empty;

            return new PointF((float)m_colPoints[index].X, (float)m_colPoints[index].Y);
        }

        /// <summary>
        /// Gets the point as a Point
        /// </summary>
        /// <param name="index">Point index to get</param>
        /// <returns>Point of graph point</returns>
        public Point GetPoint(int index)
        {
            if (index >= m_colPoints.Count)
                return Point.Empty;

            // The cast truncates toward zero, so 49.9 becomes 49.
            return new Point((int)m_colPoints[index].X, (int)m_colPoints[index].Y);
        }

        /// <summary>
        /// Resets this graph to default values
        /// </summary>
        public bool ClearGraph()
        {
            if (m_bLocked)
                return false;

            m_colPoints.Clear();

            return true;
        }

        /// <summary>
        /// Sorts the points on the X axis from lowest to highest (left to right)
        /// </summary>
        public bool SortPoints()
        {
            if (m_bLocked)
                return false;
            
            // This replaces the list object, so lists taken earlier from GetPoints no longer
            // reflect this graph.
            m_colPoints = m_colPoints.OrderBy(o => o.X).ToList();

            return true;
        }

        /// <summary>
        /// Returns the highest X value in the graph (farthest right point)
        /// </summary>
        /// <returns>Maximum X value of a point</returns>
        public double GetHighestValueX()
        {
            // Throws on a graph with no points, as do the other min and max getters.
            return m_colPoints.Max(o => o.X);
        }

        /// <summary>
        /// Returns the highest Y value in the graph (farthest top point)
        /// </summary>
        /// <returns>Maximum Y value of a point</returns>
        public double GetHighestValueY()
        {
            return m_colPoints.Max(o => o.Y);
        }

        /// <summary>
        /// Returns the lowest X value in the graph (farthest left point)
        /// </summary>
        /// <returns>Minimum X value of a point</returns>
        public double GetLowestValueX()
        {
            return m_colPoints.Min(o => o.X);
        }

        /// <summary>
        /// Returns the lowest Y value in the graph (farthest bottom point)
        /// </summary>
        /// <returns>Minimum Y value of a point</returns>
        public double GetLowestValueY()
        {
            return m_colPoints.Min(o => o.Y);
        }

        /// <summary>
        /// Creates the pen used to draw the graph with current color/width values
        /// </summary>
        private void UpdatePen()
        {
            m_clPen = new Pen(m_clColor, m_fWidth);
        }

        private void UpdatePointRect()
        {
        }

    }
}
