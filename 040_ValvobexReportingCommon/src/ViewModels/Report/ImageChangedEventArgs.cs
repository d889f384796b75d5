using System;

namespace Valvobex.Reporting.Common.ViewModels.Report
{
    /// <summary>
    /// Inherits EventArgs for transmitting data on a ImageChanged event
    /// </summary>
    public class ImageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Returns the ReportImageViewModel that the ImageChanged event belongs to.
        /// </summary>
        public ReportImageViewModel ImageViewModel { get; set; }
        /// <summary>
        /// Returns the type of change that occurred to the image.
        /// </summary>
        public ImageChanges Change { get; set; }
    }
}
