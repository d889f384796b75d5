using System.Runtime.InteropServices;

namespace Valvobex.Cronos.ImageProcessing
{
    /// <summary>
    /// Class for returning information about the 
    /// relative translations between images.
    /// </summary>
    public class Transformation
    {
        private int _dx;
        private int _dy;
        private float _rotation;
        private bool _valid;
        private System.Drawing.Size _size;

        /// <summary>
        /// Constructor with data init
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="rotation"></param>
        public Transformation(int dx, int dy, float rotation)
        {
            // Creating with data marks the result valid; the parameterless constructor leaves it
            // invalid with zero offsets and rotation.
            _dx = dx;
            _dy = dy;
            _rotation = rotation;
            _valid = true;
        }
        /// <summary>
        /// Constructor without data
        /// </summary>
        public Transformation()
        {
        }

        /// <summary>
        /// Horizontal offset (in pixels)
        /// </summary>
        public int Dx
        {
            get { return _dx; }
            set
            {
                // Setting any offset, rotation or size marks the result valid, so callers clear
                // Valid after these setters if the result is rejected.
                _dx = value;
                _valid = true;
            }
        }

        /// <summary>
        /// Vertical offset (in pixels)
        /// </summary>
        public int Dy
        {
            get { return _dy; }
            set
            {
                _dy = value;
                _valid = true;
            }
        }

        /// <summary>
        /// Rotation (in radians)
        /// </summary>
        public float Rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value;
                _valid = true;
            }
        }

		// Marshalled as a single byte for native callers
        public bool Valid
        {
            // Only the Valid setter can clear the flag; every other setter sets it.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _valid; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _valid = value; }
        }

        /// <summary>
        /// Size of input image
        /// </summary>
        public System.Drawing.Size ImageSize
        {
            // ImageSize is never set by either constructor, so it stays empty until assigned.
            get { return _size; }
            set
            {
                _size = value;
                _valid = true;
            }
        }
    }
}
