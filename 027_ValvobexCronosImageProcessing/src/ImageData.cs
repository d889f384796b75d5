using Valvobex.Cronos.IR.Formats;
using System;
using System.Xml.Linq;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.ImageProcessing
{
    /// <summary>
    /// Class with several properties about
    /// the processed image.
    /// </summary>
    public class ImageData
    {
        private IFormat _data;
        private Transformation _transformation;
        private Guid _identifier;
        private string _groupId;
        private int _X;
        private int _Y;
        private int _sequenceId;
        private int _lastImage;
        private bool _hasPanoramaInfo;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="format"></param>
        public ImageData(IFormat format)
        {
            _data = format;
            _transformation = new Transformation();
            // Metadata is read before the identifier is assigned; the format must be non-null here
            // even though the properties below allow null.
            GetMetaData(_data);
            // Each instance gets a fresh identifier, so two ImageData objects over the same format
            // never compare equal by Identifier.
            _identifier = Guid.NewGuid();
        }

        /// <summary>
        /// Image format
        /// </summary>
        public IFormat Format
        {
            get { return _data; }
        }

        /// <summary>
        /// Pixel data
        /// </summary>
        public IPixels Pixels
        {
            // Pixels and Frame return the same object, exposed under two interface types.
            get { return _data == null ? null : _data.Frame; }
        }

        /// <summary>
        /// Frame (pixel)
        /// </summary>
        public IFrame Frame
        {
            get { return _data == null ? null : _data.Frame; }
        }

        /// <summary>
        /// Unique ID
        /// </summary>
        public Guid Identifier
        {
            get { return _identifier; }
        }

        private void GetMetaData(IFormat inputImage)
        {
            _hasPanoramaInfo = false;

            // MetaData may return null, in which case the image is treated as having no panorama
            // info and X, Y and sequence fields stay zero.
            XElement root = inputImage.MetaData();
            if (root != null)
            {
                XElement sourceInfoAttrNode = root.Element(XNames.SourceInfoXName);
                // The stitch X attribute alone decides whether panorama info exists; the other
                // attributes are read on that assumption.
                if ((sourceInfoAttrNode != null) &&
                    (sourceInfoAttrNode.Attribute(XNames.StitchXCoorAttributeXName) != null))
                {
                    // The string conversion yields null when the group attribute is absent, so
                    // GroupId can be null even with panorama info.
                    _groupId = (string)sourceInfoAttrNode.Attribute(XNames.GroupIDAttributeXName);
                    // The explicit int conversion of an XAttribute throws when the attribute is
                    // missing or not an integer, so a partly tagged image fails construction.
                    _X = (int)sourceInfoAttrNode.Attribute(XNames.StitchXCoorAttributeXName);
                    _Y = (int)sourceInfoAttrNode.Attribute(XNames.StitchYCoorAttributeXName);
                    _sequenceId = (int)sourceInfoAttrNode.Attribute(XNames.StitchStitchSeqIDAttributeXName);
                    _lastImage = (int)sourceInfoAttrNode.Attribute(XNames.StitchLastImageXNameAttributeXName);
                    // Set last so the flag is only true when every read above succeeded.
                    _hasPanoramaInfo = true;
                }
            }
        }

        // Marshalled as a single byte for native callers
        public bool HasPanoramaInfo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _hasPanoramaInfo; }
        }

        /// <summary>
        /// Id of group
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        /// <summary>
        /// X-coordinate position in panorama image
        /// </summary>
        public int X
        {
            get { return _X; }
            set { _X = value; }
        }

        /// <summary>
        /// Y-coordinate position in panorama image
        /// </summary>
        public int Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        /// <summary>
        /// Image id in sequence panorama
        /// </summary>
        public int SequenceId
        {
            get { return _sequenceId; }
            set { _sequenceId = value; }
        }

        /// <summary>
        /// Last image id in sequence panorama
        /// </summary>
        public int LastImage
        {
            get { return _lastImage; }
            set { _lastImage = value; }
        }

        /// <summary>
        /// Class member used for keeping track of
        /// the resulting transformation
        /// </summary>
        public Transformation Transformation
        {
            get { return _transformation; }
            set { _transformation = value; }
        }
    }
}
