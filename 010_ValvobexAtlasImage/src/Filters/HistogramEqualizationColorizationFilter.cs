/*
 * Wraps a Cronos HistogramEqualizationColorizationFilter created in the constructor and forwards
 * every colorization setting to it, including the ScaleMin and ScaleMax bounds. FilterAdapter
 * reaches the core through GetFilter.
 */
using Valvobex.Atlas.Image.Interfaces;
using SRP = Valvobex.Cronos.IR;
using System.Drawing;
using System;


namespace Valvobex.Atlas.Image.Filters
{
    internal class HistogramEqualizationColorizationFilter:IColorizationFilter
    {
        #region Fields
        
        /// <summary>
        /// Single core instance, shared by all properties and returned by GetFilter.
        /// </summary>
        private Valvobex.Cronos.Filter.HistogramEqualizationColorizationFilter _filter;

        #endregion

        #region Constructors

        public HistogramEqualizationColorizationFilter()
        {
            _filter = new Valvobex.Cronos.Filter.HistogramEqualizationColorizationFilter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The flag is written straight to the core; this wrapper applies no colors itself.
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
        /// ScaleMax and ScaleMin are set independently and forwarded unchecked, so this wrapper
        /// does not keep min below max, and setting one does not touch the other.
        /// </summary>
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
        /// The Bitmap comes straight from the core each time it is read; nothing is stored here.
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
        /// Typed as the Cronos IFilter interface rather than the concrete core class, which is the
        /// type FilterAdapter returns.
        /// </summary>
        internal Valvobex.Cronos.Filter.IFilter GetFilter()
        {
            return _filter;
        }
        #endregion

    }
}
