namespace Valvobex.Atlas.Image.Filters
{
    using System;

    using Interfaces;

    /// <summary>
    /// Average filter.
    /// </summary>
    /// <example>
    /// <code language="cs">
    /// <![CDATA[
    /// using System;
    /// using Valvobex.Atlas.Image;
    /// using Valvobex.Atlas.Image.Filters;
    /// 
    /// /// namespace CSharpDocumentation
    /// {
    ///    class Program
    ///    {
    ///        /// <summary>
    ///      <c>main</c> method.
    ///        </summary>
    ///        /// <param name="args"></param>
    ///        static void Main(string[] args)
    ///        {
    ///            // open and image an
    ///            var image = ImageFile.Open(@"D:/test/bolts.is2");
    /// 
    ///            // create an average filter with a 3x3 window
    ///            var filter = new AverageFilter { Window = 3 };
    ///            
    ///            // add it to the image pipeline
    ///            image.Pipeline.Add(filter);
    ///        }
    ///    }
    /// }
    /// ]]>
    /// </code>
    /// </example>
    public class AverageFilter : IFilter
    {
        /// <summary>
        /// Public wrapper around the Cronos average filter. Every property forwards to this
        /// instance, and GetFilter hands out the same instance, so changes through either are
        /// shared.
        /// </summary>
        private Cronos.Filter.AverageFilter _averageFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="AverageFilter"/> class.
        /// </summary>
        public AverageFilter()
        {
            _averageFilter = new Cronos.Filter.AverageFilter();
            // The window defaults to 3, which replaces whatever default the Cronos filter has.
            _averageFilter.Window = 3;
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
            get { return _averageFilter.FriendlyName; }
        }

        /// <summary>
        /// Gets the filter.
        /// </summary>
        internal Cronos.Filter.AverageFilter GetFilter
        {
            // Returns the live wrapped filter, not a copy, so later changes to Window reach a
            // pipeline that already holds it.
            get { return _averageFilter; }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid Identifier
        {
            get { return _averageFilter.Identifier; }
        }

        /// <summary>
        /// Gets the pixel format in.
        /// </summary>
        /// <value>
        /// The pixel format in.
        /// </value>
        public ImagePixelFormat PixelFormatIn
        {
            // Read from the wrapped filter. This class keeps no format of its own.
            get { return _averageFilter.PixelFormatIn; }
        }

        /// <summary>
        /// Gets the pixel format out.
        /// </summary>
        /// <value>
        /// The pixel format out.
        /// </value>
        public ImagePixelFormat PixelFormatOut
        {
            get { return _averageFilter.PixelFormatOut; }
        }

        /// <summary>
        /// Gets or sets the window.
        /// </summary>
        /// <value>
        /// The window.
        /// </value>
        public int Window
        {
            get { return _averageFilter.Window; }
            // Passed straight through with no range check in this class.
            set { _averageFilter.Window = value; }
        }

        #endregion
    }
}
