/*
 * Wraps a Cronos MathlabFilter built in the constructor and forwards its name, identifier, pixel
 * formats and PixelBinningSize to it.
 */
using Valvobex.Atlas.Image.Interfaces;
using SRP = Valvobex.Cronos.IR;
using System;

namespace Valvobex.Atlas.Image.Filters
{
    internal class MathlabFilter : IFilter
    {
        #region Field
        Valvobex.Cronos.Filter.MathlabFilter _filter;
        #endregion 

        #region Constructors
        public MathlabFilter()
        {
            _filter = new Valvobex.Cronos.Filter.MathlabFilter();
        }
        #endregion 
        #region Internal fields
        /// <summary>
        /// Internal property returning the live core object, so settings applied through it and
        /// through this wrapper are the same state.
        /// </summary>
        internal Valvobex.Cronos.Filter.MathlabFilter GetFilter
        {
            get { return _filter; }
        }
        #endregion

        #region Properties
        public string FriendlyName
        {
            get { return _filter.FriendlyName; }
        }
          
        /// <summary>
        /// Unlike PixelBinning, the constructor sets no starting size, so this reads whatever the
        /// core starts with until it is written. Values pass through unchecked.
        /// </summary>
        public int PixelBinningSize
        {
            get
            {
                return _filter.PixelBinningSize;
            }
            set
            {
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
