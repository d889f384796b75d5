/*
 * Wraps a Cronos SignalLinearColorizationFilter made in the constructor and forwards each setting
 * to it. It mirrors the histogram-equalization wrapper property for property, including ScaleMin
 * and ScaleMax, and FilterAdapter gets the core through GetFilter.
 */
namespace Valvobex.Atlas.Image.Filters
{
    using Valvobex.Atlas.Image.ImageProcessing;
using Valvobex.Atlas.Image.Interfaces;
    using SRP = Valvobex.Cronos.IR;
using System;
using System.Drawing;

    internal class SignalLinearColorizationFilter : IColorizationFilter
    {
        #region Fields

        /// <summary>
        /// The only state this class holds; reads and writes all go to this one core instance.
        /// </summary>
        private Valvobex.Cronos.Filter.SignalLinearColorizationFilter _filter;

        #endregion

        #region Constructors

        public SignalLinearColorizationFilter()
        {
            _filter = new Valvobex.Cronos.Filter.SignalLinearColorizationFilter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Both color flags are plain pass-throughs; this wrapper applies no colors itself.
        /// </summary>
        public bool UseUnderflowAndOverflowColors
        {
            get
            {
                return _filter.UseUnderflowAndOverflowColors;
            }
            set
            {
                _filter.UseUnderflowAndOverflowColors = value;
            }
        }

        public bool UseBelowAndAboveSpanColors
        {
            get
            {
                return _filter.UseBelowAndAboveSpanColors;
            }
            set
            {
                _filter.UseBelowAndAboveSpanColors = value;
            }
        }

        /// <summary>
        /// ScaleMin and ScaleMax are written one at a time with no cross-check here, so a caller
        /// can leave min above max, between writes or after them.
        /// </summary>
        public double ScaleMin
        {
            get
            {
                return _filter.ScaleMin;
            }
            set
            {
                _filter.ScaleMin = value;
            }
        }

        public double ScaleMax
        {
            get
            {
                return _filter.ScaleMax;
            }
            set
            {
                _filter.ScaleMax = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                return _filter.FriendlyName;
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
                return (ImagePixelFormat)_filter.PixelFormatIn;
            }
        }

        public ImagePixelFormat PixelFormatOut
        {
            get
            {
                return (ImagePixelFormat)_filter.PixelFormatOut;
            }
        }

        /// <summary>
        /// Fetched from the core on each read; nothing is cached in the wrapper.
        /// </summary>
        public Bitmap ScaleRepresentation
        {
            get
            {
                return _filter.ScaleRepresentation;
            }
        }

        #endregion

        #region Internal 
        /// <summary>
        /// Returned as the Cronos IFilter interface, the type FilterAdapter passes on.
        /// </summary>
        internal Valvobex.Cronos.Filter.IFilter GetFilter()
        {
            return _filter;
        }
        #endregion
    }
}
