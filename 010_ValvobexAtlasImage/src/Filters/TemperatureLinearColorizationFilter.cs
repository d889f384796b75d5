/*
 * Wraps a Cronos TemperatureLinearColorizationFilter made in the constructor, forwarding the color
 * flags, name, identifier, pixel formats and scale bitmap. Unlike the signal and histogram
 * wrappers, it exposes no ScaleMin or ScaleMax.
 */
using Valvobex.Atlas.Image.Interfaces;
using SRP = Valvobex.Cronos.IR;
using System.Drawing;
using System;

namespace Valvobex.Atlas.Image.Filters
{
	internal class TemperatureLinearColorizationFilter: IColorizationFilter
	{
		#region Fields

        /// <summary>
        /// Single core instance; every property and GetFilter use it.
        /// </summary>
        private Valvobex.Cronos.Filter.TemperatureLinearColorizationFilter _filter;

		#endregion

		public TemperatureLinearColorizationFilter()
		{
			_filter = new Valvobex.Cronos.Filter.TemperatureLinearColorizationFilter();
		}

        #region Properties
        /// <summary>
        /// Pass-through flag; this wrapper applies no colors.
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
        /// Read from the core on every access, with no copy or cache here.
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
        /// Returns the concrete core type, not the Cronos IFilter interface the other colorization
        /// wrappers use; FilterAdapter still stores it in an IFilter variable.
        /// </summary>
        internal Valvobex.Cronos.Filter.TemperatureLinearColorizationFilter GetFilter()
        {
            return _filter;
        }
        #endregion
	}
}
