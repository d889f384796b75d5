using System;
using System.Drawing;
using System.Xml.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// To be used by clients to classify filters in their own GUIs as they wish
    /// </summary>
    public enum FilterClassification
    {
        Undefined,
    }

    /// <summary>
    /// The logical section of the pipeline a filter belongs to
    /// </summary>
    public enum FilterType
    {
        Preprocessing,
        Colorization,
        Postprocessing,
    }

    /// <summary>
    /// Carries the filter that raised an event
    /// </summary>
    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(IFilter filter)
        {
            Filter = filter;
        }

        public IFilter Filter { get; private set; }
    }

    /// <summary>
    /// An unmanaged block of 32-bit BGRA colours
    /// </summary>
    public struct Signal
    {
        public IntPtr Data;
        public int Length;
    }

    /// <summary>
    /// One stage of a pipeline: takes pixels of PixelFormatIn and gives pixels of PixelFormatOut.
    /// </summary>
    public interface IFilter : IDisposable
    {
        FilterClassification Classification { get; }
        FilterType Type { get; }
        string FriendlyName { get; }
        Guid Identifier { get; }
        XElement Parameters { get; set; }
        bool IsLinear { get; }
        PixelFormat PixelFormatIn { get; }
        PixelFormat PixelFormatOut { get; }
        bool IsDirty { get; set; }
        IPixels Image { get; }
        bool Active { get; set; }
        bool IsBuffering { get; }
        void AttachOutputImage(IPixels outputImage);
        void DetachOutputImage();
        IPixels Update(ref IFrame frame, IPixels inputImage);
        event EventHandler<FilterEventArgs> Updated;
        event EventHandler<FilterEventArgs> Dirty;
    }

    /// <summary>
    /// A filter that turns signal pixels into colours through a palette and draws the scale.
    /// </summary>
    public interface IColorizationFilter : IFilter
    {
        IPalette Palette { set; }
        bool IsPaletteDirty { get; set; }
        bool IsScaleDirty { get; set; }
        IRadiometric Radiometric { get; set; }
        Bitmap ScaleRepresentation { get; }
        bool CalculateScaleLimits { get; set; }
        bool CanModifyScaleLimits { get; }
        bool UseUnderflowAndOverflowColors { get; set; }
        bool UseBelowAndAboveSpanColors { get; set; }
    }

    public interface IColorizationFilter2 : IColorizationFilter
    {
        ColorDistribution ColorDistribution { get; set; }
        ColorDistributionSettings ColorDistributionSettings { get; set; }
    }
}
