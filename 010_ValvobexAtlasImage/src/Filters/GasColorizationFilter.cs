/*
 * Wraps one Cronos GasColorizationFilter, created in the constructor and kept for the object's
 * whole life, behind the Atlas IColorizationFilter interface. Plain settings read and write
 * straight through to the core filter. The three enum settings are translated case by case between
 * the Atlas enums and their Cronos.Filter namesakes, and any value outside the three listed
 * members throws ArgumentOutOfRangeException. GetFilter hands out the same core instance, so
 * settings made through this wrapper are the ones the core sees.
 */
namespace Valvobex.Atlas.Image.Filters
{
    using Valvobex.Atlas.Image.ImageProcessing;
    using Valvobex.Atlas.Image.Interfaces;
    using SRP = Valvobex.Cronos.IR;
    using System;
    using System.Drawing;

    internal class GasColorizationFilter : IColorizationFilter
    {
        #region Fields

        /// <summary>
        /// Single core instance: every property reads or writes it, and GetFilter returns this same
        /// reference.
        /// </summary>
        private Valvobex.Cronos.Filter.GasColorizationFilter _filter;

        #endregion

        /// <summary>
        /// Sets nothing on the core filter, so every option starts at whatever the core constructor
        /// chose.
        /// </summary>
        public GasColorizationFilter()
        {
            _filter = new Valvobex.Cronos.Filter.GasColorizationFilter();
        }

        #region Properties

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

        /// <summary>
        /// Plain setters like this one forward the value unchecked, so any range rule lives in the
        /// core filter.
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
        /// Returns whatever Bitmap the core filter exposes; this wrapper does no copying or
        /// caching.
        /// </summary>
        public Bitmap ScaleRepresentation
        {
            get 
            {
                return _filter.ScaleRepresentation;
            }
        }

        public int Delay
        {
            get
            {
                return _filter.Delay;
            }
            set
            {
                _filter.Delay = value;
            }
        }

