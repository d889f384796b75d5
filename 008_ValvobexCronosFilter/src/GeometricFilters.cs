/*
 * Geometric postprocessing filters that build each output pixel by mapping its coordinates back to
 * an input pixel and handing that mapping to the base class's Resample. The zoom filter maps about
 * the image centre with rotation and pan. The resize filter scales coordinates by an integer
 * ratio. The overlay filter uses the identity mapping. The rotation filter turns in 90-degree
 * steps, mirrors, and can turn the frame's pan metadata to match. Each property setter raises
 * IsDirty so that a changed setting is processed again.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// Zooms (about the image centre), rotates and pans an image; the output keeps the input size.
    /// </summary>
    public class ZoomColorizationFilter : FilterBase
    {
        /// <summary>
        /// The default of 1 means no scaling; Process also treats zero or negative values as 1.
        /// </summary>
        private float _zoomFactor = 1;
        private float _zoomRotate;
        private int _panX;
        private int _panY;

        public ZoomColorizationFilter()
            : base("Zoom", new Guid("{5B3C2E64-7D3A-4C57-9D35-0B5E0D2C4A11}"), FilterType.Postprocessing, PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb)
        {
        }

        /// <summary>
        /// A factor of 2 fills the output with the central half of the input, doubled in size.
        /// </summary>
        public float ZoomFactor { get { return _zoomFactor; } set { _zoomFactor = value; IsDirty = true; } }

        /// <summary>Rotation in degrees, clockwise.</summary>
        public float ZoomRotate { get { return _zoomRotate; } set { _zoomRotate = value; IsDirty = true; } }

        public int PanX { get { return _panX; } set { _panX = value; IsDirty = true; } }

        public int PanY { get { return _panY; } set { _panY = value; IsDirty = true; } }

        /// <summary>
        /// Goes through the properties rather than the fields, so that each assignment also sets
        /// IsDirty.
        /// </summary>
        public void Reset()
        {
            ZoomFactor = 1;
            ZoomRotate = 0;
            PanX = 0;
            PanY = 0;
        }

        protected override PixelFormat OutputFormat(IPixels inputImage)
        {
            return inputImage.PixelFormat;
        }

        protected override void Process(IFrame frame, IPixels inputImage, IPixels outputImage)
        {
            double zoom = _zoomFactor > 0 ? _zoomFactor : 1;
            // The angle is negated because the mapping runs from output to input. Sampling turned
            // by minus the angle shows the picture turned by plus the angle, which is clockwise on
            // screen because y grows downward.
            double rad = -_zoomRotate * Math.PI / 180.0;
            double cos = Math.Cos(rad), sin = Math.Sin(rad);
            double cx = inputImage.Width / 2.0, cy = inputImage.Height / 2.0;
            Resample(inputImage, outputImage, (x, y) =>
            {
                // The 0.5 samples at the pixel centre. Worked example: for width 100 (cx 50), zoom
                // 2 and x 74, dx is (74.5 - 50) / 2 = 12.25, so with no rotation or pan sx is
                // 62.25 and the output pixel reads input column 62.
                double dx = (x + 0.5 - cx) / zoom, dy = (y + 0.5 - cy) / zoom;
                // The pan is added after rotation and is not divided by zoom, so it counts in
                // input pixels. A PanX of 10 shifts every sample 10 input pixels to the right.
                double sx = cx + dx * cos - dy * sin + _panX;
                double sy = cy + dx * sin + dy * cos + _panY;
                // Floor rather than a cast, so that -0.5 goes to -1 and not to 0.
                return new Point((int)Math.Floor(sx), (int)Math.Floor(sy));
            });
        }
    }

    /// <summary>
    /// Scales an image to Width x Height (nearest neighbour); 0 keeps the input's size.
    /// </summary>
    public class ResizeFilter : FilterBase
    {
        /// <summary>
        /// A width or height of 0 or less keeps the input's value for that side.
        /// </summary>
        private int _width;
        private int _height;

        public ResizeFilter()
            : base("Resize", new Guid("{0E8F7B52-3C6D-4E1A-8F4B-6A9D2C7E1B35}"), FilterType.Postprocessing, PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb)
        {
        }

        public int Width { get { return _width; } set { _width = value; IsDirty = true; } }

        public int Height { get { return _height; } set { _height = value; IsDirty = true; } }

        protected override Size OutputSize(IPixels inputImage)
        {
            // For example, Width 0 and Height 240 on a 320x240 input give 320x240.
            return new Size(_width > 0 ? _width : inputImage.Width, _height > 0 ? _height : inputImage.Height);
        }

        protected override PixelFormat OutputFormat(IPixels inputImage)
        {
            return inputImage.PixelFormat;
        }

        protected override void Process(IFrame frame, IPixels inputImage, IPixels outputImage)
        {
            int w = outputImage.Width, h = outputImage.Height;
            // This is integer nearest-neighbour sampling. For an input 640 wide and an output 320
            // wide, x 5 reads column 5*640/320 = 10. Because x is below w, the result stays below
            // the input width.
            Resample(inputImage, outputImage, (x, y) => new Point(x * inputImage.Width / w, y * inputImage.Height / h));
        }
    }

    /// <summary>
    /// Passes the image through into its output (or the attached buffer).
    /// </summary>
    public class ImageOverlayColorizationFilter : FilterBase
    {
        public ImageOverlayColorizationFilter()
            : base("ImageOverlay", new Guid("{9A4D6C21-5E7B-4F38-A2C9-3D1E8B6F0C74}"), FilterType.Postprocessing, PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb)
        {
        }

        protected override PixelFormat OutputFormat(IPixels inputImage)
        {
            return inputImage.PixelFormat;
        }

        protected override void Process(IFrame frame, IPixels inputImage, IPixels outputImage)
        {
            // With the identity mapping, each output pixel reads the same position in the input.
            Resample(inputImage, outputImage, (x, y) => new Point(x, y));
        }
    }

    /// <summary>
    /// Rotates an image in steps of 90 degrees clockwise, then mirrors it. Constructed with
    /// useOutputImage false it writes over its input buffer (e.g. to bake the rotation into a
    /// frame).
    /// </summary>
    public class RotationFilter : FilterBase, ITilt
    {
        /// <summary>
        /// Fixed at construction; it decides InPlace.
        /// </summary>
        private readonly bool _useOutputImage;
        /// <summary>
        /// Null means no turn.
        /// </summary>
        private RotateFlipType? _rotateFlip;
        private MirrorMode _flip;

        /// <summary>
        /// When cleared, the rotation is skipped (only the mirror is applied).
        /// </summary>
        public bool _isDirtyRotation;

        /// <summary>
        /// The public constructor works on 16-bit pixels (Format16u), used as both input and output
        /// format.
        /// </summary>
        public RotationFilter(bool useOutputImage)
            : this(useOutputImage, "Rotation", new Guid("{C2F1A7D3-8B4E-4D69-9E05-7F3A1B6C2D88}"), PixelFormat.Format16u)
        {
        }

        protected RotationFilter(bool useOutputImage, string name, Guid id, PixelFormat format)
            : base(name, id, FilterType.Postprocessing, format, format)
        {
            _useOutputImage = useOutputImage;
        }

        public RotateFlipType? RotateFlip
        {
            get { return _rotateFlip; }
            // Also sets _isDirtyRotation, so that Rotation returns the new value.
            set { _rotateFlip = value; _isDirtyRotation = true; IsDirty = true; }
        }

        public MirrorMode Flip
        {
            get { return _flip; }
            set { _flip = value; IsDirty = true; }
        }

        protected override bool InPlace
        {
            get { return !_useOutputImage; }
        }

        private RotateFlipType? Rotation
        {
            // While _isDirtyRotation is false this returns null, so OutputSize, Process and
            // SetOrgPan all behave as if there were no turn.
            get { return _isDirtyRotation ? _rotateFlip : null; }
        }

        private bool SwapsSides
        {
            get { return Rotation == RotateFlipType.Rotate90 || Rotation == RotateFlipType.Rotate270; }
        }

        protected override Size OutputSize(IPixels inputImage)
        {
            // For example, a 640x480 input with Rotate90 gives a 480x640 output.
            return SwapsSides ? new Size(inputImage.Height, inputImage.Width) : new Size(inputImage.Width, inputImage.Height);
        }

        protected override PixelFormat OutputFormat(IPixels inputImage)
        {
            return inputImage.PixelFormat;
        }

        protected override void Process(IFrame frame, IPixels inputImage, IPixels outputImage)
        {
            int w = inputImage.Width, h = inputImage.Height;
            int ow = outputImage.Width, oh = outputImage.Height;
            var rotation = Rotation;
            Resample(inputImage, outputImage, (x, y) =>
            {
                // The mirror flips output coordinates before the rotation lookup, so it acts on
                // the already rotated picture.
                if ((_flip & MirrorMode.Horizontal) != 0) x = ow - 1 - x;
                if ((_flip & MirrorMode.Vertical) != 0) y = oh - 1 - y;
                switch (rotation)
                {
                    // Worked example: for an input 4 wide and 3 high, output (0,0) reads input
                    // (0,2). The bottom-left corner moves to top-left, which is a clockwise
                    // quarter turn.
                    case RotateFlipType.Rotate90: return new Point(y, h - 1 - x);
                    case RotateFlipType.Rotate180: return new Point(w - 1 - x, h - 1 - y);
                    // Output (0,0) reads input (w-1,0), so the top-right corner moves to top-left,
                    // which is an anticlockwise quarter turn.
                    case RotateFlipType.Rotate270: return new Point(w - 1 - y, x);
                    case RotateFlipType.FlipX: return new Point(w - 1 - x, y);
                    case RotateFlipType.FlipY: return new Point(x, h - 1 - y);
                    // Covers null (no turn, or rotation disabled) and any other value, all of
                    // which use the identity.
                    default: return new Point(x, y);
                }
            });
        }

        /// <summary>
        /// Turns the frame's pan (SourceInfo PanX/PanY) with the rotation last applied, so the pan
        /// points at the same place of the rotated pixels.
        /// </summary>
        public void SetOrgPan(IFrame frame)
        {
            // Returns without change when the frame has no metadata or no source-info element.
            var meta = frame.MetaData();
            var info = meta == null ? null : meta.DescendantsAndSelf(XNames.SourceInfoXName).FirstOrDefault();
            if (info == null)
                return;
            // A missing or unparsable attribute falls back to pan 0 and zoom 1.
            float panX = ReadFloat(info, XNames.PanXAttributeXName, 0);
            float panY = ReadFloat(info, XNames.PanYAttributeXName, 0);
            float zoom = ReadFloat(info, XNames.ZoomFactorAttributeXName, 1);
            // This follows the same turn as Process. For example, with Rotate90 a pan of (10,4)
            // becomes (-4,10). Null, FlipX, FlipY and other values leave the metadata untouched.
            switch (Rotation)
            {
                case RotateFlipType.Rotate90: frame.SetMetaData(-panY, panX, zoom); break;
                case RotateFlipType.Rotate180: frame.SetMetaData(-panX, -panY, zoom); break;
                case RotateFlipType.Rotate270: frame.SetMetaData(panY, -panX, zoom); break;
            }
        }

        /// <summary>
        /// Parses with the invariant culture so that "1.5" reads the same under any locale. The
        /// fallback is returned when the attribute is absent or not a number.
        /// </summary>
        private static float ReadFloat(System.Xml.Linq.XElement element, System.Xml.Linq.XName name, float fallback)
        {
            var attribute = element.Attribute(name);
            float value;
            return attribute != null && float.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }
    }

    /// <summary>
    /// The rotation filter for 32-bit colour images.
    /// </summary>
    public class RotationARGBFilter : RotationFilter
    {
        /// <summary>
        /// Identical behaviour, but both formats are Format32bppArgb; Pipeline creates this
        /// variant.
        /// </summary>
        public RotationARGBFilter(bool useOutputImage)
            : base(useOutputImage, "RotationARGB", new Guid("{4E6B8D15-2A7C-4B93-8D1F-5C0E3A9B7F62}"), PixelFormat.Format32bppArgb)
        {
        }
    }
}
