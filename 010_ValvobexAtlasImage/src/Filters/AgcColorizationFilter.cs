namespace Valvobex.Atlas.Image.Filters
{
    using System;
    using System.Drawing;

    using Cronos.IR.Formats;
    using Interfaces;

    /// <summary>
    /// AGC colorization filter.
    /// </summary>
    internal class AgcColorizationFilter : IColorizationFilter
    {
        /// <summary>
        /// Adapter over the Cronos AGC filter. It holds no state besides this instance, and every
        /// member forwards to it.
        /// </summary>
        private Cronos.Filter.AgcColorizationFilter _filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="AgcColorizationFilter"/> class.
        /// </summary>
        public AgcColorizationFilter()
        {
            // Uses the Cronos filter's default color distribution. The other constructor sets the
            // distribution explicitly.
            _filter = new Cronos.Filter.AgcColorizationFilter();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AgcColorizationFilter"/> class.
        /// </summary>
        /// <param name="colorDistribution">Color distribution type.</param>
        public AgcColorizationFilter(ColorDistribution colorDistribution)
        {
            _filter = new Cronos.Filter.AgcColorizationFilter((Cronos.IR.ColorDistribution)colorDistribution);
        }

        /// <summary>
        /// Gets or sets the color distribution.
        /// </summary>
        /// <value>
        /// The color distribution.
        /// </value>
        public ColorDistribution ColorDistribution
        {
            get { return (ColorDistribution)_filter.ColorDistribution; }
            // Takes effect on the wrapped filter immediately, including when that filter is
            // already in a pipeline.
            set { _filter.ColorDistribution = (Cronos.IR.ColorDistribution)value; }
        }

        /// <summary>
        /// Gets or sets the distribution settings.
        /// </summary>
        /// <value>
        /// The distribution settings.
        /// </value>
        public ColorDistributionSettings ColorDistributionSettings
        {
            get { return _filter.ColorDistributionSettings; }
            // The settings object is passed through unchanged, and this class does not copy it.
            set { _filter.ColorDistributionSettings = value; }
        }
        
        /// <summary>
        /// Returns the live instance, so changes made through this wrapper after it has been added
        /// to a pipeline still apply.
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
        public Bitmap ScaleRepresentation
        {
            // The bitmap comes straight from the wrapped filter. This class neither caches nor
            // disposes it.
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
            // Forwarded as is. The wrapper keeps no copy of the flag.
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
            // Forwarded as is. Reading it back returns the wrapped filter's current value.
            set { _filter.UseBelowAndAboveSpanColors = value; }
        }

        #endregion
    }
}
