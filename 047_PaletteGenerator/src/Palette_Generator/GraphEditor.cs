/*
 * Lets the user reshape a colour palette as three editable curves, one per RGB channel, plotted
 * against the palette's input value. ConvertPaletteToGraph splits each palette parameter into a
 * red, a green and a blue point at the same input. After every chart change,
 * CreateColorListFromGraph merges the curves back into parameters, writes them into the palette
 * and raises PaletteIsUpdated. Each finished edit stores a snapshot in an undo list that Undo and
 * Redo walk by index, and reloading from the parent form resets that list. A colour bar above the
 * chart is rebuilt from the palette after changes and resizes, and a thin marker tracks the mouse
 * over it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Palm_Graph;
using ValvobexLeptonInterface;
using System.Drawing;
using System.IO;
using System.Linq;
using Scaling = ValvobexLeptonInterface.Scaling;

namespace Palette_Generator
{
    /// <summary>
    /// Keeps the palette object it was given and writes edited parameters into it through
    /// SetParameters, so changes land in the object the caller passed in.
    /// </summary>
    public class GraphEditor : Form
    {
        private ColorLinearization m_pclPalette;
        private List<GraphObject> m_colGraphs;
        private Form1 m_clParentForm;
        /// <summary>
        /// Ends with a directory separator so icon file names can be appended directly.
        /// </summary>
        private static readonly string c_sIconsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Icons") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Images come in pairs; UpdateIcons swaps each button between its plain image and its
        /// Active or coloured partner to show which mode or option is on, and greys Undo and Redo
        /// with the BW images when they have nothing to do.
        /// </summary>
        private Image m_clNewPoint;
        private Image m_clNewPointActive;
        private Image m_clGarbageBin;
        private Image m_clGarbageBinActive;
        private Image m_clVerticalLock;
        private Image m_clVerticalLockActive;
        private Image m_clUndoIcon;
        private Image m_clUndoBWIcon;
        private Image m_clRedoIcon;
        private Image m_clRedoBWIcon;

        /// <summary>
        /// Position of the current state in m_colParaHistory; entries after it are redo states, and
        /// the next UpdateHistory drops them.
        /// </summary>
        private int m_nParaHistoryIndex;
        /// <summary>
        /// Snapshots of the three channel curves, one per finished edit, taken with
        /// graphChart.CreateGraphObjectCopy.
        /// </summary>
        private List<List<GraphObject>> m_colParaHistory = new List<List<GraphObject>>();

        private bool m_bGraphEditorLastUpdate = false;

        /// <summary>
        /// Last known visibility of each curve, cached by UpdateIcons, so restoring a snapshot
        /// keeps the current filter state rather than the one stored with it.
        /// </summary>
        private bool m_bVisibleR;
        private bool m_bVisibleG;
        private bool m_bVisibleB;
        /// <summary>
        /// Set while UpdateColorBar rebuilds the bar image; the mouse handler leaves the marker
        /// where it is during that time.
        /// </summary>
        private bool m_bInhibitDraw = false;

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public EventHandler PaletteIsUpdated = new EventHandler((object e, EventArgs o) => { });

        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbNewPoint;
        private ToolStripButton tsbDeletePoint;
        private GraphScale scaleBrightness;
        private GraphChart graphChart;
        private GraphScale scaleTemperature;
        private ToolStripLabel toolStripLabel1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton tsbFilterR;
        private ToolStripButton tsbFilterG;
        private ToolStripButton tsbFilterB;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tsbVerticalLock;
        private ToolStripButton tsbUndo;
        private ToolStripButton tsbRedo;
        private ToolStripSeparator toolStripSeparator3;
        private PictureBox pbColorBar;
        private PictureBox pb;
        private PictureBox pbColorBarMarker;

        public GraphEditor(ref ColorLinearization palette, Form1 parentForm)
        {
            InitializeComponent();
            // Double-buffered user painting works together with the composited window style from
            // CreateParams.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.m_pclPalette = palette;
            this.m_clParentForm = parentForm;

            // These paths lie beside the program files, and new Bitmap throws if a file cannot be
            // opened.
            m_clNewPoint = new Bitmap(c_sIconsPath + "New Point.png");
            m_clNewPointActive = new Bitmap(c_sIconsPath + "New Point Black.png");
            m_clGarbageBin = new Bitmap(c_sIconsPath + "Garbage Bin.png");
            m_clGarbageBinActive = new Bitmap(c_sIconsPath + "Garbage Bin Black.png");
            m_clVerticalLock = new Bitmap(c_sIconsPath + "VerticalLock_black_alpha.png");
            m_clVerticalLockActive = new Bitmap(c_sIconsPath + "VerticalLock_white_alpha.png");
            m_clUndoIcon = new Bitmap(c_sIconsPath + "Undo_alpha.png");
            m_clUndoBWIcon = new Bitmap(c_sIconsPath + "Undo_bw_alpha.png");
            m_clRedoIcon = new Bitmap(c_sIconsPath + "Redo_alpha.png");
            m_clRedoBWIcon = new Bitmap(c_sIconsPath + "Redo_bw_alpha.png");

            tsbNewPoint.Click += TsbNewPoint_Click;
            tsbDeletePoint.Click += TsbDeletePoint_Click;
            graphChart.GraphChanged += GraphChart_GraphChanged;
            graphChart.GraphEditCompleted += GraphChart_GraphEditCompleted;
            m_clParentForm.PaletteIsUpdated += M_clParentForm_PaletteIsUpdated;
            this.SizeChanged += GraphEditor_SizeChanged;
            this.KeyPreview = true;
            this.KeyDown += GraphEditor_KeyDown;
            graphChart.MouseMoved += GraphEditor_MouseMove;

            // Order matters: the curves must exist before the chart gets them, and the chart must
            // hold them before UpdateHistory takes its first snapshot. UpdateIcons, called here
            // and inside UpdateHistory, indexes m_colGraphs[0] to [2], so the curves have to be
            // built first.
            ConvertPaletteToGraph();
            WriteGraphToGraphChart();
            scaleBrightness.UpdateScale();
            scaleTemperature.UpdateScale();
            graphChart.DrawGraph();
            UpdateHistory();
            UpdateIcons();
            UpdateColorBar();
        }

        private void GraphEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview makes the form see keys before the focused control. Ctrl+Z and Ctrl+Y
            // call Undo and Redo directly, while single letters go through PerformClick so they
            // act exactly like toolbar clicks.
            if (e.Control)
            {
                if (e.KeyCode == Keys.Y) { Redo(); }
                if (e.KeyCode == Keys.Z) { Undo(); }
            }
            else
            {
                if (e.KeyCode == Keys.A) { tsbNewPoint.PerformClick(); }
                if (e.KeyCode == Keys.B) { tsbFilterB.PerformClick(); }
                if (e.KeyCode == Keys.D) { tsbDeletePoint.PerformClick(); }
                if (e.KeyCode == Keys.G) { tsbFilterG.PerformClick(); }
                if (e.KeyCode == Keys.L) { tsbVerticalLock.PerformClick(); }
                if (e.KeyCode == Keys.R) { tsbFilterR.PerformClick(); }
            }
        }

        /// <summary>
        /// Reloads everything from a palette the parent form has replaced or changed.
        /// </summary>
        private void M_clParentForm_PaletteIsUpdated(object sender, EventArgs e)
        {
            // The parent must raise this event with the palette as sender; the cast throws for any
            // other type.
            m_pclPalette = (ColorLinearization)sender;
            ConvertPaletteToGraph();
            WriteGraphToGraphChart();
            graphChart.DrawGraph();
            // Earlier snapshots describe the previous palette, so the history is emptied and
            // seeded with the freshly loaded curves as its only entry, which leaves both Undo and
            // Redo greyed.
            ClearHistory();
            UpdateHistory();
            UpdateColorBar();
        }

        /// <summary>
        /// Sets what the right mouse button does on the chart; UpdateIcons then marks the active
        /// mode with the black icon.
        /// </summary>
        private void TsbDeletePoint_Click(object sender, EventArgs e)
        {
            graphChart.EditMode = GraphChart.EditModes.DELETE;
            UpdateIcons();
        }

        private void TsbNewPoint_Click(object sender, EventArgs e)
        {
            graphChart.EditMode = GraphChart.EditModes.ADD;
            UpdateIcons();
        }

        /// <summary>
        /// Brings every toolbar button in line with current state: edit mode, curve visibility,
        /// vertical lock and history position. In EDIT mode neither mode icon is highlighted. It
        /// also refreshes the cached visibility flags that history restores reuse.
        /// </summary>
        private void UpdateIcons()
        {
            switch (graphChart.EditMode)
            {
                case GraphChart.EditModes.EDIT:
                    tsbNewPoint.Image = m_clNewPoint;
                    tsbDeletePoint.Image = m_clGarbageBin;
                    break;
                case GraphChart.EditModes.ADD:
                    tsbNewPoint.Image = m_clNewPointActive;
                    tsbDeletePoint.Image = m_clGarbageBin;
                    break;
                case GraphChart.EditModes.DELETE:
                    tsbNewPoint.Image = m_clNewPoint;
                    tsbDeletePoint.Image = m_clGarbageBinActive;
                    break;
            }

            tsbFilterR.BackColor = (m_colGraphs[0].Visible) ? System.Drawing.Color.Black : System.Drawing.Color.White;
            tsbFilterG.BackColor = (m_colGraphs[1].Visible) ? System.Drawing.Color.Black : System.Drawing.Color.White;
            tsbFilterB.BackColor = (m_colGraphs[2].Visible) ? System.Drawing.Color.Black : System.Drawing.Color.White;

            m_bVisibleR = m_colGraphs[0].Visible;
            m_bVisibleG = m_colGraphs[1].Visible;
            m_bVisibleB = m_colGraphs[2].Visible;

            tsbVerticalLock.BackColor = (graphChart.LockToVertical) ? System.Drawing.Color.Black : System.Drawing.Color.White;
            tsbVerticalLock.Image = (graphChart.LockToVertical) ? m_clVerticalLockActive : m_clVerticalLock;

            // Undo is greyed at the first entry and Redo when the index sits on the last entry;
            // for example, three snapshots at index 2 give a coloured Undo and a grey Redo.
            tsbUndo.Image = (m_nParaHistoryIndex <= 0) ? m_clUndoBWIcon : m_clUndoIcon;
            tsbRedo.Image = (m_colParaHistory.Count == m_nParaHistoryIndex + 1) ? m_clRedoBWIcon : m_clRedoIcon;
        }

        /// <summary>
        /// Each palette parameter becomes one point on each curve, at X equal to its Input and Y
        /// equal to that channel of its OutputColor, so right after conversion all three curves
        /// share the same X values. With no palette, m_colGraphs is left as it was.
        /// </summary>
        private void ConvertPaletteToGraph()
        {
            if (m_pclPalette == null) { return; }

            List<GraphObject> graphs = new List<GraphObject>();
            GraphObject redGraph = new GraphObject();
            GraphObject greenGraph = new GraphObject();
            GraphObject blueGraph = new GraphObject();
            RGBColor col = new RGBColor();
            float val = 0.0f;

            for (int i = 0; i < m_pclPalette.ParameterList.Count; i++)
            {
                col = m_pclPalette.ParameterList[i].OutputColor;
                val = m_pclPalette.ParameterList[i].Input;
                redGraph.AddPoint(val, col.R);
                greenGraph.AddPoint(val, col.G);
                blueGraph.AddPoint(val, col.B);
            }

            redGraph.SetLineColor = System.Drawing.Color.Red;
            greenGraph.SetLineColor = System.Drawing.Color.Green;
            blueGraph.SetLineColor = System.Drawing.Color.Blue;
            redGraph.SetLineWidth = 2.0f;
            greenGraph.SetLineWidth = 2.0f;
            blueGraph.SetLineWidth = 2.0f;

            graphs.Add(redGraph);
            graphs.Add(greenGraph);
            graphs.Add(blueGraph);

            m_colGraphs = graphs.ToList();
        }

        private void WriteGraphToGraphChart()
        {
            if (m_colGraphs == null) { return; }
            graphChart.Graphs = m_colGraphs;
        }

        /// <summary>
        /// Raised while the user edits. The palette and colour bar follow every change, while
        /// history records only on GraphEditCompleted.
        /// </summary>
        private void GraphChart_GraphChanged(object sender, EventArgs e)
        {
            CreateColorListFromGraph();
            UpdateColorBar();
        }

        private void GraphEditor_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_bInhibitDraw)
            {
                // The chart and colour bar share the same left edge and width in the layout, so
                // the chart's mouse X is reused as a column on the bar. Placing the marker 3 px
                // above the 32 px bar lets its 38 px height overhang the bar by 3 px at the top
                // and bottom.
                pbColorBarMarker.Location = new System.Drawing.Point(e.X + pbColorBar.Location.X, pbColorBar.Location.Y - 3);
            }
        }

        private void GraphEditor_SizeChanged(object sender, EventArgs e)
        {
            UpdateColorBar();
        }

        /// <summary>
        /// Records one undo step per completed edit.
        /// </summary>
        private void GraphChart_GraphEditCompleted(object sender, EventArgs e)
        {
            UpdateHistory();
        }

        /// <summary>
        /// Merges the three curves, which may have points at different X values, into one parameter
        /// list ordered by X. Each pass picks the curve whose pending point has the lowest X and
        /// fills the other two channels by interpolation. Example: red X {0,50,100} with green and
        /// blue X {0,100}. X 0 and X 100 are shared by all three, and X 50 takes green and blue
        /// from Scaling.Scale between their points at 0 and 100. That gives three parameters from
        /// seven points.
        /// </summary>
        private void CreateColorListFromGraph()
        {
            List<ColorLinearizationParameter> parameters = new List<ColorLinearizationParameter>();

            // i is the total number of points. Every pass consumes at least one, and points tied
            // with the leading point's X are counted off j as well, so tied points share a single
            // parameter.
            int i = m_colGraphs[0].GetPointsCount + m_colGraphs[1].GetPointsCount + m_colGraphs[2].GetPointsCount;
            int redIndex = 0;
            int greenIndex = 0;
            int blueIndex = 0;

            for (int j = 0; j < i; j++)
            {
                // All three curves have a point at this X, so the colour is read directly, all
                // indices advance, and the two extra points are counted off j.
                if (m_colGraphs[0].GetPoint(redIndex).X == m_colGraphs[1].GetPoint(greenIndex).X && m_colGraphs[0].GetPoint(redIndex).X == m_colGraphs[2].GetPoint(blueIndex).X)
                {
                    parameters.Add(new ColorLinearizationParameter(m_colGraphs[0].GetPointAsPointF(redIndex).X, new RGBColor((byte)m_colGraphs[0].GetPoint(redIndex).Y, (byte)m_colGraphs[1].GetPoint(greenIndex).Y, (byte)m_colGraphs[2].GetPoint(blueIndex).Y)));
                    redIndex++; greenIndex++; blueIndex++;
                    j = j + 2;
                    continue;
                } else if (redIndex < m_colGraphs[0].GetPointsCount && !(m_colGraphs[0].GetPoint(redIndex).X > m_colGraphs[1].GetPoint(greenIndex).X && greenIndex < m_colGraphs[1].GetPointsCount) && !(m_colGraphs[0].GetPoint(redIndex).X > m_colGraphs[2].GetPoint(blueIndex).X && blueIndex < m_colGraphs[2].GetPointsCount))
                {
                    // Red's pending point has the lowest X among curves with points left, so it
                    // sets the input. Green and blue get their values from Scaling.Scale, given
                    // red's X and the X and Y of their points just before and at their current
                    // index. At index 0 there is no earlier point, so the first point's Y is used
                    // as is.
                    byte green = 0;
                    byte blue = 0;

                    if (greenIndex == 0) { green = (byte)m_colGraphs[1].GetPoint(greenIndex).Y; }
                    else { green = (byte)Scaling.Scale(m_colGraphs[0].GetPointAsPointF(redIndex).X, m_colGraphs[1].GetPointAsPointF(greenIndex - 1).X, m_colGraphs[1].GetPointAsPointF(greenIndex).X, m_colGraphs[1].GetPointAsPointF(greenIndex - 1).Y, m_colGraphs[1].GetPointAsPointF(greenIndex).Y); }
                    if (blueIndex == 0) { blue = (byte)m_colGraphs[2].GetPoint(blueIndex).Y; }
                    else { blue = (byte)Scaling.Scale(m_colGraphs[0].GetPointAsPointF(redIndex).X, m_colGraphs[2].GetPointAsPointF(blueIndex - 1).X, m_colGraphs[2].GetPointAsPointF(blueIndex).X, m_colGraphs[2].GetPointAsPointF(blueIndex - 1).Y, m_colGraphs[2].GetPointAsPointF(blueIndex).Y); }

                    parameters.Add(new ColorLinearizationParameter(m_colGraphs[0].GetPointAsPointF(redIndex).X, new RGBColor((byte)m_colGraphs[0].GetPoint(redIndex).Y, green, blue)));
                    // If exactly one other curve also has a point at this X, that point is
                    // consumed together with red's; the case where both do was handled by the
                    // first branch.
                    if (m_colGraphs[0].GetPoint(redIndex).X == m_colGraphs[1].GetPoint(greenIndex).X) { greenIndex++; j++; }
                    else if (m_colGraphs[0].GetPoint(redIndex).X == m_colGraphs[2].GetPoint(blueIndex).X) { blueIndex++; j++; }
                    redIndex++;
                    continue;
                }
                // Same scheme with green leading: reached when red's pending point lies further
                // right than green's or red has no points left.
                if (greenIndex < m_colGraphs[1].GetPointsCount && !(m_colGraphs[1].GetPoint(greenIndex).X > m_colGraphs[0].GetPoint(redIndex).X && redIndex < m_colGraphs[0].GetPointsCount) && !(m_colGraphs[1].GetPoint(greenIndex).X > m_colGraphs[2].GetPoint(blueIndex).X && blueIndex < m_colGraphs[2].GetPointsCount))
                {
                    byte red = 0;
                    byte blue = 0;

                    if (redIndex == 0) { red = (byte)m_colGraphs[0].GetPoint(redIndex).Y; }
                    else { red = (byte)Scaling.Scale(m_colGraphs[1].GetPointAsPointF(greenIndex).X, m_colGraphs[0].GetPointAsPointF(redIndex - 1).X, m_colGraphs[0].GetPointAsPointF(redIndex).X, m_colGraphs[0].GetPointAsPointF(redIndex - 1).Y, m_colGraphs[0].GetPointAsPointF(redIndex).Y); }
                    if (blueIndex == 0) { blue = (byte)m_colGraphs[2].GetPoint(blueIndex).Y; }
                    else { blue = (byte)Scaling.Scale(m_colGraphs[1].GetPointAsPointF(greenIndex).X, m_colGraphs[2].GetPointAsPointF(blueIndex - 1).X, m_colGraphs[2].GetPointAsPointF(blueIndex).X, m_colGraphs[2].GetPointAsPointF(blueIndex - 1).Y, m_colGraphs[2].GetPointAsPointF(blueIndex).Y); }

                    parameters.Add(new ColorLinearizationParameter(m_colGraphs[1].GetPointAsPointF(greenIndex).X, new RGBColor(red, (byte)m_colGraphs[1].GetPoint(greenIndex).Y, blue)));
                    if (m_colGraphs[1].GetPoint(greenIndex).X == m_colGraphs[0].GetPoint(redIndex).X) { redIndex++; j++; }
                    else if (m_colGraphs[1].GetPoint(greenIndex).X == m_colGraphs[2].GetPoint(blueIndex).X) { blueIndex++; j++; }
                    greenIndex++;
                    continue;
                }
                // Same scheme with blue leading, reached when neither red nor green has the lowest
                // pending X.
                if (blueIndex < m_colGraphs[2].GetPointsCount && !(m_colGraphs[2].GetPoint(blueIndex).X > m_colGraphs[0].GetPoint(redIndex).X && redIndex < m_colGraphs[0].GetPointsCount) && !(m_colGraphs[2].GetPoint(blueIndex).X > m_colGraphs[1].GetPoint(greenIndex).X && greenIndex < m_colGraphs[1].GetPointsCount))
                {
                    byte red = 0;
                    byte green = 0;

                    if (redIndex == 0) { red = (byte)m_colGraphs[0].GetPoint(redIndex).Y; }
                    else { red = (byte)Scaling.Scale(m_colGraphs[2].GetPointAsPointF(blueIndex).X, m_colGraphs[0].GetPointAsPointF(redIndex - 1).X, m_colGraphs[0].GetPointAsPointF(redIndex).X, m_colGraphs[0].GetPointAsPointF(redIndex - 1).Y, m_colGraphs[0].GetPointAsPointF(redIndex).Y); }
                    if (greenIndex == 0) { green = (byte)m_colGraphs[1].GetPoint(greenIndex).Y; }
                    else { green = (byte)Scaling.Scale(m_colGraphs[2].GetPointAsPointF(blueIndex).X, m_colGraphs[1].GetPointAsPointF(greenIndex - 1).X, m_colGraphs[1].GetPointAsPointF(greenIndex).X, m_colGraphs[1].GetPointAsPointF(greenIndex - 1).Y, m_colGraphs[1].GetPointAsPointF(greenIndex).Y); }

                    parameters.Add(new ColorLinearizationParameter(m_colGraphs[2].GetPointAsPointF(blueIndex).X, new RGBColor(red, green, (byte)m_colGraphs[2].GetPoint(blueIndex).Y)));
                    if (m_colGraphs[2].GetPoint(blueIndex).X == m_colGraphs[0].GetPoint(redIndex).X) { redIndex++; j++; }
                    else if (m_colGraphs[2].GetPoint(blueIndex).X == m_colGraphs[1].GetPoint(greenIndex).X) { greenIndex++; j++; }
                    blueIndex++;
                    continue;
                }
            }
            // Replaces the palette's parameters with the merged list, so handlers of
            // PaletteIsUpdated already see the new values.
            m_pclPalette.SetParameters(parameters);
            PaletteIsUpdated(this, EventArgs.Empty);
        }

        private void UpdateColorBar()
        {
            // Check if the panel is already visible
            if (pbColorBar.Width <= 0 || pbColorBar.Height <= 0) { return; }

            m_bInhibitDraw = true;

            // Saving an empty bitmap produces a BMP header for this size. The code then overwrites
            // only the pixel block, which it takes to be the last width*height*4 bytes, at four
            // bytes per pixel.
            Bitmap bitmap = new Bitmap(pbColorBar.Width, pbColorBar.Height);
            int height = bitmap.Height;
            int width = bitmap.Width;
            int compensation = height * width * 4;
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Seek(-compensation, SeekOrigin.End);

                RGBColor[] colors = new RGBColor[width];
                for (int c = 0; c < width; c++)
                {
                    // Column c samples input 100*c/width, from 0 up to just under 100, matching
                    // the horizontal scale; with width 1074, column 537 samples input 50.
                    float y = ((float)100 / width) * c;
                    colors[c] = m_pclPalette.LinearizedColor(y);
                }

                // Every row is the same, so BMP row order does not matter. Bytes go in BMP's blue,
                // green, red, alpha order, with alpha fully opaque.
                for (int h = 0; h < height; h++)
                {
                    for (int w = 0; w < width; w++)
                    {
                        memory.WriteByte(colors[w].B);
                        memory.WriteByte(colors[w].G);
                        memory.WriteByte(colors[w].R);
                        memory.WriteByte((byte)255);
                    }
                }

                // Rewind so the decoder reads the patched file from its header.
                memory.Seek(0L, SeekOrigin.Begin);
                pbColorBar.Image = Image.FromStream(memory);
            }
            m_bInhibitDraw = false;
        }

        private void toolStripLabel1_Click(object sender, EventArgs e)
        {

        }

        private void tsbUpdateImage_Click(object sender, EventArgs e)
        {
            CreateColorListFromGraph();
        }

        /// <summary>
        /// Flips the red curve's visibility. UpdateIcons then refreshes the button shading and the
        /// cached flag, and the chart is redrawn.
        /// </summary>
        private void tsbFilterR_Click(object sender, EventArgs e)
        {
            if (m_colGraphs[0].Visible) { m_colGraphs[0].Visible = false; }
            else { m_colGraphs[0].Visible = true; }

            UpdateIcons();

            graphChart.DrawGraph();
        }

        /// <summary>
        /// Green counterpart of tsbFilterR_Click, working on m_colGraphs[1].
        /// </summary>
        private void tsbFilterG_Click(object sender, EventArgs e)
        {
            if (m_colGraphs[1].Visible) { m_colGraphs[1].Visible = false; }
            else { m_colGraphs[1].Visible = true; }

            UpdateIcons();

            graphChart.DrawGraph();
        }

        /// <summary>
        /// Blue counterpart of tsbFilterR_Click, working on m_colGraphs[2].
        /// </summary>
        private void tsbFilterB_Click(object sender, EventArgs e)
        {
            if (m_colGraphs[2].Visible) { m_colGraphs[2].Visible = false; }
            else { m_colGraphs[2].Visible = true; }

            UpdateIcons();

            graphChart.DrawGraph();
        }

        /// <summary>
        /// Toggles the chart's LockToVertical option and shades the button to match.
        /// </summary>
        private void tsbVerticalLock_Click(object sender, EventArgs e)
        {
            graphChart.LockToVertical = (graphChart.LockToVertical) ? false : true;

            UpdateIcons();
        }

        private void tsbUndo_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void tsbRedo_Click(object sender, EventArgs e)
        {
            Redo();
        }

        /// <summary>
        /// Steps back one snapshot, stopping at the first; at index 0 it still reapplies that first
        /// snapshot and regenerates the palette.
        /// </summary>
        private void Undo()
        {
            m_nParaHistoryIndex--;
            if (m_nParaHistoryIndex < 0) { m_nParaHistoryIndex = 0; }

            SetPaletteToHistoricalPara();
        }

        /// <summary>
        /// Clamped to the last snapshot; for example, with three snapshots at index 2 the index
        /// stays 2 and that snapshot is reapplied.
        /// </summary>
        private void Redo()
        {
            m_nParaHistoryIndex++;
            if (m_nParaHistoryIndex >= m_colParaHistory.Count) { m_nParaHistoryIndex = m_colParaHistory.Count - 1; }

            SetPaletteToHistoricalPara();
        }

        /// <summary>
        /// Loads the snapshot at the current index through CreateGraphObjectCopy rather than
        /// handing over the stored list itself. It reapplies the cached visibility flags, then
        /// rebuilds the chart, palette and colour bar. No new history entry is recorded here.
        /// </summary>
        private void SetPaletteToHistoricalPara()
        {
            m_colGraphs = graphChart.CreateGraphObjectCopy(m_colParaHistory[m_nParaHistoryIndex]);
            m_colGraphs[0].Visible = m_bVisibleR;
            m_colGraphs[1].Visible = m_bVisibleG;
            m_colGraphs[2].Visible = m_bVisibleB;
            WriteGraphToGraphChart();
            graphChart.DrawGraph();
            CreateColorListFromGraph();
            UpdateColorBar();
            UpdateIcons();
        }

        /// <summary>
        /// Leaves the list empty with index 0; the caller here adds a fresh entry with
        /// UpdateHistory straight after.
        /// </summary>
        private void ClearHistory()
        {
            m_nParaHistoryIndex = 0;
            m_colParaHistory.Clear();
            UpdateIcons();
        }

        /// <summary>
        /// Drops redo states past the index before appending. For example, five snapshots at index
        /// 2 lose entries 3 and 4, the new snapshot becomes entry 3, and the index moves to it.
        /// </summary>
        private void UpdateHistory()
        {
            if (m_nParaHistoryIndex < m_colParaHistory.Count - 1)
            {
                m_colParaHistory.RemoveRange(m_nParaHistoryIndex + 1, m_colParaHistory.Count - (m_nParaHistoryIndex + 1));
            }
            m_colParaHistory.Add(graphChart.CreateGraphObjectCopy());
            m_nParaHistoryIndex = m_colParaHistory.Count - 1;

            UpdateIcons();
        }

        private void GraphEditor_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Asks Windows to paint the form and all its child controls bottom to top through one
        /// off-screen buffer.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Unhooks from the parent's PaletteIsUpdated so the parent's event no longer references
        /// this form or calls into it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_clParentForm != null)
            {
                m_clParentForm.PaletteIsUpdated -= M_clParentForm_PaletteIsUpdated;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The horizontal scale runs 0 to 100, the range UpdateColorBar samples,
        /// and the vertical scale runs 0 to 255, the byte range of a channel. The chart and colour
        /// bar share left edge 78 and width 1074, which the marker placement relies on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphEditor));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbUndo = new System.Windows.Forms.ToolStripButton();
            this.tsbRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tsbNewPoint = new System.Windows.Forms.ToolStripButton();
            this.tsbDeletePoint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.tsbFilterR = new System.Windows.Forms.ToolStripButton();
            this.tsbFilterG = new System.Windows.Forms.ToolStripButton();
            this.tsbFilterB = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbVerticalLock = new System.Windows.Forms.ToolStripButton();
            this.scaleTemperature = new Palm_Graph.GraphScale();
            this.graphChart = new Palm_Graph.GraphChart();
            this.scaleBrightness = new Palm_Graph.GraphScale();
            this.pbColorBar = new System.Windows.Forms.PictureBox();
            this.pb = new System.Windows.Forms.PictureBox();
            this.pbColorBarMarker = new System.Windows.Forms.PictureBox();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbColorBarMarker)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbUndo,
            this.tsbRedo,
            this.toolStripSeparator3,
            this.toolStripLabel1,
            this.tsbNewPoint,
            this.tsbDeletePoint,
            this.toolStripSeparator1,
            this.toolStripLabel2,
            this.tsbFilterR,
            this.tsbFilterG,
            this.tsbFilterB,
            this.toolStripSeparator2,
            this.tsbVerticalLock});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1168, 31);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbUndo
            // 
            this.tsbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbUndo.Image = ((System.Drawing.Image)(resources.GetObject("tsbUndo.Image")));
            this.tsbUndo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbUndo.Name = "tsbUndo";
            this.tsbUndo.Size = new System.Drawing.Size(28, 28);
            this.tsbUndo.Text = "Undo";
            this.tsbUndo.ToolTipText = "Undo (Ctrl+Z)";
            this.tsbUndo.Click += new System.EventHandler(this.tsbUndo_Click);
            // 
            // tsbRedo
            // 
            this.tsbRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRedo.Image = ((System.Drawing.Image)(resources.GetObject("tsbRedo.Image")));
            this.tsbRedo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRedo.Name = "tsbRedo";
            this.tsbRedo.Size = new System.Drawing.Size(28, 28);
            this.tsbRedo.Text = "Redo";
            this.tsbRedo.ToolTipText = "Redo (Ctrl+Y)";
            this.tsbRedo.Click += new System.EventHandler(this.tsbRedo_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(129, 28);
            this.toolStripLabel1.Text = "Graph Edit Mode: ";
            this.toolStripLabel1.Click += new System.EventHandler(this.toolStripLabel1_Click);
            // 
            // tsbNewPoint
            // 
            this.tsbNewPoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNewPoint.Image = global::Palette_Generator.Properties.Resources.New_Point;
            this.tsbNewPoint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbNewPoint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNewPoint.Name = "tsbNewPoint";
            this.tsbNewPoint.Size = new System.Drawing.Size(28, 28);
            this.tsbNewPoint.Text = "Add point with right mouse button";
            this.tsbNewPoint.ToolTipText = "Add point with right mouse button (A)";
            // 
            // tsbDeletePoint
            // 
            this.tsbDeletePoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDeletePoint.Image = ((System.Drawing.Image)(resources.GetObject("tsbDeletePoint.Image")));
            this.tsbDeletePoint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbDeletePoint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeletePoint.Name = "tsbDeletePoint";
            this.tsbDeletePoint.Size = new System.Drawing.Size(28, 28);
            this.tsbDeletePoint.Text = "Remove point with right mouse button";
            this.tsbDeletePoint.ToolTipText = "Remove point with right mouse button (D)";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(89, 28);
            this.toolStripLabel2.Text = "Graph Filter:";
            // 
            // tsbFilterR
            // 
            this.tsbFilterR.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFilterR.Image = ((System.Drawing.Image)(resources.GetObject("tsbFilterR.Image")));
            this.tsbFilterR.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbFilterR.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFilterR.Margin = new System.Windows.Forms.Padding(0, 1, 1, 2);
            this.tsbFilterR.Name = "tsbFilterR";
            this.tsbFilterR.Size = new System.Drawing.Size(28, 28);
            this.tsbFilterR.Text = "Hide/Show red channel";
            this.tsbFilterR.ToolTipText = "Hide/Show red channel (R)";
            this.tsbFilterR.Click += new System.EventHandler(this.tsbFilterR_Click);
            // 
            // tsbFilterG
            // 
            this.tsbFilterG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFilterG.Image = ((System.Drawing.Image)(resources.GetObject("tsbFilterG.Image")));
            this.tsbFilterG.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbFilterG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFilterG.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.tsbFilterG.Name = "tsbFilterG";
            this.tsbFilterG.Size = new System.Drawing.Size(28, 28);
            this.tsbFilterG.Text = "Hide/Show green channel";
            this.tsbFilterG.ToolTipText = "Hide/Show green channel (G)";
            this.tsbFilterG.Click += new System.EventHandler(this.tsbFilterG_Click);
            // 
            // tsbFilterB
            // 
            this.tsbFilterB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFilterB.Image = ((System.Drawing.Image)(resources.GetObject("tsbFilterB.Image")));
            this.tsbFilterB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbFilterB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFilterB.Margin = new System.Windows.Forms.Padding(1, 1, 0, 2);
            this.tsbFilterB.Name = "tsbFilterB";
            this.tsbFilterB.Size = new System.Drawing.Size(28, 28);
            this.tsbFilterB.Text = "Hide/Show blue channel";
            this.tsbFilterB.ToolTipText = "Hide/Show blue channel (B)";
            this.tsbFilterB.Click += new System.EventHandler(this.tsbFilterB_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // tsbVerticalLock
            // 
            this.tsbVerticalLock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbVerticalLock.Image = ((System.Drawing.Image)(resources.GetObject("tsbVerticalLock.Image")));
            this.tsbVerticalLock.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbVerticalLock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbVerticalLock.Name = "tsbVerticalLock";
            this.tsbVerticalLock.Size = new System.Drawing.Size(28, 28);
            this.tsbVerticalLock.Text = "Lock vertical movement";
            this.tsbVerticalLock.ToolTipText = "Lock vertical movement (L)";
            this.tsbVerticalLock.Click += new System.EventHandler(this.tsbVerticalLock_Click);
            // 
            // scaleTemperature
            // 
            this.scaleTemperature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scaleTemperature.BackColor = System.Drawing.Color.Transparent;
            this.scaleTemperature.Direction = Palm_Graph.GraphScale.Directions.Horizontal;
            this.scaleTemperature.Location = new System.Drawing.Point(58, 675);
            this.scaleTemperature.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.scaleTemperature.Name = "scaleTemperature";
            this.scaleTemperature.ScaleName = null;
            this.scaleTemperature.ScaleValueLower = 0D;
            this.scaleTemperature.ScaleValueUpper = 100D;
            this.scaleTemperature.Size = new System.Drawing.Size(1115, 79);
            this.scaleTemperature.SmallMarks = 10;
            this.scaleTemperature.TabIndex = 3;
            this.scaleTemperature.Unit = null;
            this.scaleTemperature.ValueBetweenEachMark = 10;
            // 
            // graphChart
            // 
            this.graphChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.graphChart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.graphChart.EditMode = Palm_Graph.GraphChart.EditModes.ADD;
            this.graphChart.Location = new System.Drawing.Point(78, 79);
            this.graphChart.LockToVertical = false;
            this.graphChart.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.graphChart.Name = "graphChart";
            this.graphChart.Size = new System.Drawing.Size(1074, 600);
            this.graphChart.TabIndex = 2;
            // 
            // scaleBrightness
            // 
            this.scaleBrightness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.scaleBrightness.BackColor = System.Drawing.Color.Transparent;
            this.scaleBrightness.Direction = Palm_Graph.GraphScale.Directions.Vertical;
            this.scaleBrightness.Location = new System.Drawing.Point(-20, 59);
            this.scaleBrightness.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.scaleBrightness.Name = "scaleBrightness";
            this.scaleBrightness.ScaleName = null;
            this.scaleBrightness.ScaleValueLower = 0D;
            this.scaleBrightness.ScaleValueUpper = 255D;
            this.scaleBrightness.Size = new System.Drawing.Size(100, 636);
            this.scaleBrightness.SmallMarks = 10;
            this.scaleBrightness.TabIndex = 1;
            this.scaleBrightness.Unit = null;
            this.scaleBrightness.ValueBetweenEachMark = 30;
            // 
            // pbColorBar
            // 
            this.pbColorBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbColorBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbColorBar.Location = new System.Drawing.Point(78, 43);
            this.pbColorBar.Name = "pbColorBar";
            this.pbColorBar.Size = new System.Drawing.Size(1074, 32);
            this.pbColorBar.TabIndex = 4;
            this.pbColorBar.TabStop = false;
            // 
            // pb
            // 
            this.pb.Location = new System.Drawing.Point(78, 41);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(1074, 32);
            this.pb.TabIndex = 4;
            this.pb.TabStop = false;
            // 
            // pbColorBarMarker
            // 
            this.pbColorBarMarker.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.pbColorBarMarker.Location = new System.Drawing.Point(610, 40);
            this.pbColorBarMarker.Name = "pbColorBarMarker";
            this.pbColorBarMarker.Size = new System.Drawing.Size(3, 38);
            this.pbColorBarMarker.TabIndex = 5;
            this.pbColorBarMarker.TabStop = false;
            this.pbColorBarMarker.WaitOnLoad = true;
            // 
            // GraphEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1168, 744);
            this.Controls.Add(this.pbColorBarMarker);
            this.Controls.Add(this.pbColorBar);
            this.Controls.Add(this.graphChart);
            this.Controls.Add(this.scaleBrightness);
            this.Controls.Add(this.scaleTemperature);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "GraphEditor";
            this.Text = "GraphEditor";
            this.Load += new System.EventHandler(this.GraphEditor_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbColorBarMarker)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
