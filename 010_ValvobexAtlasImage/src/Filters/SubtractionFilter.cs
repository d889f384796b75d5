/*
 * Public wrapper around a Cronos SubstractionFilter preset to SubstractAbsValue, a previous-frame
 * reference, Offset 1024 and Delay 3. CalculationMode and ReferenceFrameMode each translate
 * between the Atlas Subtraction enums and the core Substraction enums with one if. The remaining
 * settings forward straight to the core.
 */
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Cronos.IR;
using SRP = Valvobex.Cronos.IR;
using System;

namespace Valvobex.Atlas.Image.Filters
{
    public class SubtractionFilter : IFilter
    {
        #region Field
        Valvobex.Cronos.Filter.SubstractionFilter _substractionFilter;
        #endregion

        #region Constructors
        public SubtractionFilter()
        {
            _substractionFilter = new Valvobex.Cronos.Filter.SubstractionFilter();
            // These four writes set the starting state, and each can be changed later through the
            // matching property. HighSensitivityModeFilter uses the same core type with
            // SubstractNoAbsValue and no Offset.
            _substractionFilter.CalculationMode = SubstractionModeCalculation.SubstractAbsValue;
            _substractionFilter.ReferenceFrameMode = SubstractionModeRefFrame.SubstractPrevFrame;
            _substractionFilter.Offset = 1024;
            _substractionFilter.Delay = 3;
        }
        #endregion

        #region Fields
        public string FriendlyName
        {
            get
            {
                return _substractionFilter.FriendlyName;
            }
        }

        #region internal fields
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
            // Forwarded to the core; no frame is held in this wrapper.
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

        internal SubtractionModeRefFrame? ReferenceFrameMode
        {
            get
            {
                // The getter never yields null: SubstractPrevFrame on the core reads back as
                // SubtractPrevFrame, and any other core value as SubtractRefFrame.
                if (SubstractionModeRefFrame.SubstractPrevFrame == _substractionFilter.ReferenceFrameMode)
                    return SubtractionModeRefFrame.SubtractPrevFrame;
                return SubtractionModeRefFrame.SubtractRefFrame;
            }
            set
            {
                if (value == SubtractionModeRefFrame.SubtractPrevFrame)
                    _substractionFilter.ReferenceFrameMode = SubstractionModeRefFrame.SubstractPrevFrame;
                else
                    _substractionFilter.ReferenceFrameMode = SubstractionModeRefFrame.SubstractRefFrame;
            }
        }

        /// <summary>
        /// Public, unlike ReferenceFrameMode, which is internal.
        /// </summary>
        public SubtractionModeCalculation? CalculationMode
        {
            get
            {
                // Same shape as ReferenceFrameMode: the getter never returns null, and it reports
                // SubtractAbsValue only when the core holds SubstractAbsValue.
                if (SubstractionModeCalculation.SubstractAbsValue == _substractionFilter.CalculationMode)
                    return SubtractionModeCalculation.SubtractAbsValue;
                return SubtractionModeCalculation.SubtractNoAbsValue;
            }
            set
            {
                // Only SubtractAbsValue selects the absolute mode. Null or any other value picks
                // SubstractNoAbsValue, so assigning null and reading back returns
                // SubtractNoAbsValue.
                if (value == SubtractionModeCalculation.SubtractAbsValue)
                    _substractionFilter.CalculationMode = SubstractionModeCalculation.SubstractAbsValue;
                else
                    _substractionFilter.CalculationMode = SubstractionModeCalculation.SubstractNoAbsValue;
            }
        }

        /// <summary>
        /// Starts at 3; read and written on the core directly.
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
        /// Starts at 1024 from the constructor; writes go to the core unchecked.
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
}
