/*
 * Two public Atlas filter wrappers, each holding one Cronos core filter built in its constructor
 * and forwarding its settings to it. HighSensitivityModeFilter is a preconfigured
 * SubstractionFilter set to SubstractNoAbsValue with a previous-frame reference and a delay of 3,
 * and it reports a fixed friendly name of its own. HighSensitivityModeEnhanced wraps the core
 * HighSensitivityModeEnhanced filter and leaves all its options at the core's starting values
 * until they are set. Both expose the core object through an internal GetFilter property, not a
 * method.
 */
namespace Valvobex.Atlas.Image.Filters
{
    using Valvobex.Atlas.Image.Interfaces;
    using Valvobex.Cronos.IR;
    using System;

    public class HighSensitivityModeFilter : IFilter
    {
        #region Field
        /// <summary>
        /// The core subtraction filter. The constructor fixes its calculation and reference-frame
        /// modes, and later property writes change it in place.
        /// </summary>
        Valvobex.Cronos.Filter.SubstractionFilter _substractionFilter;
        #endregion

        #region Constructors
        public HighSensitivityModeFilter()
        {
            _substractionFilter = new Valvobex.Cronos.Filter.SubstractionFilter();
            // Unlike SubtractionFilter, which chooses SubstractAbsValue and also sets Offset to
            // 1024, this constructor leaves Offset at the core's starting value.
            _substractionFilter.CalculationMode = SubstractionModeCalculation.SubstractNoAbsValue;
            _substractionFilter.ReferenceFrameMode = SubstractionModeRefFrame.SubstractPrevFrame;
            // The delay of 3 matches SubtractionFilter's starting value; the public Delay property
            // can change it later.
            _substractionFilter.Delay = 3;
        }
        #endregion

        #region Fields
        public string FriendlyName
        {
            get
            {
                // A fixed literal rather than the core filter's FriendlyName, so a change of name
                // in the core does not reach this filter.
                return "HighSensitivityMode";
            }
        }

        #region internal fields
        /// <summary>
        /// Hands out the live core object, so changes made through it show up in this wrapper's
        /// getters too.
        /// </summary>
        internal Valvobex.Cronos.Filter.SubstractionFilter GetFilter
        {
            get { return _substractionFilter; }
        }
        #endregion
        #endregion

        #region Properties

        public Guid Identifier
        {
            get
            {
                return _substractionFilter.Identifier;
            }
        }

        /// <summary>
        /// Set the current image as reference image.
        /// </summary>
        public void SetCurrentFrameAsReferenceImage()
        {
            // Forwards straight to the core filter; this wrapper keeps no frame of its own.
            _substractionFilter.SetCurrentFrameAsReferenceImage();
        }

        public ImagePixelFormat PixelFormatIn
        {
            get
            {
                return _substractionFilter.PixelFormatIn;
            }
        }

        public ImagePixelFormat PixelFormatOut
        {
            get
            {
                return _substractionFilter.PixelFormatOut;
            }
        }

        /// <summary>
        /// Nullable only in its type: the getter never returns null. It reports SubtractPrevFrame
        /// when the core is in SubstractPrevFrame, and SubtractRefFrame for anything else.
        /// </summary>
        internal SubtractionModeRefFrame? ReferenceFrameMode
        {
            get
            {
                if (SubstractionModeRefFrame.SubstractPrevFrame == _substractionFilter.ReferenceFrameMode)
                    return SubtractionModeRefFrame.SubtractPrevFrame;
                return SubtractionModeRefFrame.SubtractRefFrame;
            }
            set
            {
                // Only SubtractPrevFrame selects the previous-frame mode. Null and every other
                // value fall into the else and select SubstractRefFrame, so setting null and
                // reading back gives SubtractRefFrame.
                if (value == SubtractionModeRefFrame.SubtractPrevFrame)
                    _substractionFilter.ReferenceFrameMode = SubstractionModeRefFrame.SubstractPrevFrame;
                else
                    _substractionFilter.ReferenceFrameMode = SubstractionModeRefFrame.SubstractRefFrame;
            }
        }

        /// <summary>
        /// Reads and writes the core's Delay directly; the 3 from the constructor is only a
        /// starting value.
        /// </summary>
        public int Delay
        {
            get
            {
                return _substractionFilter.Delay;
            }
            set
            {
                _substractionFilter.Delay = value;
            }
        }

