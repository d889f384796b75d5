/*
 * Draws a numeric axis scale, vertical or horizontal, into a bitmap shown by the docked
 * PictureBox. The bitmap and its Graphics object are shared state: CreateBitmap replaces both, and
 * the render methods draw through graphicsDevice, so a new bitmap must exist before each render.
 * Setting either range bound raises OnScaleValueChange, which re-renders; changing Direction or
 * the control size rebuilds the bitmap and then re-renders. SmallMarks, ValueBetweenEachMark,
 * ScaleName and Unit are plain auto-properties that trigger nothing, so callers use UpdateScale
 * after changing the marks.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Palm_Graph
{
    public partial class GraphScale : UserControl
    {
        #region Static Properties
        /// <summary>
        /// Length of major lines
        /// </summary>
        private const int c_nMajorLineWidth = 20;
        /// <summary>
        /// Length of minor lines
        /// </summary>
        private const int c_nMinorLineWidth = 10;
        /// <summary>
        /// Distance between scale points to upper and lower value
        /// </summary>
        private const int c_nDistUpperLower = 20;

        #endregion

        #region Private variables
        /// <summary>
        /// Graphics object of scale
        /// </summary>
        private Graphics graphicsDevice;
        /// <summary>
        /// Highest and lowest values displayed on scale
        /// </summary>
        private double m_dScaleValueUpper = 0, m_dScaleValueLower = 0;

        #endregion

        #region Public variables
        /// <summary>
        /// Highest value displayed in graph
        /// </summary>
        [Category("Range"),
        Description("Highest value displayed in graph")]
        public double ScaleValueUpper
        {
            set
            {
                // Each assignment redraws the scale at once, so setting the lower bound first in a
                // sequence renders an intermediate range.
                m_dScaleValueUpper = value;
                OnScaleValueChange(this, new EventArgs());
            }
            get
            {
                return m_dScaleValueUpper;
            }
        }
        /// <summary>
        /// Lowest value displayed in graph
        /// </summary>
        [Category("Range"),
        Description("Lowest value displayed in graph")]
        public double ScaleValueLower
        {
            set
            {
                m_dScaleValueLower = value;
                OnScaleValueChange(this, new EventArgs());
            }
            get
            {
                return m_dScaleValueLower;
            }
        }
        /// <summary>
        /// Number of small marks between each large marks
        /// </summary>
        [Category("Marks"),
        Description("Number of small marks between each large marks")]
        public int SmallMarks { get; set; }
        /// <summary>
        /// Value between each large marks
        /// </summary>
        [Category("Marks"),
        Description("Value between each large marks")]
        public int ValueBetweenEachMark { get; set; }
        /// <summary>
        /// Scale axis name
        /// </summary>
        [Category("General"),
        Description("Scale axis name")]
        public string ScaleName { get; set; }
        /// <summary>
        /// Value unit
        /// </summary>
        [Category("General"),
        Description("Value unit")]
        public string Unit { get; set; }
        /// <summary>
        /// Direction of scale
        /// </summary>
        public enum Directions { Horizontal, Vertical };
        /// <summary>
        /// Direction of scale
        /// </summary>
        [Category("General"),
        Description("Set direction horizontal or vertical")]
        public Directions Direction
        {
            set
            {
                // The bitmap is rebuilt before rendering so the new orientation starts on a fresh
                // surface.
                m_enDirection = value;
                CreateBitmap();
                RenderScale();
            }
            get
            {
                return m_enDirection;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The empty delegate means the event can be raised with no null check even before any
        /// handler is attached.
        /// </summary>
        event EventHandler OnScaleValueChange = delegate { };
        #endregion

        #region Private Variables
        Directions m_enDirection = Directions.Vertical;
        bool m_bInhibitDraw = true;
        #endregion

        #region Constructor
        public GraphScale()
        {
            InitializeComponent();
            OnScaleValueChange += new EventHandler(GraphScale_OnScaleValueChange);
            // The handlers are attached only after InitializeComponent, so the designer's own size
            // setup does not go through them.
            SizeChanged += new EventHandler(GraphScale_SizeChanged);

            // InitializeComponent has already given the control a non-zero size, so a bitmap
            // exists before the first render.
            CreateBitmap();
            RenderScale();
        }
        #endregion

        #region Events
        /// <summary>
        /// Enable bitmap and rendering of scale
        /// </summary>
        private void GraphScale_SizeChanged(object sender, EventArgs e)
        {
            CreateBitmap();
            RenderScale();
        }

        private void GraphScale_OnScaleValueChange(object sender, EventArgs e)
        {
            RenderScale();
        }
        #endregion

        /// <summary>
        /// Update scale picture
        /// </summary>
        public void UpdateScale()
        {
            // Needed after changing SmallMarks or ValueBetweenEachMark, whose setters do not
            // redraw.
            RenderScale();
        }

        #region Bitmap Creation and Rendering
        private void CreateBitmap()
        {
            // Bitmap throws on a zero dimension, so a collapsed control keeps its previous bitmap
            // and Graphics instead.
            if (Width != 0 && Height != 0)
            {
                Image oldImage = pbScale.Image;
                Graphics oldGraphics = graphicsDevice;
                // The new image is attached before the old one is disposed, so the PictureBox
                // never holds a disposed image.
                pbScale.Image = new Bitmap(Width, Height);
                graphicsDevice = Graphics.FromImage(pbScale.Image);
                if (oldGraphics != null)
                    oldGraphics.Dispose();
                if (oldImage != null)
                    oldImage.Dispose();
            }
        }

        private void RenderScale()
        {
            if (m_enDirection == Directions.Horizontal)
                RenderHorizontalScale();
            else if (m_enDirection == Directions.Vertical)
                RenderVerticalScale();

            // Drawing into the bitmap does not invalidate the PictureBox, so Refresh is what makes
            // the new drawing appear.
            pbScale.Refresh();
        }

        private void RenderVerticalScale()
        {
            // When both bounds are zero nothing is drawn, not even a Clear, so any earlier drawing
            // stays on screen.
            if (m_dScaleValueLower == 0 && m_dScaleValueUpper == 0)
                return;

            Point[] pointsUpper = new Point[2];
            Point[] pointsLower = new Point[2];

            // The top tick starts 10 px in from the right edge at Y = 20, and the bottom tick at
            // Height - 20; both extend 20 px to the left.
            pointsUpper[0] = new Point(this.Width - c_nMinorLineWidth, c_nDistUpperLower);
            pointsUpper[1] = new Point(pointsUpper[0].X - c_nDistUpperLower, pointsUpper[0].Y);

            pointsLower[0] = new Point(pointsUpper[0].X, this.Height - c_nDistUpperLower);
            pointsLower[1] = new Point(pointsLower[0].X - c_nDistUpperLower, pointsLower[0].Y);

            graphicsDevice.Clear(Color.White);

            graphicsDevice.DrawLine(Pens.Black, pointsUpper[0], pointsUpper[1]);
            graphicsDevice.DrawLine(Pens.Black, pointsLower[0], pointsLower[1]);

            SizeF sizeUpper = graphicsDevice.MeasureString(m_dScaleValueUpper.ToString(), Font);
            SizeF sizeLower = graphicsDevice.MeasureString(m_dScaleValueLower.ToString(), Font);
            // Bound labels are right-aligned 2 px left of the tick end and vertically centred on
            // it.
            graphicsDevice.DrawString(m_dScaleValueUpper.ToString(), Font, Brushes.Black,
                new PointF(pointsUpper[1].X - sizeUpper.Width - 2, pointsUpper[1].Y - sizeUpper.Height / 2));
            graphicsDevice.DrawString(m_dScaleValueLower.ToString(), Font, Brushes.Black,
                new PointF(pointsLower[1].X - sizeLower.Width - 2, pointsLower[1].Y - sizeLower.Height / 2));

            // Number of ValueBetweenEachMark steps in the range; a zero step with a non-zero range
            // gives infinity, and only the end ticks are drawn.
            double dNumMediumMarks = (m_dScaleValueUpper - m_dScaleValueLower) / ((double)ValueBetweenEachMark);
            if (double.IsInfinity(dNumMediumMarks))
                return;
            double dFractionMarks = dNumMediumMarks - Math.Truncate(dNumMediumMarks);
            int nNumTimesSmallMarks = (int)Math.Truncate(dNumMediumMarks) + 1;
            // Example with the vertical test scale: range 0 to 255, step 50 and SmallMarks 5 give
            // 5.1 steps, so nNumMarks = (int)25.5 + 1 = 26. If Upper is below Lower this is at
            // most 1 and the loop draws nothing.
            int nNumMarks = (int)(((double)SmallMarks * dNumMediumMarks)) + 1;

            int i = 1;

            // Indices 0 and nNumMarks - 1 are the end ticks already drawn, so only interior ticks
            // are placed here, spread evenly over nNumMarks - 1 intervals.
            for (int nIndex = 1; nIndex < nNumMarks - 1; ++nIndex)
            {
                bool bNumber = false;
                // Index 0 maps to the bottom tick and nNumMarks - 1 to the top tick, so values
                // grow upward. With 26 marks and Height 526, index 5 maps to 506 - 5 * 486 / 25 =
                // 408.8, truncated to 408.
                int nPos = (int)Scaling.Scale((double)nIndex, 0, nNumMarks - 1, pointsLower[0].Y, pointsUpper[0].Y);
                int nLength;
                // The counter starts at 1 and resets to 0 before the i++ below, so every
                // SmallMarks-th interior tick is long and labelled. With SmallMarks 0 or less,
                // every tick is long.
                if (i >= SmallMarks)
                {
                    nLength = c_nDistUpperLower;
                    bNumber = true;
                    i = 0;
                }
                else
                    nLength = c_nMinorLineWidth;

                Point markStart = new Point(pointsUpper[0].X, nPos);
                Point markEnd = new Point(markStart.X - nLength, markStart.Y);

                graphicsDevice.DrawLine(Pens.Black, markStart, markEnd);

                if (bNumber == true)
                {
                    // The label comes from interpolating the index over the whole range, not from
                    // multiples of the step: index 5 of 26 marks over 0 to 255 reads 51, not 50.
                    string sNum = Scaling.Scale(nIndex, 0, nNumMarks - 1, m_dScaleValueLower, m_dScaleValueUpper).ToString();
                    SizeF sizeString = graphicsDevice.MeasureString(sNum, Font);
                    graphicsDevice.DrawString(sNum, Font, Brushes.Black,
                        new PointF(markEnd.X - sizeString.Width - 2, markEnd.Y - sizeString.Height / 2));
                }
                i++;
            }
        }

        private void RenderHorizontalScale()
        {
            if (m_dScaleValueLower == 0 && m_dScaleValueUpper == 0)
                return;

            Point[] pointsLeft = new Point[2];
            Point[] pointsRight = new Point[2];

            // Ticks hang downward from Y = 10; the left end tick sits 20 px in from the left edge
            // and the right one 20 px in from the right edge.
            pointsLeft[0] = new Point(c_nDistUpperLower, c_nMinorLineWidth);
            pointsLeft[1] = new Point(pointsLeft[0].X, pointsLeft[0].Y + c_nDistUpperLower);
            
            pointsRight[0] = new Point(this.Width - c_nDistUpperLower, pointsLeft[0].Y);
            pointsRight[1] = new Point(pointsRight[0].X, pointsRight[0].Y + c_nDistUpperLower);

            graphicsDevice.Clear(Color.White);

            graphicsDevice.DrawLine(Pens.Black, pointsLeft[0], pointsLeft[1]);
            graphicsDevice.DrawLine(Pens.Black, pointsRight[0], pointsRight[1]);

            SizeF sizeLower = graphicsDevice.MeasureString(m_dScaleValueLower.ToString(), Font);
            SizeF sizeUpper = graphicsDevice.MeasureString(m_dScaleValueUpper.ToString(), Font);
            // Bound labels are centred horizontally under their ticks, 2 px below the tick end.
            graphicsDevice.DrawString(m_dScaleValueLower.ToString(), Font, Brushes.Black,
                new PointF(pointsLeft[1].X - sizeLower.Width / 2, pointsLeft[1].Y + 2));
            graphicsDevice.DrawString(m_dScaleValueUpper.ToString(), Font, Brushes.Black,
                new PointF(pointsRight[1].X - sizeUpper.Width / 2, pointsRight[1].Y + 2));

            double dNumMediumMarks = (m_dScaleValueUpper - m_dScaleValueLower) / ((double)ValueBetweenEachMark);
            if (double.IsInfinity(dNumMediumMarks))
                return;
            double dFractionMarks = dNumMediumMarks - Math.Truncate(dNumMediumMarks);
            int nNumTimesSmallMarks = (int)Math.Truncate(dNumMediumMarks) + 1;
            int nNumMarks = (int)(((double)SmallMarks * dNumMediumMarks)) + 1;

            int i = 1;

            for (int nIndex = 1; nIndex < nNumMarks - 1; ++nIndex)
            {
                bool bNumber = false;
                // Index 0 maps to the left end tick and nNumMarks - 1 to the right one, so values
                // grow to the right. The mark count and spacing follow the vertical case exactly.
                int nPos = (int)Scaling.Scale((double)nIndex, 0, nNumMarks - 1, pointsLeft[0].X, pointsRight[0].X);
                int nLength;
                if (i >= SmallMarks)
                {
                    nLength = c_nDistUpperLower;
                    bNumber = true;
                    i = 0;
                }
                else
                    nLength = c_nMinorLineWidth;

                Point markStart = new Point(nPos, pointsRight[0].Y);
                Point markEnd = new Point(markStart.X, markStart.Y + nLength);

                graphicsDevice.DrawLine(Pens.Black, markStart, markEnd);

                if (bNumber == true)
                {
                    string sNum = Scaling.Scale(nIndex, 0, nNumMarks - 1, m_dScaleValueLower, m_dScaleValueUpper).ToString();
                    SizeF sizeString = graphicsDevice.MeasureString(sNum, Font);
                    graphicsDevice.DrawString(sNum, Font, Brushes.Black,
                        new PointF(markEnd.X - sizeString.Width / 2, markEnd.Y + 2));
                }
                i++;
            }
        }
        #endregion

        #region Picture Rendering

        private void DrawScale()
        {
        }

        #endregion
    }
}
