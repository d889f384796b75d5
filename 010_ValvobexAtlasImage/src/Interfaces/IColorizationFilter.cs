using System.Drawing;

namespace Valvobex.Atlas.Image.Interfaces
{
    /// <summary>
    /// Describes a filter used for colorizing a thermal image.
    /// </summary>
    public interface IColorizationFilter : IFilter
    {
        /// <summary>
        /// Gets an Bitmap with the palette chosen.
        /// </summary>
        Bitmap ScaleRepresentation { get;}

        /// <summary>
        /// Gets or sets whether to use the overflow and underflow colors or not.
        /// </summary>
        bool UseUnderflowAndOverflowColors { get;set;}

        /// <summary>
        /// Gets or sets whether to use the below and above span colors or not.
        /// </summary>
        bool UseBelowAndAboveSpanColors { get;set;}
    }
}
