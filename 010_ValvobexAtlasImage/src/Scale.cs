using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Filter;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The object that manages the scale of a thermal image.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Scale : IDisposable
    {
        private readonly IrsdkWrapper _irsdk;

        private readonly ThermalImage _irImage;

        private bool _gfscale;

        /// <summary>
        /// Lets you specify the minimum and maximum for the scale, following the internal rules of the scale.
        /// </summary>
        /// <remarks>
        /// If there is a color scale available, then the range can be any value.
        /// </remarks>
        /// <value>
        /// The range of the scale with minimum and maximum values.
        /// </value>
        public Range<double> Range
        {
            // A new Range is built on every read from the frame's current min and max, so changing
            // the returned object does not change the scale.
            get
            {
                return new Range<double>(Min, Max);
            }
            set
            {
                // A null range is rejected before any change is made, so the scale and the
                // pipeline stay as they were.
                if (value == null)
                {
                    throw new InvalidOperationException("Range is null");
                }

                Set(value.Minimum, value.Maximum);
            }
        }

        /// <summary>
        /// The span, which is the difference between the maximum and the minimum of the scale.
        /// </summary>
        /// <remarks>
        /// If you increase the span of the scale, the minimum is reduced and the maximum is increased.
        /// If you reduce the span, the minimum is increased and the maximum is reduced. 
        /// This operation is done internally from the value you send in to the property.
        /// </remarks>
        /// <value>The span of the scale.</value>
        public double Span
        {
            get
            {
                return Range.Maximum - Range.Minimum;
            }
            set
            {
                // Keeps the level fixed and sets min and max around it. Example: level 30 and span
                // 10 give 25 to 35.
                var halfSpan = value / 2.0;
                // Level is read before Set, because Set changes Min and Max, and Level is derived
                // from them.
                var level = Level;

                Set(level - halfSpan, level + halfSpan);
            }
        }

        /// <summary>
        /// The level, which is the average of the minimum and the maximum of the scale.
        /// </summary>
        /// <remarks>
        /// This operation affects both the minimum and maximum values of the scale simultaneously, reducing or increasing the values.
        /// </remarks>
        /// <value>The level of the scale.</value>
        public double Level
        {
            get
            {
                // Level is the midpoint. Example: min 20 and max 40 give 20 + 20 / 2 = 30.
                return Range.Minimum + ((Span) / 2.0);
            }
            set
            {
                // Keeps the current span and moves both ends. Example: span 20 and level 50 give
                // 40 to 60.
                double halfLevel = Span / 2.0;
                Set(value - halfLevel, value + halfLevel);
            }
        }

        private double Min { get { return _scale.Min; } }
        private double Max { get { return _scale.Max; } }
 
        /// <summary>
        /// Every min and max change goes through here. The frame scale and the pipeline limits must
        /// be set together, or the rendered image would use other limits than the reported Range.
        /// </summary>
        private void Set(double min, double max)
        {
            try
            {
                _scale.Set(min, max);

                // Turns off the pipeline's own limit calculation, so it uses the manual limits set
                // below and does not overwrite them on the next run.
                _irImage.Pipeline.CalculateScaleLimits = false;
                _irImage.Pipeline.ScaleMax = max;
                _irImage.Pipeline.ScaleMin = min;

                RaiseMinMaxChangedEvent();
            }
            catch (Exception)
            {
                // Any failure in the frame, the pipeline or the event handlers is reported as this
                // one exception, and the original exception is not kept. A change may be partly
                // applied at this point.
                throw new InvalidOperationException("Failed to set scale min and max");
            }
        }

        /// <summary>
        /// Null when the frame does not implement IScale2. The members that use it then throw
        /// NullReferenceException.
        /// </summary>
        private IScale2 _scale2
        {
            get
            {
                return _irsdk.Frame as IScale2;
            }
        }

        /// <summary>
        /// Read from the frame on each access, so it follows whichever frame the wrapper holds at
        /// that moment.
        /// </summary>
        private IScale _scale
        {
            get
            {
                return _irsdk.Frame as IScale;
            }
        }

        [Obsolete("Replaced with AutoGainControl.", true)]
        public AutoGainControl AutoAdjustRegion
        {
            get
            {
                return AutoGainControl;
            }
            set
            {
                AutoGainControl = value;
            }
        }

        /// <summary>
        /// Gets the auto gain controller.
        /// </summary>
        public AutoGainControl AutoGainControl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the AutoAdjust function of the Scale object is enabled.
        /// </summary>
        /// <value>
        /// true if auto adjust is enabled; otherwise, false.
        /// </value>
        public bool IsAutoAdjustEnabled
        {
            get
            {
                return _scale.ScaleType == ScaleType.AutoAdjust;
            }
            set
            {
                // The scale type and the pipeline's limit calculation are switched together, so
                // auto adjust also drives the pipeline limits and manual mode freezes them.
                if (value)
                {
                    _scale.Set(ScaleType.AutoAdjust);
                    _irImage.Pipeline.CalculateScaleLimits = true;
                }
                else
                {
                    _scale.Set(ScaleType.Manual);
                    _irImage.Pipeline.CalculateScaleLimits = false;
                }

                // Raises Changed, which also raises ScaleImageChanged, and then MinMaxChanged,
                // because the limits may move when the mode changes.
                RaiseChangedEvent();
                RaiseMinMaxChangedEvent();
            }
        }

        public bool SetGFScale
        {
            get
            {
                return _gfscale;
            }
            set
            {
                // The flag is written to the frame as metadata before the local copy is updated,
                // so a failing write leaves _gfscale unchanged.
                var el = new XElement("GFScale");
                el.SetAttributeValue("GFScale", value);
                _irsdk.Frame.SetMetaData(el);
                _gfscale = value;
            }
        }

        /// <summary>
        /// Gets the range used for auto adjust.
        /// </summary>
        /// <value>
        /// The auto adjust range.
        /// </value>
        public Range<double> AutoAdjust
        {
            get
            {
                return new Range<double>(AutoAdjustMin, AutoAdjustMax);
            }
        }

        /// <summary>
        /// Each accessor calls GetAutoAdjustMinMax separately, so reading AutoAdjust queries the
        /// frame twice.
        /// </summary>
        private double AutoAdjustMin
        {
            get
            {
                double min;
                double max;
                _scale2.GetAutoAdjustMinMax(out min, out max);

                return min;
            }
        }

        private double AutoAdjustMax
        {
            get
            {
                double min;
                double max;
                _scale2.GetAutoAdjustMinMax(out min, out max);

                return max;
            }
        }

        /// <summary>
        /// Gets an image of the color scale of the image.
        /// </summary>
        /// <value>
        /// The bitmap image that represents the color scale.
        /// </value>
        public Bitmap Image
        {
            get
            {
                try
                {
                    Bitmap bitmap = null;
                    // With a pipeline, the scale picture comes from it. If it has none yet, the
                    // pipeline is run once on the current frame to produce one.
                    if (_irImage.Pipeline != null)
                    {
                        if (_irImage.Pipeline.ScaleRepresentation != null)
                        {
                            // A copy is returned, so the caller owns the bitmap and must dispose
                            // it.
                            bitmap = new Bitmap(_irImage.Pipeline.ScaleRepresentation);
                        }
                        else
                        {
                            var frame = _irsdk.Frame;
                            _irImage.Pipeline.Run(ref frame, false);
                            bitmap = new Bitmap(_irImage.Pipeline.ScaleRepresentation);
                        }
                    }
                    else
                    {
                        // Without a pipeline, a 1 by N bitmap is built from the palette. When the
                        // frame has no palette, null is returned.
                        if (_irsdk.Frame is IPalette)
                        {
                            var palette = _irsdk.Frame as IPalette;
                            bitmap = new Bitmap(1, palette.PaletteColors.Count, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            for (int i = 0; i < palette.PaletteColors.Count; i++)
                            {
                                var color = System.Drawing.Color.FromArgb(
                                    palette.PaletteColors[i].R, 
                                    palette.PaletteColors[i].G, 
                                    palette.PaletteColors[i].B);

                                // The palette is written bottom to top, so the first entry ends up
                                // at the bottom row. Example: with 256 colors, entry 0 goes to row
                                // 255.
                                bitmap.SetPixel(
                                    0, 
                                    palette.PaletteColors.Count - 1 - i, 
                                    System.Drawing.Color.FromArgb(255, color.R, color.G, color.B));
                            }
                        }
                    }
                    
                    return bitmap;
                }
                catch (Exception)
                {
                }

                // Reached only when an exception was caught above; every other path returns
                // earlier.
                throw new InvalidOperationException("Failed to create scale bitmap.");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use underflow and overflow colors].
        /// </summary>
        /// <value>
        /// true if [use underflow and overflow colors]; otherwise, false.
        /// </value>
        public bool UseUnderflowAndOverflowColors
        {
            get
            {
                return _scale2.UseUnderflowAndOverflowColors;
            }
            set
            {
                _scale2.UseUnderflowAndOverflowColors = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use below and above span colors].
        /// </summary>
        /// <value>
        /// true if [use below and above span colors]; otherwise, false.
        /// </value>
        public bool UseBelowAndAboveSpanColors
        {
            get
            {
                return _scale2.UseBelowAndAboveSpanColors;
            }
            set
            {
                _scale2.UseBelowAndAboveSpanColors = value;
            }
        }

        internal Pipeline Pipeline
        {
            get; set;
        }

        internal Scale(IrsdkWrapper image, ThermalImage irImage)
        {
            _irsdk = image;
            _irImage = irImage;
            _gfscale = false;
            AutoGainControl = new AutoGainControl(irImage);
            AutoGainControl.Changed += AutoGainControl_Changed;
        }

        /// <summary>
        /// Copy settings from a scale to a new instance.
        /// </summary>
        /// <param name="src"></param>
        public void Copy(Scale src)
        {
            // Range is set before the auto adjust flag, so a source in auto mode ends up in auto
            // mode again after its limits were copied.
            Range = src.Range;
            IsAutoAdjustEnabled = src.IsAutoAdjustEnabled;
            UseBelowAndAboveSpanColors = src.UseBelowAndAboveSpanColors;
            UseUnderflowAndOverflowColors = src.UseUnderflowAndOverflowColors;
        }

        private void AutoGainControl_Changed(object sender, ScaleChangedEventArgs e)
        {
            RaiseChangedEvent();
        }

        /// <summary>
        /// Occurs when a property value has changed for the Scale.
        /// </summary>
        public event EventHandler<ScaleChangedEventArgs> Changed;

        protected void OnChanged(ScaleChangedEventArgs e)
        {
            var handler = Changed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Occurs when the representation of the scale has changed.
        /// </summary>
        public event EventHandler<ScaleChangedEventArgs> ScaleImageChanged;
        
        protected void OnScaleImageChange(ScaleChangedEventArgs e)
        {
            var handler = ScaleImageChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Occurs when the minumum and maximum of the scale has changed.
        /// </summary>
        internal event EventHandler<ScaleChangedEventArgs> MinMaxChanged;

        protected void OnMinMaxChanged(ScaleChangedEventArgs e)
        {
			var handler = MinMaxChanged;
			if (handler != null)
			{
				handler(this, e);
			}
        }

        /// <summary>
        /// A general change also marks the scale picture as changed, so listeners redraw it.
        /// </summary>
        void RaiseChangedEvent()
        {
            var e = ScaleChangedEventArgs.Empty;
            OnChanged(e);
            InvalidateImage();
        }

        void RaiseMinMaxChangedEvent()
        {
            var e = ScaleChangedEventArgs.Empty;
            OnMinMaxChanged(e);
        }

        internal void Invalidate()
        {
        }

        internal void InvalidateImage()
        {
            var e = ScaleChangedEventArgs.Empty;
            OnScaleImageChange(e);
        }

        public void Dispose()
        {
            // Unhooks from AutoGainControl so that it does not keep this instance alive through
            // its event.
            AutoGainControl.Changed -= AutoGainControl_Changed;
        }
    }
}
