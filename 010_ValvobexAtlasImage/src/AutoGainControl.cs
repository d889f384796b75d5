using System;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The AutoAdjustRegion determines the region which the auto adjust function uses to
    /// calculate the upper and lower temperatures.
    /// </summary>
    public class AutoGainControl
    {
        private readonly ThermalImage _irImage;
        private Rectangle _rec;
        private bool _isAGCEnabled;

        internal AutoGainControl(ThermalImage irImage)
        {
            _irImage = irImage;
            _rec = Rectangle.Empty; 
            _isAGCEnabled = false;  
        }



        /// <summary>
        /// The Rectangle within the image to use for auto adjust
        /// </summary>
        public Rectangle Rectangle
        {
            get 
            {
                // Only frames implementing IAGC carry a region; other frames report
                // Rectangle.Empty.
                IAGC image = _irImage.IrsdkWrapper.Frame as IAGC;
                return (image != null && _irImage.Pipeline != null) ? image.AGCRectangle : Rectangle.Empty;                
            }
            set
            {               

                // Writes reach the frame only while enabled; otherwise the value is kept in _rec
                // for the next enable.
                if (_isAGCEnabled)
                {
                    //only when AGC is enabled, the image will be impacted;

                    IAGC image = _irImage.IrsdkWrapper.Frame as IAGC;
                    if (image != null && _irImage.Pipeline != null)
                    {                        
                        image.AGCRectangle = value;
                        // _rec is updated only if the frame accepted the rectangle, yet Changed is
                        // raised either way.
                        _rec = value;   //record it 
                    }
                    RaiseChangedEvent();     
                }
                else
                {
                    //when AGC is not enabled, just record the value. 
                    _rec = value;
                } 
            }
        }

        /// <summary>
        /// Lower temperature threshold value for auto adjust region
        /// </summary>
        public float LowerThreshold
        {
            get
            {
                float f = 0f;
                // Returns 0 without a pipeline, matching UpperThreshold.
                return (_irImage.Pipeline != null) ? _irImage.Pipeline.LowerThresholdAGC : f;
            }
            set
            {
                if (_irImage.Pipeline != null)
                {
                    _irImage.Pipeline.LowerThresholdAGC = value;
                    // Marks the scale for recomputation so the new threshold takes effect.
                    _irImage.Pipeline.IsScaleDirty = true;
                }
            }
        }

        /// <summary>
        /// Higher temperature threshold value for auto adjust region
        /// </summary>
        public float UpperThreshold
        {
            get
            {
                float f = 0f;
                return (_irImage.Pipeline != null) ? _irImage.Pipeline.UpperThresholdAGC : f;
            }
            set
            {
                if (_irImage.Pipeline != null)
                {
                    _irImage.Pipeline.UpperThresholdAGC = value;
                    // Marks the scale for recomputation so the new threshold takes effect.
                    _irImage.Pipeline.IsScaleDirty = true;
                }
            }
        }

        /// <summary>
        /// Enabling or disabling of auto adjust function for region
        /// </summary>
        public bool IsEnabled
        {
            get 
            {
                IAGC image = _irImage.IrsdkWrapper.Frame as IAGC;
                // Empty AGCRectangle is the only state read as disabled; _isAGCEnabled is not
                // consulted here.
                if (_irImage.Pipeline != null && image != null && image.AGCRectangle == Rectangle.Empty)
                    return false;
                // Returns true without a pipeline or IAGC frame.
                return true;
            }
            set
            {
                if (value)
                {
                    //UI: the checkbox mark is checked 
                    if (_irImage.Pipeline != null)
                    {
                        // With no stored region, defaults to a 40x40 square centred on the image;
                        // for 320x240 that is (140,100,40,40).
                        if (_rec == Rectangle.Empty)
                            _rec = new Rectangle(_irImage.Width / 2 - 20, _irImage.Height / 2 - 20, 40, 40);

                        IAGC image = _irImage.IrsdkWrapper.Frame as IAGC;
                        if (image != null)
                        {
                            // Reapplies the remembered region, so a rectangle set while disabled
                            // is used now.
                            image.AGCRectangle = _rec;
                            _irImage.Scale.IsAutoAdjustEnabled = true;
                        }
                        // Set even when the frame is not IAGC, so later Rectangle writes raise
                        // Changed without reaching any frame.
                        _isAGCEnabled = true;
                    }
                }
                else
                {
                    //UI: the checkbox mark is unchecked 
                    if (_irImage.Pipeline != null && _irImage.IrsdkWrapper != null)
                    {

                        IAGC image = _irImage.IrsdkWrapper.Frame as IAGC;
                        if (image != null)                       
                        {
                            // An empty rectangle is what the IsEnabled getter reads as disabled.
                            image.AGCRectangle = Rectangle.Empty;
                            // Forces the pipeline to rebuild without the region.
                            _irImage.Pipeline.SetDirty(true);
                        }
                        // _rec is kept, so re-enabling restores the last region.
                        _isAGCEnabled = false;
                    }
                
                }
            }
        }

        protected void OnChanged(ScaleChangedEventArgs e)
        {
            EventHandler<ScaleChangedEventArgs> handler = Changed;
            if (handler != null) handler(this, e);
        }

        internal void RaiseChangedEvent()
        {
            // Listeners receive no details and must re-read the region themselves.
            ScaleChangedEventArgs args = ScaleChangedEventArgs.Empty;            
            OnChanged(args);  
        }

        public event EventHandler<ScaleChangedEventArgs> Changed;        
    }
}
