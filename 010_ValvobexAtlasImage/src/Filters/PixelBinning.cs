/*
 * Public wrapper around a Cronos PixelBinningFilter that starts with a binning size of 4 and
 * otherwise forwards every property to the core filter.
 */
namespace Valvobex.Atlas.Image.Filters
{
    using Valvobex.Atlas.Image.Interfaces;
    using SRP = Valvobex.Cronos.IR;
    using System;

    public class PixelBinning : IFilter
    {
        #region Field
        Valvobex.Cronos.Filter.PixelBinningFilter _filter;
        #endregion 

        #region Constructors
        public PixelBinning()
        {
            _filter = new Valvobex.Cronos.Filter.PixelBinningFilter();
            // Set right after construction, so the wrapper never reports the core's own initial
            // size; writing PixelBinningSize replaces it.
            _filter.PixelBinningSize = 4;
        }
        #endregion 
        #region Internal fields
        /// <summary>
        /// Internal property giving callers inside the assembly the same core object the wrapper
        /// uses.
        /// </summary>
        internal Valvobex.Cronos.Filter.PixelBinningFilter GetFilter
        {
            get { return _filter; }
        }
        #endregion

        #region Properties
        public string FriendlyName
        {
            get { return _filter.FriendlyName; }
        }
          
        public int PixelBinningSize
        {
            get
            {
                return _filter.PixelBinningSize;
            }
            set
            {
                // Forwarded unchecked; zero or negative sizes reach the core as is.
                _filter.PixelBinningSize = value;
            }
        }

        public Guid Identifier
        {
            get
            {
                return _filter.Identifier;
            }
        }

        public ImagePixelFormat PixelFormatIn
        {
            get
            {
                return _filter.PixelFormatIn;
            }
        }

        public ImagePixelFormat PixelFormatOut
        {
            get
            {
                return _filter.PixelFormatOut;
            }
        }
        #endregion
    }
}