        /// <summary>
        /// The property and its type share a name. Inside the switches,
        /// PowerSpectralDensityMode.Horizontal binds to the enum member, while the Cronos values
        /// are reached through the Cronos.Filter prefix.
        /// </summary>
        public PowerSpectralDensityMode PowerSpectralDensityMode
        {
            get
            {
                switch (_filter.PowerSpectralDensityMode)
                {
                    case Cronos.Filter.PowerSpectralDensityMode.Horizontal:
                        return PowerSpectralDensityMode.Horizontal;

                    case Cronos.Filter.PowerSpectralDensityMode.Vertical:
                        return PowerSpectralDensityMode.Vertical;

                    case Cronos.Filter.PowerSpectralDensityMode.Combined:
                        return PowerSpectralDensityMode.Combined;

                    // Reached only if the core holds a value outside its three named members, for
                    // example an integer cast into the enum. The getter then throws with no
                    // parameter name.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {            
                // Each Atlas member maps to the Cronos member of the same name: setting Vertical
                // stores Cronos Vertical, and reading back returns Vertical.
                switch (value)
                {
                    case PowerSpectralDensityMode.Horizontal:
                        _filter.PowerSpectralDensityMode = Cronos.Filter.PowerSpectralDensityMode.Horizontal;
                        break;

                    case PowerSpectralDensityMode.Vertical:
                        _filter.PowerSpectralDensityMode = Cronos.Filter.PowerSpectralDensityMode.Vertical;
                        break;

                    case PowerSpectralDensityMode.Combined:
                        _filter.PowerSpectralDensityMode = Cronos.Filter.PowerSpectralDensityMode.Combined;
                        break;

                    default:
                        // An out-of-range value such as (PowerSpectralDensityMode)7 throws here
                        // and leaves the core filter's mode unchanged.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public int WindowSize
        {
            get
            {
                return _filter.WindowSize;
            }
            set
            {
                _filter.WindowSize = value;
            }
        }

        public int PowerSpectralDensityStep
        {
            get
            {
                return _filter.PowerSpectralDensityStep;
            }
            set
            {
                _filter.PowerSpectralDensityStep = value;
            }
        }

        public int EdgeFactor
        {
            get
            {
                return _filter.EdgeFactor;
            }
            set
            {
                _filter.EdgeFactor = value;
            }
        }

        /// <summary>
        /// The float is passed through as is; NaN or negative values are not screened here.
        /// </summary>
        public float PowerSpectralDensityThreshold
        {
            get
            {
                return _filter.PowerSpectralDensityThreshold;
            }
            set
            {
                _filter.PowerSpectralDensityThreshold = value;
            }
        }

        public float TemporalDampeningFactor
        {
            get
            {
                return _filter.TemporalDampeningFactor;
            }
            set
            {
                _filter.TemporalDampeningFactor = value;
            }
        }

        public bool ImageStabilization
        {
            get
            {
                return _filter.ImageStabilization;
            }
            set
            {
                _filter.ImageStabilization = value;
            }
        }

        /// <summary>
        /// The Atlas property is DetectionMethod but the core one is GasDetectionMethod. The
        /// mapping stays one to one, so OpticalFlow in gives OpticalFlow out.
        /// </summary>
        public GasDetectionMethod DetectionMethod
        {
            get 
            {
                switch (_filter.GasDetectionMethod)
                {
                    case Cronos.Filter.GasDetectionMethod.PowerSpectralDensity:
                        return GasDetectionMethod.PowerSpectralDensity;

                    case Cronos.Filter.GasDetectionMethod.Difference:
                        return GasDetectionMethod.Difference;

                    case Cronos.Filter.GasDetectionMethod.OpticalFlow:
                        return GasDetectionMethod.OpticalFlow;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                switch (value)
                {
                    case GasDetectionMethod.PowerSpectralDensity:
                        _filter.GasDetectionMethod = Cronos.Filter.GasDetectionMethod.PowerSpectralDensity;
                        break;

                    case GasDetectionMethod.Difference:
                        _filter.GasDetectionMethod = Cronos.Filter.GasDetectionMethod.Difference;
                        break;

                    case GasDetectionMethod.OpticalFlow:
                        _filter.GasDetectionMethod = Cronos.Filter.GasDetectionMethod.OpticalFlow;
                        break;

                    default:
                        // Throws before any assignment, so an unknown method value leaves the
                        // previous detection method in place.
                        throw new ArgumentOutOfRangeException("value");
                }    
            }
        }

        public bool UseMeanFromPreviousImage
        {
            get
            {
                return _filter.UseMeanFromPreviousImage;
            }
            set
            {
                _filter.UseMeanFromPreviousImage = value;
            }
        }

        /// <summary>
        /// Called Color here and GasColor on the core, with the same three-way mapping and the same
        /// throw on any other value.
        /// </summary>
        public GasColor Color
        {
            get
            {
                switch (_filter.GasColor)
                {
                    case Cronos.Filter.GasColor.Gray:
                        return GasColor.Gray;

                    case Cronos.Filter.GasColor.Green:
                        return GasColor.Green;

                    case Cronos.Filter.GasColor.GreenMagenta:
                        return GasColor.GreenMagenta;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            } 
            set
            {
                switch (value)
                {
                    case GasColor.Gray:
                        _filter.GasColor = Cronos.Filter.GasColor.Gray;
                        break;

                    case GasColor.Green:
                        _filter.GasColor = Cronos.Filter.GasColor.Green;
                        break;

                    case GasColor.GreenMagenta:
                        _filter.GasColor = Cronos.Filter.GasColor.GreenMagenta;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Exposes the wrapped core filter, typed as the Cronos IFilter interface, for code that
        /// drives the core pipeline directly.
        /// </summary>
        internal Valvobex.Cronos.Filter.IFilter GetFilter()
        {
            return _filter;
        }

        #endregion
    }
}
