using System;
using System.Drawing;

namespace Valvobex.Atlas.Image.Filters
{
    using Cronos.IR.Formats;

    using Interfaces;

    /// <summary>
    /// DDE colorization filter.
    /// </summary>
    /// <example>
    /// <code language="cs">
    /// private void EnableDDE()
    /// {
    ///     // Create the pipeline
    ///     Pipeline pipe = new Pipeline();
    ///
    ///     // Set the colorization to Iron
    ///     pipe.Add(new PaletteFilter(PaletteManager.Iron));
    /// 
    ///     // Add the DDE Colorization Filter
    ///     DDEColorizationFilter filter = new DDEColorizationFilter();
    ///     filter.LinearPercentage = 25;
    ///     filter.Level = 0;
    ///
    ///     // Add underflow And OverflowColors
    ///     filter.UseUnderflowAndOverflowColors = checkBoxUOColors.Checked;
    /// 
    ///     // Add BelowAndAboveSpanColors
    ///     filter.UseBelowAndAboveSpanColors = checkBoxBAColors.Checked;
    ///
    ///     // Add Bilateral Filtering Settings
    ///     filter.UseBilateralFiltering = checkBoxBilateral.Checked;
    ///
    ///     // Add filter to pipe
    ///     pipe.Add(filter);
    ///
    ///     // Set the pipeline to be the one in the back and re-render
    ///     pictureBox.BackgroundImage.Pipeline = pipe;
    ///     pictureBox.RenderImage();
    ///
    ///     // Update legend
    ///     pictureBoxLegend.Image = filter.ScaleRepresentation;
    /// }
    /// </code>
    /// </example>
    internal class DDEColorizationFilter : IColorizationFilter
    {
        /// <summary>
        /// Internal adapter. Each member forwards to this Cronos DDE filter, which is its only
        /// state.
        /// </summary>
        private Cronos.Filter.DDEColorizationFilter _filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="DDEColorizationFilter"/> class.
        /// </summary>
        public DDEColorizationFilter()
        {
            // Default settings come from the Cronos filter, and nothing is overridden here, unlike
            // AverageFilter.
            _filter = new Cronos.Filter.DDEColorizationFilter();
        }

        /// <summary>
        /// Returns the live instance, so property changes after the filter has been added to a
        /// pipeline still reach it.
        /// </summary>
        internal Cronos.Filter.IFilter GetFilter()
        {
            return _filter;
        }

        #region IFilter

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        /// <value>
        /// The friendly name.
        /// </value>
        public string FriendlyName
        {
            get { return _filter.FriendlyName; }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid Identifier
        {
            get { return _filter.Identifier; }
        }

        /// <summary>
        /// Gets the pixel format in.
        /// </summary>
        /// <value>
        /// The pixel format in.
        /// </value>
        public ImagePixelFormat PixelFormatIn
        {
            get { return (ImagePixelFormat)_filter.PixelFormatIn; }
        }

        /// <summary>
        /// Gets the pixel format out.
        /// </summary>
        /// <value>
        /// The pixel format out.
        /// </value>
        public ImagePixelFormat PixelFormatOut
        {
            get { return (ImagePixelFormat)_filter.PixelFormatOut; }
        }

        #endregion

        #region IColorizationFilter

        /// <summary>
        /// Gets the scale representation.
        /// </summary>
        /// <value>
        /// The scale representation.
        /// </value>
        public Bitmap ScaleRepresentation
        {
            // The bitmap comes straight from the wrapped filter and is neither cached nor disposed
            // here. The example reads it after rendering, so it reflects the current settings.
            get { return _filter.ScaleRepresentation; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether underflow and overflow colors should be used.
        /// </summary>
        /// <value>
        /// <c>true</c> if underflow and overflow colors are used; otherwise, <c>false</c>.
        /// </value>
        public bool UseUnderflowAndOverflowColors
        {
            get { return _filter.UseUnderflowAndOverflowColors; }
            // Forwarded unchanged. The wrapper stores nothing itself.
            set { _filter.UseUnderflowAndOverflowColors = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether below and above span 
        /// colors should be used.
        /// </summary>
        /// <value>
        /// <c>true</c> if below and above span colors are used; otherwise, <c>false</c>.
        /// </value>
        public bool UseBelowAndAboveSpanColors
        {
            get { return _filter.UseBelowAndAboveSpanColors; }
            // Forwarded unchanged, so reading it back returns the wrapped filter's value.
            set { _filter.UseBelowAndAboveSpanColors = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bilateral filtering should be used.
        /// </summary>
        /// <value>
        /// <c>true</c> if bilateral filtering should be used; otherwise, <c>false</c>.
        /// </value>
        public bool UseBilateralFiltering
        {
            get { return _filter.UseBilateralFiltering;}
            // Forwarded unchanged to the wrapped filter.
            set { _filter.UseBilateralFiltering = value; }
        }

        /// <summary>
        /// Gets or sets the linear percentage.
        /// </summary>
        /// <value>
        /// The linear percentage in range 0 to 100.
        /// </value>
        public float LinearPercentage
        {
            get { return _filter.LinearPercentage; }
            // The documented range of 0 to 100 is not checked here. Values reach the Cronos filter
            // unchanged.
            set { _filter.LinearPercentage = value; }
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level in range -100 to 100.
        /// </value>
        public int Level
        {
            get { return _filter.Level; }
            // The documented range of -100 to 100 is not enforced here either. The value passes
            // straight to the Cronos filter.
            set { _filter.Level = value; }
        }

        #endregion
    }
}