        /// <summary>
        /// Forwarded unchanged; this class never sets Offset itself.
        /// </summary>
        public float Offset
        {
            get
            {
                return _substractionFilter.Offset;
            }
            set
            {
                _substractionFilter.Offset = value;
            }
        }


        #endregion
    }

    public class HighSensitivityModeEnhanced : IFilter
    {
        #region Field
        /// <summary>
        /// Core enhanced filter. Nothing is configured in the constructor, so its options start at
        /// the core's own values.
        /// </summary>
        Valvobex.Cronos.Filter.HighSensitivityModeEnhanced _Filter;
        #endregion

        #region Constructors
        public HighSensitivityModeEnhanced()
        {
            _Filter = new Valvobex.Cronos.Filter.HighSensitivityModeEnhanced();
            
        }
        #endregion

        #region Fields

        #region internal fields
        /// <summary>
        /// A property rather than a method, unlike the colorization wrappers' GetFilter(), so
        /// callers read it without parentheses.
        /// </summary>
        internal Valvobex.Cronos.Filter.HighSensitivityModeEnhanced GetFilter
        {
            get { return _Filter; }
        }
        #endregion
        #endregion

        /// <summary>
        /// This and the settings below forward unchecked to the core filter, so ranges and
        /// interactions between them, such as LutMin against LutMax, are the core's concern.
        /// </summary>
        public bool CalculateScaleLimits
        {
            get
            {
                return _Filter.CalculateScaleLimits;
            }
            set
            {
                _Filter.CalculateScaleLimits = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                return _Filter.FriendlyName;
            }
        }

        public Guid Identifier
        {
            get
            {
                return _Filter.Identifier;
            }
        }

        public ImagePixelFormat PixelFormatIn
        {
            get
            {
                return _Filter.PixelFormatIn;
            }
        }

        public ImagePixelFormat PixelFormatOut
        {
            get
            {
                return _Filter.PixelFormatOut;
            }
        }

        public bool Edgedetection
        {
            get
            {
                return _Filter.Edgedetection;
            }
            set
            {
                _Filter.Edgedetection = value;
            }
        }

        public float EdgeGain
        {
            get
            {
                return _Filter.EdgeGain;
            }
            set
            {
                _Filter.EdgeGain = value;
            }
        }

        public float EdgeDiv
        {
            get
            {
                return _Filter.EdgeDiv;
            }
            set
            {
                _Filter.EdgeDiv = value;
            }
        }

        public float DiffGain
        {
            get
            {
                return _Filter.DiffGain;
            }
            set
            {
                _Filter.DiffGain = value;
            }
        }

        public float DiffOffset
        {
            get
            {
                return _Filter.DiffOffset;
            }
            set
            {
                _Filter.DiffOffset = value;
            }
        }

        public float LPDiffthreshold
        {
            get
            {
                return _Filter.LPDiffthreshold;
            }
            set
            {
                _Filter.LPDiffthreshold = value;
            }
        }

        public float OrignalImageFactor
        {
            get
            {
                return _Filter.OrignalImageFactor;
            }
            set
            {
                _Filter.OrignalImageFactor = value;
            }
        }

        public int EdgeMapGain
        {
            get
            {
                return _Filter.EdgeMapGain;
            }
            set
            {
                _Filter.EdgeMapGain = value;
            }
        }

        public int LutMin
        {
            get
            {
                return _Filter.LutMin;
            }
            set
            {
                _Filter.LutMin = value;
            }
        }

        public int LutMax
        {
            get
            {
                return _Filter.LutMax;
            }
            set
            {
                _Filter.LutMax = value;
            }
        }

        public bool LutMinMax
        {
            get
            {
                return _Filter.LutMinMax;
            }
            set
            {
                _Filter.LutMinMax = value;
            }
        }
        public bool Stabilisation
        {
            get
            {
                return _Filter.Stabilisation;
            }
            set
            {
                _Filter.Stabilisation = value;
            }
        }

        public bool GaussianBlur
        {
            get
            {
                return _Filter.GaussianBlur;
            }
            set
            {
                _Filter.GaussianBlur = value;
            }
        }
    }
}
