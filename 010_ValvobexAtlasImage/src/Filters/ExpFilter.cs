using Valvobex.Atlas.Image.Interfaces;
using SRP = Valvobex.Cronos.IR;
using System;

namespace Valvobex.Atlas.Image.Filters
{
    /// <summary>
    /// Filter for working with Exp Radiometric images 
    /// </summary>
    internal class ExpFilter : IFilter
    {
        #region Internal Fields
        /// <summary>
        /// Wraps the engine's Exp filter; it exposes only the IFilter members and has no settings
        /// of its own.
        /// </summary>
        private Valvobex.Cronos.Filter.ExpFilter _ExpFilter;
        #endregion

        #region Constructors

        public ExpFilter() 
        {
            _ExpFilter = new Valvobex.Cronos.Filter.ExpFilter();
        }
        #endregion
        #region Internal fields
        /// <summary>
        /// Property rather than a method, matching the other non-colorization wrappers that
        /// FilterAdapter reads.
        /// </summary>
        internal Valvobex.Cronos.Filter.ExpFilter GetFilter
        {
            get { return _ExpFilter; }
        }
        #endregion

        #region IFilter implementation
        /// <summary>
        /// Get filter friendlyname.
        /// </summary>
        public string FriendlyName
        {
            get { return _ExpFilter.FriendlyName; }
        }

        /// <summary>
        /// Get filter unique identifier.
        /// </summary>
        public Guid Identifier
        {
            get { return _ExpFilter.Identifier; }
        }
        /// <summary>
        /// Get the formats on the incoming data buffers.
        /// </summary>
        public ImagePixelFormat PixelFormatIn
        {
            get { return _ExpFilter.PixelFormatIn; }
        }
        /// <summary>
        /// Get the formats on the outgoing data buffers.
        /// </summary>
        public ImagePixelFormat PixelFormatOut
        {
            get { return _ExpFilter.PixelFormatOut; }
        }

        #endregion
    }
}
