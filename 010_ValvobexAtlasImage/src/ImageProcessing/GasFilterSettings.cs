namespace Valvobex.Atlas.Image.ImageProcessing
{
    using System;

    /// <summary>
    /// Settings for gas detection.
    /// </summary>
    internal class GasFilterSettings
    {

        /// <summary>
        /// Created on first access through Filter, so an instance that is never read or written
        /// allocates no Cronos filter.
        /// </summary>
        private Cronos.Filter.GasColorizationFilter _filter;

        internal GasFilterSettings()
        { }

        /// <summary>
        /// The wrapped Cronos filter. Every property below reads and writes it directly and holds
        /// no state of its own. ImageProcessing adds this same instance to the image pipeline, so
        /// changes made here act on the filter in that pipeline.
        /// </summary>
        internal Cronos.Filter.GasColorizationFilter Filter
        {
            get
            {
                // The ?? assignment creates the filter once and returns that same instance on
                // every later call.
                return _filter ?? (_filter = new Cronos.Filter.GasColorizationFilter());
            }
        }

        /// <summary>
        /// Gets or sets the delay before detection starts.
        /// </summary>
        /// <value>
        /// The delay.
        /// </value>
        public int Delay
        {
            get { return Filter.Delay; }
            set { Filter.Delay = value; }
        }

        /// <summary>
        /// Gets or sets the power spectral density mode.
        /// </summary>
        /// <value>
        /// The power spectral density mode.
        /// </value>
        public PowerSpectralDensityMode PowerSpectralDensityMode
        {
            get
            {
                // The Cronos enum is mapped to the public one member by member rather than by
                // cast, so the two enums need not share numeric values. A Cronos value with no
                // public counterpart throws ArgumentOutOfRangeException.
                switch (Filter.PowerSpectralDensityMode)
                {
                    case Cronos.Filter.PowerSpectralDensityMode.Horizontal:
                        return PowerSpectralDensityMode.Horizontal;
                    case Cronos.Filter.PowerSpectralDensityMode.Vertical:
                        return PowerSpectralDensityMode.Vertical;
                    case Cronos.Filter.PowerSpectralDensityMode.Combined:
                        return PowerSpectralDensityMode.Combined;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            set
            {
                // Only the three named members are accepted. Any other value, such as a cast
                // integer, throws before the filter is touched.
                switch (value)
                {
                    case PowerSpectralDensityMode.Horizontal:
                        Filter.PowerSpectralDensityMode = Cronos.Filter.PowerSpectralDensityMode.Horizontal;
                        break;
                    case PowerSpectralDensityMode.Vertical:
                        Filter.PowerSpectralDensityMode = Cronos.Filter.PowerSpectralDensityMode.Vertical;
                        break;
                    case PowerSpectralDensityMode.Combined:
                        Filter.PowerSpectralDensityMode = Cronos.Filter.PowerSpectralDensityMode.Combined;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets size of the window.
        /// </summary>
        /// <value>
        /// The size of the window.
        /// </value>
        public int WindowSize
        {
            get { return Filter.WindowSize; }
            set { Filter.WindowSize = value; }
        }

        /// <summary>
        /// Gets or sets the power spectral density step.
        /// </summary>
        /// <value>
        /// The power spectral density step.
        /// </value>
        public int PowerSpectralDensityStep
        {
            get { return Filter.PowerSpectralDensityStep; }
            set { Filter.PowerSpectralDensityStep = value; }
        }

        /// <summary>
        /// Gets or sets the edge factor.
        /// </summary>
        /// <value>
        /// The edge factor.
        /// </value>
        public int EdgeFactor
        {
            get { return Filter.EdgeFactor; }
            set { Filter.EdgeFactor = value; }
        }

        /// <summary>
        /// Gets or sets the power spectral density threshold.
        /// </summary>
        /// <value>
        /// The power spectral density threshold.
        /// </value>
        public float PowerSpectralDensityThreshold
        {
            get { return Filter.PowerSpectralDensityThreshold; }
            set { Filter.PowerSpectralDensityThreshold = value; }
        }

        /// <summary>
        /// Gets or sets the temporal dampening factor.
        /// </summary>
        /// <value>
        /// The temporal dampening factor.
        /// </value>
        public float TemporalDampeningFactor
        {
            get { return Filter.TemporalDampeningFactor; }
            set { Filter.TemporalDampeningFactor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating that image stabilization should be used.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [image stabilization]; otherwise, <c>false</c>.
        /// </value>
        public bool ImageStabilization
        {
            get { return Filter.ImageStabilization; }
            set { Filter.ImageStabilization = value; }        
        }

        /// <summary>
        /// Gets or sets the detection method used.
        /// </summary>
        /// <value>
        /// The detection method.
        /// </value>
        public GasDetectionMethod DetectionMethod
        {
            get
            {
                 // The same member-by-member mapping as PowerSpectralDensityMode. Adding a method
                 // to the Cronos enum requires a new case here, or reading it throws.
                 switch (Filter.GasDetectionMethod)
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
                // Any value outside the three named members throws, and the filter's current
                // method is kept.
                switch (value)
                {
                    case GasDetectionMethod.PowerSpectralDensity:
                        Filter.GasDetectionMethod = Cronos.Filter.GasDetectionMethod.PowerSpectralDensity;
                        break;
                    case GasDetectionMethod.Difference:
                        Filter.GasDetectionMethod = Cronos.Filter.GasDetectionMethod.Difference;
                        break;
                    case GasDetectionMethod.OpticalFlow:
                        Filter.GasDetectionMethod = Cronos.Filter.GasDetectionMethod.OpticalFlow;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that the mean of the previous imaged should be used.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the mean of the previous image should be used; otherwise, <c>false</c>.
        /// </value>
        public bool UseMeanFromPreviousImage
        {
            get { return Filter.UseMeanFromPreviousImage; }
            set { Filter.UseMeanFromPreviousImage = value; }
        }

        /// <summary>
        /// Gets or sets the gas present color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public GasColor Color
        {
            get
            {
                // Each Cronos color maps to the public color of the same name. An unmapped color
                // makes the getter throw rather than return a default.
                switch (Filter.GasColor)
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
                // An unknown value throws ArgumentOutOfRangeException and leaves the filter's
                // color unchanged.
                switch (value)
                {
                    case GasColor.Gray:
                        Filter.GasColor = Cronos.Filter.GasColor.Gray;
                        break;
                    case GasColor.Green:
                        Filter.GasColor = Cronos.Filter.GasColor.Green;
                        break;
                    case GasColor.GreenMagenta:
                        Filter.GasColor = Cronos.Filter.GasColor.GreenMagenta;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }
    }

}
