/*
 * Exposes EXIF-style metadata: read-only make and model, settable dates, and user fields for
 * comments, string identifiers, panorama stitching, zoom, pan, rotation and a read-only
 * orientation.
 */
using System;
using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IExif
    {
        // EXIF-tags
        string Make { get; }
        string Model { get; }

        DateTime Date { get; set; }
        DateTime DateCreated { get; set; }
        DateTime DateDigitized { get; set; }

        // End of EXIF-tags

        string UserComment { get; set; }
        string Title { get; set; }
        /// <summary>
        /// ImageId, GroupId and SiteId are strings here, whereas ExifData stores values of the same
        /// names as Guid.
        /// </summary>
        string ImageId { get; set; }
        string GroupId { get; set; }
        string SiteId { get; set; }
        bool IsPanoramaParametersValid { get; set; }
        Point StitchPosition { get; set; }

        int StitchSequenceId { get; set; }

        bool IsZoomActive { get; set; }
        float ZoomFactor { get; set; }

        /// <summary>
        /// Pan is a Size here, whereas ExifData keeps PanX and PanY as separate long values.
        /// </summary>
        Size Pan { get; set; }

        float Rotation { get; set; }
        short Orientation { get; }
    }
}
