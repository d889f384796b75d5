using System;
using System.Linq;
using System.Drawing;

namespace Palm_Graph
{
    /// <summary>
    /// A value type: Select, Unselect and SetValues act on the copy they are called on, so calling
    /// them on a point read from a list or through foreach leaves the stored point unchanged.
    /// </summary>
    public struct GraphPoint
    {
        #region Static Properties
        /// <summary>
        /// Box edge lengths in the point's own units; each box is centred on (X, Y). X = 10 gives a
        /// normal box from 6.5 to 13.5.
        /// </summary>
        private const float m_cfBoxSize = 7f;
        private const float m_cfSelectedBoxSize = 15f;
        #endregion

        #region Private Variables
        RectangleF m_clPointRectF, m_clPointSelectedRectF;
        double m_fX, m_fY;
        int m_nIndex;
        bool m_bSelected;
        #endregion

        #region Public Variables
        public double X
        {
            get
            {
                return m_fX;
            }
            set
            {
                // Setting X or Y does not move the rectangles; use SetValues to keep them in step.
                m_fX = value;
            }
        }
        public double Y
        {
            get
            {
                return m_fY;
            }
            set
            {
                m_fY = value;
            }
        }
        /// <summary>
        /// Returns RectangleF of rectangle which represents the point
        /// </summary>
        public RectangleF GetPointRectF
        {
            get
            {
                return m_clPointRectF;
            }
        }
        /// <summary>
        /// Returns booleon if this point is currently selected or not
        /// </summary>
        public bool Selected
        {
            get
            {
                return m_bSelected;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Create a GraphPoint struct
        /// </summary>
        /// <param name="valueX">X value</param>
        /// <param name="valueY">Y value</param>
        public GraphPoint(double valueX, double valueY)
        {
            m_fX = valueX;
            m_fY = valueY;
            m_bSelected = false;
            // The float casts mean large or very precise coordinates lose digits in the rectangles
            // but not in X and Y.
            m_clPointRectF = new RectangleF((float)valueX - (m_cfBoxSize / 2), (float)valueY - (m_cfBoxSize / 2), m_cfBoxSize, m_cfBoxSize);
            m_clPointSelectedRectF = new RectangleF((float)valueX - (m_cfSelectedBoxSize / 2), (float)valueY - (m_cfSelectedBoxSize / 2), m_cfSelectedBoxSize, m_cfSelectedBoxSize);
            m_nIndex = 0;
        }
        /// <summary>
        /// Create a GraphPoint struct with an index
        /// </summary>
        /// <param name="valueX">X value</param>
        /// <param name="valueY">Y value</param>
        /// <param name="index">Index</param>
        public GraphPoint(double valueX, double valueY, int index)
        {
            m_fX = valueX;
            m_fY = valueY;
            m_bSelected = false;
            m_clPointRectF = new RectangleF((float)valueX - (m_cfBoxSize / 2), (float)valueY - (m_cfBoxSize / 2), m_cfBoxSize, m_cfBoxSize);
            m_clPointSelectedRectF = new RectangleF((float)valueX - (m_cfSelectedBoxSize / 2), (float)valueY - (m_cfSelectedBoxSize / 2), m_cfSelectedBoxSize, m_cfSelectedBoxSize);
            m_nIndex = index;
        }
        #endregion

        #region Setting values
        /// <summary>
        /// Sets values of point
        /// </summary>
        /// <param name="valueX">X value</param>
        /// <param name="valueY">Y value</param>
        public void SetValues(double valueX, double valueY)
        {
            m_fX = valueX;
            m_fY = valueY;
            m_clPointRectF = new RectangleF((float)valueX - (m_cfBoxSize / 2), (float)valueY - (m_cfBoxSize / 2), m_cfBoxSize, m_cfBoxSize);
            m_clPointSelectedRectF = new RectangleF((float)valueX - (m_cfSelectedBoxSize / 2), (float)valueY - (m_cfSelectedBoxSize / 2), m_cfSelectedBoxSize, m_cfSelectedBoxSize);
        }
        /// <summary>
        /// Selects this point
        /// </summary>
        public void Select()
        {
            m_bSelected = true;
        }
        /// <summary>
        /// Unselect this point
        /// </summary>
        public void Unselect()
        {
            m_bSelected = false;
        }
        #endregion

        #region Scaled Rectangles Retrieval Functions
        /// <summary>
        /// Returns the rectangle that represent this point in the scaled environment
        /// </summary>
        /// <param name="scale">Scaling2D object scaling from absolutefloat environment to graph pixel environment</param>
        /// <returns>Rectangle that represents this point</returns>
        public Rectangle GetPointRectScaled(Scaling2D scale)
        {
            Rectangle rectScaled = new Rectangle();
            // Adding half the box size back recovers the centre (X, Y), which is the point that
            // gets scaled.
            PointF point = m_clPointRectF.Location;
            point.X += (m_cfBoxSize / 2);
            point.Y += (m_cfBoxSize / 2);
            rectScaled.Location = scale.ScaleToPoint(point);
            // 3 is half of the 7 px box rounded down, so the box sits around the scaled centre:
            // centre (100, 50) gives (97, 47, 7, 7).
            rectScaled.X -= 3;
            rectScaled.Y -= 3;
            // The size is not scaled, so the box stays 7 px whatever the scaling.
            rectScaled.Size = new Size((int)m_clPointRectF.Size.Width, (int)m_clPointRectF.Size.Height);
            return rectScaled;
        }
        /// <summary>
        /// Returns the selected rectangle that represent this point in the scaled environment
        /// </summary>
        /// <param name="scale">Scaling2D object scaling from absolutefloat environment to graph pixel environment</param>
        /// <returns>Selected rectangle that represents this point</returns>
        public Rectangle GetSelectedRectScaled(Scaling2D scale)
        {
            Rectangle rectScaled = new Rectangle();
            PointF point = m_clPointSelectedRectF.Location;
            point.X += (m_cfSelectedBoxSize / 2);
            point.Y += (m_cfSelectedBoxSize / 2);
            rectScaled.Location = scale.ScaleToPoint(point);
            // 7 is half of 15 rounded down; centre (100, 50) gives a 15 px box starting at (93,
            // 43).
            rectScaled.X -= 7;
            rectScaled.Y -= 7;
            rectScaled.Size = new Size((int)m_clPointSelectedRectF.Size.Width, (int)m_clPointSelectedRectF.Size.Height);
            return rectScaled;
        }
        #endregion
    }
}
