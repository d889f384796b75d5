using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Palm_Graph
{
    public partial class GraphChart : UserControl
    {
        #region Declarations

        // Edit modes:
        // Select:  User selects a point and is able to edit it
        // Add:     User adds a point anywhere on a line between two points
        // Delete:  User removes a point anywhere on the line
        public enum EditModes
        {
            Select,
            Add,
            Delete,
            EDIT = Select, ADD = Add, DELETE = Delete
        }

        public event EventHandler GraphChanged = delegate { };          // Create handler-event for graph being changed (point edited)
        public event EventHandler GraphEditCompleted = delegate { };    // Create handler-event for graph edit completed (mouse up)
        public event MouseEventHandler MouseMoved = delegate { };       // Mouse moved over the chart (chart coordinates)
        
        private EditModes m_enEditMode;
        private Graphics m_clGraphicsDevice;
        private List<GraphObject> m_colGraphs = new List<GraphObject>();        // Base graph for chart
        private List<int[]> m_colSelectedPoints = new List<int[]>();            // Index of selected points
        private List<GraphObject> m_colGraphsCopy = new List<GraphObject>();    // Copy of graph for moving
        private Color m_clBackColor;
        private Scaling2D m_clViewPortScale;
        private bool m_bDragGraphPointActive;
        private bool m_bLockToVertical;
        private bool m_bSelectToolActive;
        private bool m_bMultiSelectionActive;
        private int m_nGraphIndex;
        private int m_nPointIndex;
        private Rectangle m_clSelectionRect;
        private Pen m_clSelectionPen;
        private Point m_clSelectionPoint;
        private Point m_clInitialMultiMovePoint;
        #endregion

        public GraphChart()
        {
            InitializeComponent();

            this.SizeChanged += GraphChart_SizeChanged;

            pbGraphView.MouseDown += PbGraphView_MouseDown;
            pbGraphView.MouseUp += PbGraphView_MouseUp;
            pbGraphView.MouseMove += PbGraphView_MouseMove;

            m_clBackColor = Color.White;
            m_clSelectionPen = new Pen(Color.Black, 1);
            m_clSelectionPen.DashPattern = new float[]{ 3, 4};

            // Create the bitmap to be displayed
            CreateBitmap();
            // Until the first redraw, the mapping covers the whole control with no margin.
            // DrawGraph rebuilds it with a 4 px left/top and 7 px right/bottom inset, so hit tests
            // before the first draw use slightly different coordinates.
            m_clViewPortScale = new Scaling2D(
                new PointF(0, 0), new PointF(100, 255),
                new PointF(0, this.Height), new PointF(this.Width, 0));

            // A right click in Add mode inserts a point. A left drag always selects or moves,
            // whatever mode is set.
            m_enEditMode = EditModes.Add;

            // Create graphs to test
            #region Unit Test
            GraphObject clGraph = new GraphObject();
            clGraph.Name = "TestGraph";
            clGraph.AddPoint(0, 100);
            clGraph.AddPoint(25, 200);
            clGraph.AddPoint(40, 50);
            clGraph.AddPoint(70, 0);
            clGraph.AddPoint(90, 128);
            clGraph.AddPoint(100, 255);
            clGraph.SetLineColor = Color.Red;
            clGraph.SetLineWidth = 2;

            m_colGraphs.Add(clGraph);
            
            clGraph = new GraphObject();
            clGraph.Name = "TestGraph";
            clGraph.AddPoint(0, 220);
            clGraph.AddPoint(25, 100);
            clGraph.AddPoint(40, 50);
            clGraph.AddPoint(70, 145);
            clGraph.AddPoint(90, 200);
            clGraph.AddPoint(100, 84);
            clGraph.SetLineColor = Color.Green;
            clGraph.SetLineWidth = 2;

            m_colGraphs.Add(clGraph);

            clGraph = new GraphObject();
            clGraph.Name = "TestGraph";
            clGraph.AddPoint(0, 220);
            clGraph.AddPoint(30, 100);
            clGraph.AddPoint(48, 150);
            clGraph.AddPoint(68, 45);
            clGraph.AddPoint(90, 100);
            clGraph.AddPoint(100, 184);
            clGraph.SetLineColor = Color.Blue;
            clGraph.SetLineWidth = 2;

            m_colGraphs.Add(clGraph);

            // The sample graphs are drawn once and then removed, so the control starts empty and
            // the host fills Graphs.
            RunTestCode();
            m_colGraphs.Clear();
            #endregion
        }

        #region Public Functions/Properties
        // Editable properties
        public EditModes EditMode { get { return m_enEditMode; } set { m_enEditMode = value; } }
        /// <summary>
        /// The setter swaps the list reference and drops the stored selection indices.
        /// </summary>
        public List<GraphObject> Graphs { get { return m_colGraphs; } set { m_colGraphs = value; m_colSelectedPoints.Clear(); m_bMultiSelectionActive = false; } }
        public bool LockToVertical { get { return m_bLockToVertical; } set { m_bLockToVertical = value; } }

        /// <summary>
        /// Creates a copy of the m_colGraphs GraphObject.
        /// </summary>
        /// <returns>List of GraphObject which is a complete duplicate of m_colGraphs</returns>
        public List<GraphObject> CreateGraphObjectCopy()
        {
            // Create a copy of the graph list
            return CreateGraphObjectCopy(m_colGraphs);
        }

        /// <summary>
        /// Creates a duplicate of the provided GraphObject.
        /// </summary>
        /// <param name="sourceGraph">GraphObject to copy</param>
        /// <returns>New GraphObject which is a duplicate of sourceGraph</returns>
        public List<GraphObject> CreateGraphObjectCopy(List<GraphObject> sourceGraph)
        {
            // Create a copy of the graph list
            List<GraphObject> colGraphCopy = new List<GraphObject>();

            // Name, Visible and Lock are not copied. Selection state is also dropped, because each
            // point is rebuilt from X and Y only.
            GraphObject graphTemp;
            foreach (GraphObject o in sourceGraph)
            {
                graphTemp = new GraphObject();
                graphTemp.SetLineColor = o.GetLinePen.Color;
                graphTemp.SetLineWidth = o.GetLinePen.Width;
                foreach (GraphPoint p in o.GetPoints)
                {
                    // AddPoint returns false on a hidden or locked graph. Here it is called on a
                    // fresh graph, which is visible and unlocked, so every point is copied.
                    graphTemp.AddPoint(p.X, p.Y);
                }
                colGraphCopy.Add(graphTemp);
            }

            return colGraphCopy;
        }

        #endregion

        #region Private Functions
        // Handle mouse button down on GraphChart
        // Left:    Select a point and begin dragging if active
        //          Otherwise intialize select rect
        // Right:   Clear select list and perform selected action
        private void PbGraphView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Update copy before users starts moving point/points
                if (!m_bDragGraphPointActive)
                {
                    // The hit test runs only when no drag is in progress, so a stale drag flag
                    // would skip both point picking and the start of a box selection.
                    MovePointToMouseCursor(e);
                }

                if (m_bDragGraphPointActive && m_bMultiSelectionActive)
                {
                    // Group moves are measured from this press location against the snapshot in
                    // m_colGraphsCopy, not from the previous mouse position. This stops rounding
                    // drift from building up over many move events.
                    m_clInitialMultiMovePoint = e.Location;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Clearing first means a right click always ends a multi-selection, even when the
                // click hits no line or point.
                ClearSelection();

                switch (m_enEditMode)
                {
                    case EditModes.Add:
                        AddPointAtMouseCursor(e);
                        break;
                    case EditModes.Delete:
                        DeletePointAtMouseCursor(e);
                        break;
                }
                
            }
        }

        /// <summary>
        /// Handle mouse button release event on GraphChart
        /// Called only on button release for select mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PbGraphView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Trigger GraphEditCompleted event to inform subscribers a graph edit is complete
                if (m_bDragGraphPointActive)
                {
                    // Fires only when a drag actually happened. A plain click on empty space or
                    // the end of a box selection does not report an edit.
                    GraphEditCompleted(this, EventArgs.Empty);
                }

                // Stop editing selected point
                m_bDragGraphPointActive = false;
            }

            // Select selected points
            if (e.Button == MouseButtons.Left && m_bSelectToolActive)
            {
                m_bSelectToolActive = false;
                // Indices are collected as [graph, point] pairs. They stay valid only while no
                // point is inserted or removed, and both of those actions clear the selection
                // first.
                for (int i = 0; i < m_colGraphs.Count; i++)
                {
                    for (int j = 0; j < m_colGraphs[i].GetPointsCount; j++)
                    {
                        if (m_colGraphs[i].GetPoints[j].Selected)
                        {
                            m_colSelectedPoints.Add(new int[2] { i, j });
                        }
                    }
                }

                if (m_colSelectedPoints.Count > 0)
                {
                    m_bMultiSelectionActive = true;
                    // The snapshot records every point's position before a group drag, so
                    // MouseMove can offset from original coordinates.
                    UpdateGraphObjectCopy();
                }

                DrawGraph();
            }

            if (e.Button == MouseButtons.Left && m_bMultiSelectionActive)
            {
                // After a group drag ends, the snapshot is refreshed. The next drag then starts
                // from the points' new positions instead of snapping back to the old offsets.
                UpdateGraphObjectCopy();
            }
        }

        /// <summary>
        /// Initiates moving a point that the cursor is intersecting with
        /// </summary>
        /// <param name="e">e from MouseDown event</param>
        private void MovePointToMouseCursor(MouseEventArgs e)
        {
            // A 1x1 rectangle at the cursor tests the hit against each point's scaled marker
            // rectangle.
            Rectangle clRect = new Rectangle(e.Location, new Size(1,1));
            // Handle if mouse intersects a point
            for (int i = 0; i < m_colGraphs.Count; i++)
            {
                if(m_colGraphs[i].Visible)
                {
                    List<GraphPoint> pPoints = m_colGraphs[i].GetPoints;
                    for (int j = 0; j < pPoints.Count; j++)
                    {
                        if (clRect.IntersectsWith(pPoints[j].GetPointRectScaled(m_clViewPortScale)))
                        {
                            // The first hit wins. Graphs earlier in the list are drawn on top, so
                            // they take priority where markers overlap.
                            m_bDragGraphPointActive = true;
                            m_nGraphIndex = i;
                            m_nPointIndex = j;

                            // CLear the selection (except for the selected point) 
                            // if multi select is active and selected point was selected before drag
                            if (m_bMultiSelectionActive)
                            {
                                bool found = false;
                                foreach (int[] selected in m_colSelectedPoints)
                                {
                                    if (selected[0] == i && selected[1] == j)
                                    {
                                        found = true;
                                    }
                                }

                                // Pressing on a point outside the current selection drops the
                                // group and drags that point alone. Pressing on a member keeps the
                                // group for a joint move.
                                if (!found)
                                {
                                    ClearSelection();
                                }

                            }
                            
                            return;
                        }
                    }
                }
            }

            // Multi selection will be active if the user selects a point and drags a rectangle over points
            ClearSelection();

            // Prepare information for the selection rectangle
            m_bSelectToolActive = true;
            // The rectangle starts at 1x1 so it is never empty before the first MouseMove sets its
            // size.
            m_clSelectionRect = new Rectangle(clRect.Location, new Size(1, 1));
            m_clSelectionPoint = new Point(clRect.Location.X, clRect.Location.Y);
        }

        private void AddPointAtMouseCursor(MouseEventArgs e)
        {
            // This is an 8x8 hit box that sits left of the cursor, X-8..X and Y-4..Y+4, and is
            // tested against each segment in screen space.
            Rectangle clRect = new Rectangle(e.Location.X - 8, e.Location.Y - 4, 8, 8);
            bool added = false;

            // Handle if mouse intersects a line
            foreach (GraphObject graph in m_colGraphs)
            {
                if (added)
                    break;

                if (graph.Visible)
                {
                    for (int i = 0; i < graph.GetPointsCount - 1; i++)
                    {
                        // Only attempt to evaluate if the line is in right direction
                        PointF pCompare = m_clViewPortScale.InvertScale().Scale(e.Location);
                        // A segment is tested only if its right end lies to the right of the
                        // cursor. Segments entirely to the left cannot be the one under the click.
                        if (graph.GetPoints[i + 1].X > pCompare.X)
                        {
                            // Segment ends go through ScaleToPoint with integer data from
                            // GetPoint, so fractional point values are truncated before the hit
                            // test.
                            if (LineIntersectsRect(m_clViewPortScale.ScaleToPoint(graph.GetPoint(i)), m_clViewPortScale.ScaleToPoint(graph.GetPoint(i + 1)), clRect))
                            {
                                Scaling2D sc = m_clViewPortScale.InvertScale();
                                PointF pAdd = sc.Scale(new PointF(e.Location.X, e.Location.Y));
                                // Inserting at i + 1 keeps the new point between the two ends of
                                // the hit segment, so the list stays ordered by X.
                                graph.AddPointAt(pAdd.X, pAdd.Y, i + 1);
                                DrawGraph();
                                // Only one point is added per click. The flag also stops the outer
                                // loop over graphs, since break only leaves the inner loop.
                                added = true;

                                GraphChanged(this, EventArgs.Empty);
                                GraphEditCompleted(this, EventArgs.Empty);
                                break;
                            }
                        }

                    }
                }
            }
        }

        private void DeletePointAtMouseCursor(MouseEventArgs e)
        {
            Rectangle clRect = new Rectangle(e.Location, new Size(1, 1));

            // Handle if mouse intersects a point
            for (int i = 0; i < m_colGraphs.Count; i++)
            {
                if (m_colGraphs[i].Visible)
                {
                    List<GraphPoint> pPoints = m_colGraphs[i].GetPoints;
                    for (int j = 0; j < pPoints.Count; j++)
                    {
                        if (clRect.IntersectsWith(pPoints[j].GetPointRectScaled(m_clViewPortScale)))
                        {
                            // Don't allow deletion if graph only has 2 points remaining
                            if (m_colGraphs[i].GetPointsCount > 2)
                            {
                                m_colGraphs[i].RemovePointAt(j);
                                DrawGraph();

                                GraphChanged(this, EventArgs.Empty);
                                GraphEditCompleted(this, EventArgs.Empty);
                                // Only one point is deleted per click.
                                return;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void PbGraphView_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMoved(this, e);
            if (m_bDragGraphPointActive && !m_bMultiSelectionActive)
            {
                // Moving a point and is only selected point

                // Move point
                PointF pFinal = MovePoint(m_nGraphIndex, m_nPointIndex, e.Location);
                // With one point, MovePoint clamps it between its neighbours' X values and inside
                // the plot area before it is stored.
                m_colGraphs[m_nGraphIndex].EditPointAt(pFinal.X, pFinal.Y, m_nPointIndex);
                DrawGraph();

                GraphChanged(this, EventArgs.Empty);
            }
            else if (m_bDragGraphPointActive && m_bMultiSelectionActive)
            {
                // Moving a point and selected points are active
                Point distanceTravelled = new Point();
                distanceTravelled.X = e.Location.X - m_clInitialMultiMovePoint.X;
                distanceTravelled.Y = e.Location.Y - m_clInitialMultiMovePoint.Y;

                // Move each point separately and the same distance
                foreach (int[] index in m_colSelectedPoints)
                {
                    Point pNew = new Point();
                    PointF orgLocation = m_clViewPortScale.Scale(m_colGraphsCopy[index[0]].GetPointAsPointF(index[1]));
                    // Offsets are applied in screen pixels to each point's original screen
                    // position. The float position is truncated to int first.
                    pNew.X = (int)orgLocation.X + distanceTravelled.X;
                    pNew.Y = (int)orgLocation.Y + distanceTravelled.Y;
                    
                    // Each point is clamped against its neighbours' current positions, not their
                    // snapshot positions. Neighbours moved earlier in this loop therefore affect
                    // the limit.
                    PointF pFinal = MovePoint(index[0], index[1], pNew);
                    m_colGraphs[index[0]].EditPointAt(pFinal.X, pFinal.Y, index[1]);
                }

                DrawGraph();
                GraphChanged(this, EventArgs.Empty);
            }
            // Look for the select rectangle
            else if (m_bSelectToolActive)
            {
                // Update the selection tool rectangle
                // Draw towards lower right as default
                if (e.Location.X > m_clSelectionPoint.X && e.Location.Y > m_clSelectionPoint.Y)
                {
                    m_clSelectionRect.Location = m_clSelectionPoint;
                    m_clSelectionRect.Width = e.Location.X - m_clSelectionRect.Location.X;
                    m_clSelectionRect.Height = e.Location.Y - m_clSelectionRect.Location.Y;
                }
                else if (e.Location.X > m_clSelectionPoint.X && e.Location.Y < m_clSelectionPoint.Y)
                {
                    m_clSelectionRect.Location = new Point(m_clSelectionPoint.X, e.Location.Y);
                    m_clSelectionRect.Width = e.Location.X - m_clSelectionPoint.X;
                    m_clSelectionRect.Height = m_clSelectionPoint.Y - e.Location.Y;
                }
                else if (e.Location.X < m_clSelectionPoint.X && e.Location.Y > m_clSelectionPoint.Y)
                {
                    m_clSelectionRect.Location = new Point(e.Location.X, m_clSelectionPoint.Y);
                    m_clSelectionRect.Width = m_clSelectionPoint.X - e.Location.X;
                    m_clSelectionRect.Height = e.Location.Y - m_clSelectionPoint.Y;
                }
                else if (e.Location.X < m_clSelectionPoint.X && e.Location.Y < m_clSelectionPoint.Y)
                {
                    m_clSelectionRect.Location = new Point(e.Location.X, e.Location.Y);
                    m_clSelectionRect.Width = m_clSelectionPoint.X - e.Location.X;
                    m_clSelectionRect.Height = m_clSelectionPoint.Y - e.Location.Y;
                }

                // Update selected rectangle
                for (int i = 0; i < m_colGraphs.Count; i++)
                {
                    for (int j = 0; j < m_colGraphs[i].GetPointsCount; j++)
                    {
                        // The selection is recomputed on every move, so points leave it again when
                        // the box shrinks away from them.
                        if (m_clSelectionRect.IntersectsWith(m_colGraphs[i].GetPoints[j].GetPointRectScaled(m_clViewPortScale)))
                        {
                            m_colGraphs[i].SelectPointAt(j);
                        }
                        else
                        {
                            m_colGraphs[i].UnselectPointAt(j);
                        }
                    }
                }

                DrawGraph();
            }
        }

        /// <summary>
        /// Determines maximum and minimum boundaries graph point may move
        /// Limits point move to graph viewPort boundaries and between surrounding points
        /// </summary>
        /// <param name="graphIndex">Index of graph point belongs to</param>
        /// <param name="pointIndex">Poin the cursor is intersecting</param>
        /// <param name="newLocation">Current cursor point in pb</param>
        private PointF MovePoint(int graphIndex, int pointIndex, Point newLocation)
        {
            // Limits start disabled, and the first and last points have no neighbour on one side.
            // Only the plot bounds clamp those points on that side.
            float maxX = 0.0f;
            float minX = 0.0f;
            bool limitMaxX = false;
            bool limitMinX = false;

            if (pointIndex > 0)
            {
                minX = m_colGraphs[graphIndex].GetPointAsPointF(pointIndex - 1).X;
                limitMinX = true;
            }
            if (pointIndex < m_colGraphs[graphIndex].GetPointsCount - 1)
            {
                maxX = m_colGraphs[graphIndex].GetPointAsPointF(pointIndex + 1).X;
                limitMaxX = true;
            }

            // Lock the left/right directions if needed
            if (m_bLockToVertical)
            {
                limitMinX = true;
                limitMaxX = true;
                // With vertical lock on, the point's own X becomes both limits, so only Y can
                // change.
                minX = m_colGraphs[graphIndex].GetPointAsPointF(pointIndex).X;
                maxX = minX;
            }

            // Find maximum and minimum limits
            Scaling2D s = m_clViewPortScale.InvertScale();
            PointF pFinal = s.Scale(new PointF(newLocation.X, newLocation.Y));
            // Pixel (4, 4) is the plot's top-left corner after the Y flip. In data space that
            // corner gives the minimum X and the maximum Y.
            PointF pMin = s.Scale(new PointF(4, 4));
            // This is the bottom-right plot corner, giving the maximum X and minimum Y. It matches
            // the 4/7 px insets used in DrawGraph.
            PointF pMax = s.Scale(new PointF(this.Width - 7, this.Height - 7));

            // Limit the move point in paraeters
            if (limitMinX)
            {
                if (pFinal.X < minX)
                    pFinal.X = minX;
            }
            if (limitMaxX)
            {
                if (pFinal.X > maxX)
                    pFinal.X = maxX;
            }
            if (pFinal.X < pMin.X)
                pFinal.X = pMin.X;
            // Y is compared the other way round from X because screen Y is flipped. pMin.Y holds
            // the largest allowed data Y.
            if (pFinal.Y > pMin.Y)
                pFinal.Y = pMin.Y;
            if (pFinal.X > pMax.X)
                pFinal.X = pMax.X;
            if (pFinal.Y < pMax.Y)
                pFinal.Y = pMax.Y;

            return pFinal;
        }

        private void UpdateGraphObjectCopy()
        {
            // Create a copy of the graphs and points
            m_colGraphsCopy.Clear();
            GraphObject temp;
            foreach (GraphObject g in m_colGraphs)
            {
                // Only X and Y are copied. The snapshot is used just for the original positions in
                // a group move.
                temp = new GraphObject();
                foreach (GraphPoint p in g.GetPoints)
                {
                    temp.AddPoint(p.X, p.Y);
                }

                m_colGraphsCopy.Add(temp);
            }
        }

        /// <summary>
        /// Resizes the bitmap to fit within the parent control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GraphChart_SizeChanged(object sender, EventArgs e)
        {
            CreateBitmap();
            DrawGraph();
        }

        /// <summary>
        /// Creates a bitmap to be displayed into the picture box native to the user control
        /// </summary>
        private void CreateBitmap()
        {
            // A zero-sized bitmap cannot be created, so a minimised or collapsed control keeps its
            // previous bitmap and graphics.
            if (this.Width != 0 && this.Height != 0)
            {
                Image oldImage = pbGraphView.Image;
                Graphics oldGraphics = m_clGraphicsDevice;
                pbGraphView.Image = new Bitmap(this.Width, this.Height);
                m_clGraphicsDevice = Graphics.FromImage(pbGraphView.Image);
                if (oldGraphics != null)
                    oldGraphics.Dispose();
                if (oldImage != null)
                    oldImage.Dispose();
            }
        }

        /// <summary>
        /// Draws the current graph data to the pictureBox
        /// </summary>
        public void DrawGraph()
        {
            // Clear current graph
            m_clGraphicsDevice.Clear(m_clBackColor);

            // Draw in reverse in order so first graph in list is drawn on "top"
            for (int i = m_colGraphs.Count - 1; i >= 0; i--)
            {
                if (m_colGraphs[i].Visible)
                {
                    // The scale is rebuilt here from the current size, so every hit test after a
                    // redraw uses the current insets. With no visible graph the scale is not
                    // refreshed.
                    m_clViewPortScale = new Scaling2D(
                        new PointF(0, 0), new PointF(100, 255),
                        new PointF(4, this.Height - 7), new PointF(this.Width - 7, 4));

                    // Each segment draws the marker of its right end. Point 0 is drawn separately
                    // when j is 1, so every marker is drawn once. A 1-point graph draws nothing.
                    for (int j = 1; j < m_colGraphs[i].GetPointsCount; j++)
                    {
                        // Draw graph line
                        m_clGraphicsDevice.DrawLine(m_colGraphs[i].GetLinePen,
                            m_clViewPortScale.Scale(m_colGraphs[i].GetPointAsPointF(j - 1)), 
                            m_clViewPortScale.Scale(m_colGraphs[i].GetPointAsPointF(j)));

                        // Draw graph point marker
                        m_clGraphicsDevice.DrawRectangle(m_colGraphs[i].GetLinePen,
                            m_colGraphs[i].GetPoints[j].GetPointRectScaled(m_clViewPortScale));

                        // Draw select rectangle (to highlight selection)
                        if (m_colGraphs[i].GetPoints[j].Selected)
                            m_clGraphicsDevice.DrawRectangle(m_clSelectionPen,
                                m_colGraphs[i].GetPoints[j].GetSelectedRectScaled(m_clViewPortScale));

                        // If drawing the second point, draw the first point now too
                        if (j == 1 )
                        {
                            m_clGraphicsDevice.DrawRectangle(m_colGraphs[i].GetLinePen,
                            m_colGraphs[i].GetPoints[0].GetPointRectScaled(m_clViewPortScale));

                            if (m_colGraphs[i].GetPoints[0].Selected)
                                m_clGraphicsDevice.DrawRectangle(m_clSelectionPen,
                                m_colGraphs[i].GetPoints[0].GetSelectedRectScaled(m_clViewPortScale));
                        }
                    }
                }
            }

            // Draw selection rectangle if active
            if (m_bSelectToolActive)
            {
                m_clGraphicsDevice.DrawRectangle(m_clSelectionPen, m_clSelectionRect);
            }

            pbGraphView.Refresh();
        }

        /// <summary>
        /// Sets all selected markers to false and clears the selection List in m_colSelectedPoints
        /// </summary>
        private void ClearSelection()
        {
            m_colSelectedPoints.Clear();
            m_bMultiSelectionActive = false;
            foreach (GraphObject oGraph in m_colGraphs)
                oGraph.UnselectAll();

            DrawGraph();
        }

        // ########################################
        // ### Helper functions
        // ########################################

        /// <summary>
        /// Determines if any line in a line defined by two points intersects with any line on a rectangle
        /// </summary>
        /// <param name="p1">Starting point of line</param>
        /// <param name="p2">Ending point of line</param>
        /// <param name="r">Rectangle to check</param>
        /// <returns>True if intersection was detected anywhere on all four lines of rectangle</returns>
        public static bool LineIntersectsRect(Point p1, Point p2, Rectangle r)
        {
            // True if the segment crosses any of the four edges, or lies entirely inside the
            // rectangle.
            return LineIntersectsLine(p1, p2, new Point(r.X, r.Y), new Point(r.X + r.Width, r.Y)) ||
                LineIntersectsLine(p1, p2, new Point(r.X + r.Width, r.Y), new Point(r.X + r.Width, r.Y + r.Height)) ||
                LineIntersectsLine(p1, p2, new Point(r.X + r.Width, r.Y + r.Height), new Point(r.X, r.Y + r.Height)) ||
                LineIntersectsLine(p1, p2, new Point(r.X, r.Y + r.Height), new Point(r.X, r.Y)) ||
                (r.Contains(p1) && r.Contains(p2));
        }

        /// <summary>
        /// Private helper function - Determines if a line defined by two points intersects another line defined by two points
        /// </summary>
        /// <param name="l1p1">Line #1 Point #1</param>
        /// <param name="l1p2">Line #1 Point #2</param>
        /// <param name="l2p1">Line #2 Point #1</param>
        /// <param name="l2p2">Line #2 Point #2</param>
        /// <returns>True if lines intersect</returns>
        private static bool LineIntersectsLine(Point l1p1, Point l1p2, Point l2p1, Point l2p2)
        {
            // q and d come from cross products of the two direction vectors. r and s are the
            // positions of the crossing along each segment, where 0 is the start and 1 is the end.
            float q = (l1p1.Y - l2p1.Y) * (l2p2.X - l2p1.X) - (l1p1.X - l2p1.X) * (l2p2.Y - l2p1.Y);
            float d = (l1p2.X - l1p1.X) * (l2p2.Y - l2p1.Y) - (l1p2.Y - l1p1.Y) * (l2p2.X - l2p1.X);
 
            // Parallel or collinear segments have d = 0 and count as not crossing, even when they
            // overlap.
            if (d == 0)
            {
                return false;
            }

            float r = q / d;
            
            q = (l1p1.Y - l2p1.Y) * (l1p2.X - l1p1.X) - (l1p1.X - l2p1.X) * (l1p2.Y - l1p1.Y);
            float s = q / d;
            
            // A crossing counts only when it falls on both segments, including the end points at 0
            // and 1.
            if (r < 0 || r > 1 || s < 0 || s > 1)
            {
                return false;
            }

            return true;
        }

        private void RunTestCode()
        {
            CreateBitmap();
            DrawGraph();
        }

        #endregion

    }
}
