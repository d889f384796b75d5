#pragma warning disable 1591

#region using
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Filters;
using Valvobex.Atlas.Image.Interfaces;


using Valvobex.Cronos.Common;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Filter.Adapter;

using ColorMode = Valvobex.Cronos.IR.Formats.ColorMode;
using CronosFusionMode = Valvobex.Cronos.IR.Formats.FusionMode;
using IColorizationFilter = Valvobex.Cronos.Filter.IColorizationFilter;
using IFilter = Valvobex.Cronos.Filter.IFilter;
using IPixels2 = Valvobex.Cronos.IR.Formats.IPixels2;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;
using Pipeline = Valvobex.Cronos.Filter.Pipeline;
using Rectangle = System.Drawing.Rectangle;

#endregion

namespace Valvobex.Atlas.Image.Fusion
{
    /// <summary>
    /// Maps the public fusion-mode objects onto the decoder's fusion settings and renders the fused
    /// frame. The decoder frame is the single source of truth, and the cached settings objects are
    /// rebuilt from it when cleared.
    /// </summary>
    public class Fusion : IDisposable
    {
        // settings for the stages in the pipeline
        private readonly static Guid IrOnlyId = new Guid("CF2EE429-1C26-43bc-8226-A62F89471F11");
        private readonly static Guid BlendingId = new Guid("AEF08579-87FD-438b-A03C-8B4D3CC3647C");
        private readonly static Guid Pipid = new Guid("87914C1A-A4B3-409a-8239-62F25BF5E98F");
        private readonly static Guid ThermalId = new Guid("5B9017F1-0DBD-4171-BC1E-6B1BC44C6F91");
        private readonly static Guid Msxid = new Guid("1DF3802F-3FC2-4fd8-B9C6-B30658DCAA5A");
        private readonly static Guid DcOnlyId = new Guid("9B1E5B98-678E-406d-9367-F3C8B3C899E5");

        private Pipeline _pipelineHcfFilter;
        private Pipeline _pipelineFusionColorizationFilter;
        //
        private ThermalPipeline _imagePipeline;


        private IFusion FusionImpl
        {
            get { return _irsdk.Frame as IFusion; } 
        }
        private readonly IrsdkWrapper _irsdk;
        private ThermalImage _irImage;

        private bool _isDisposed;

        /// <summary>
        /// Delegate/callback to use for invoking the change visual image event in the calling object
        /// for updating the iridentifier part of the embedded image parameters.
        /// </summary>
        private readonly RaiseImageFusionParameterChangedEventDelegate _fusionParameterChangedEvent;

        /// <summary>
        /// Event raised when an Fusion parameter has been changed.
        /// </summary>
        internal event EventHandler<ImageFusionParametersChangedEventArgs> ImageFusionParameterChanged;

        /// <summary>
        /// Called when a parameter in embedded image parameters has been changed and the event should be fired.
        /// </summary>
        /// <param name="e">The params to send in the event.</param>
        internal virtual void OnImageFusionParameterChanged(ImageFusionParametersChangedEventArgs e)
        {
            // If there are subscribers to the event, fire the event.
            if (ImageFusionParameterChanged != null)
            {
                ImageFusionParameterChanged(this, e);
            }
        }

        private void RaiseImageFusionParameterChangedEvent()
        {//this assumes that the fusionmode changing object is the current one
            var e = new ImageFusionParametersChangedEventArgs();
            OnImageFusionParameterChanged(e);
        }

        private void RaiseImageFusionParameterChangedEvent(FusionMode mode)
        {
            var e = new ImageFusionParametersChangedEventArgs();
            if (mode == Mode)
            {//only new the current fusionmode
                Mode = mode;
            }
            OnImageFusionParameterChanged(e);
        }

        internal Fusion(IrsdkWrapper image, ThermalImage irImage)
        {
            _irImage = irImage;

            _irsdk = image;

            // This delegate is handed to each settings object, so edits made on them raise this
            // class's ImageFusionParameterChanged.
            _fusionParameterChangedEvent = RaiseImageFusionParameterChangedEvent;
        }

        ~Fusion()
        {
            Dispose(false);
        }

        internal void SetPipeline(ThermalPipeline imagePipe)
        {
            _imagePipeline = imagePipe;
        }

        private HighContrastFusionColorizationFilter _highContrastFusionColorizationFilter;
        private FusionColorizationFilter _fusionColorizationFilter;

        internal Pipeline Pipeline
        {
            get
            {
                // insert a HighContrastFusionColorizationFilter or FusionColorizationFilter right after the Colorization filter,  
                // done in this manner to ensure backwards compatability

                // find the current CF filter
                IColorizationFilter cf = _irImage.Pipeline.GetColorizationFilter();
                // remove the CF filter from the image
                _irImage.Pipeline.Remove(cf);

                // Each read of this property swaps the colorization stage again. MSX gets the
                // high-contrast fusion filter and every other mode gets the plain fusion filter.
                // Both instances are created once, reused on later reads and released in Dispose.
                if (Mode is Msx)
                {
                    if (_highContrastFusionColorizationFilter == null)
                        _highContrastFusionColorizationFilter = new HighContrastFusionColorizationFilter();

                    // no CF filter already, add the Msx CF filter (or the old FX filter...)
                    _irImage.Pipeline.Add(_highContrastFusionColorizationFilter);
                }
                else
                {
                    if (_fusionColorizationFilter == null)
                        _fusionColorizationFilter = new FusionColorizationFilter();

                    // no CF filter already, add the FX CF filter (or the old FX filter...)
                    _irImage.Pipeline.Add(_fusionColorizationFilter);
                }

                return _irImage.Pipeline;
            }
        }

        internal Byte[,,] ImageArray
        {
            get
            {
                // direct access to fusion algo, skip pipeline for performance
                if (!IsValid) throw new InvalidOperationException("No fusion data");

                // insert a HighContrastFusionColorizationFilter or FusionColorizationFilter right after the Colorization filter,  
                // done in this manner to ensure backwards compatability
                var pipeline = Pipeline;

                #region try/catch
                try
                {
                    IFrame frame = _irsdk.Frame;
                    Valvobex.Cronos.IR.Formats.IPixels framePixels = frame;
                    if (framePixels != null)
                    {
                        var image = new Byte[framePixels.Height,framePixels.Width,3];
                        Valvobex.Cronos.IR.Formats.IPixels pixelsOut;

                        // The caller's extra filters are converted from Atlas filters to Cronos
                        // core filters, added to the fusion pipeline for this render and removed after it.
                        List<IFilter> newpipeline = new List<IFilter>();
                        if (_imagePipeline != null && _imagePipeline.Count > 0)
                        {
                            foreach (Valvobex.Atlas.Image.Interfaces.IFilter filter in _imagePipeline.GetPipeLine())
                            {
                                newpipeline.Add(FilterAdapter.GetCoreFilter(filter));
                            }
                            pipeline.AddtoPipline(newpipeline);
                        }

                        try
                        {
                            pixelsOut = Pipeline.Run(ref frame);
                        }
                        finally
                        {
                            foreach (IFilter coreFilter in newpipeline)
                                pipeline.Remove(coreFilter);
                        }
                        
                        pixelsOut.LockPixelData();
                        {
                            var counter = 0;
                            // for each row
                            for (var height = 0; height < pixelsOut.Height; height++)
                            {
                                var pixelOffset = 0;
                                // for each pixel

                                for (var width = 0; width < pixelsOut.Width; width++)
                                {
                                    // get the data from the original image
                                    var bValue = Marshal.ReadByte(pixelsOut.PixelData + counter + pixelOffset);
                                    var gValue = Marshal.ReadByte(pixelsOut.PixelData + counter + pixelOffset + 1);
                                    var rValue = Marshal.ReadByte(pixelsOut.PixelData + counter + pixelOffset + 2);
                                    var aValue = Marshal.ReadByte(pixelsOut.PixelData + counter + pixelOffset + 3);
                                    // store it
                                    image[height, width, 0] = rValue;
                                    image[height, width, 1] = gValue;
                                    image[height, width, 2] = bValue;
                                    pixelOffset += 4;
                                }
                                counter += pixelsOut.Stride;
                            }
                            pixelsOut.UnlockPixelData();
                            return image;
                        }
                    }
                            
                    return null;
                }
                catch(Exception)
                {
                    throw new InvalidOperationException("Failed to create array image");
                }
                #endregion
            }
        }

        /// <summary>
        /// RunPipeline allows you to also create the image, note that the image is now locked!
        /// </summary>
        /// <param name="createImage">Set to true to also create the image</param>
        internal Bitmap RunPipeline(bool createImage)
        {
            // direct access to fusion algo, skip pipeline for performance
            if (!IsValid) throw new InvalidOperationException("No fusion data");

            // insert a HighContrastFusionColorizationFilter or FusionColorizationFilter right after the Colorization filter,  
            // done in this manner to ensure backwards compatability
            var pipeline = Pipeline;
           
            #region try/catch
            try
            {
                IFrame frame = _irsdk.Frame;
                Bitmap image = null;
                if (frame != null)
                {
                    Valvobex.Cronos.IR.Formats.IPixels pixelsOut;
                    List<IFilter> newpipeline = new List<IFilter>();
                    if (_imagePipeline != null && _imagePipeline.Count > 0)
                    {
                        foreach (Valvobex.Atlas.Image.Interfaces.IFilter filter in _imagePipeline.GetPipeLine())
                        {
                            newpipeline.Add(FilterAdapter.GetCoreFilter(filter));
                        }
                        pipeline.AddtoPipline(newpipeline);
                    }

                    try
                    {
                        pixelsOut = pipeline.Run(ref frame);
                    }
                    finally
                    {
                        foreach (IFilter coreFilter in newpipeline)
                            pipeline.Remove(coreFilter);
                    }
                    IPixels2 pixels2 = pixelsOut as IPixels2;
                    if (pixels2 != null)
                    {   // Quick path.
                        var tmp = new BitmapPixelsWrapper(pixelsOut.Width, pixelsOut.Height, PixelFormat.BGRA);
                        pixels2.CopyTo(tmp);
                        return tmp.Bitmap;
                    }
                    
                    pixelsOut.LockPixelData();
                    // The pixels are copied out of the locked memory before it is unlocked.
                    // Formats other than BGRA give a null result.
                    if (pixelsOut.PixelFormat == PixelFormat.BGRA)
                    {
                        using (var wrapped = new Bitmap(pixelsOut.Width, pixelsOut.Height, pixelsOut.Stride,
                                                   System.Drawing.Imaging.PixelFormat.Format32bppArgb, pixelsOut.PixelData))
                        {
                            image = new Bitmap(wrapped);
                        }
                    }
                    pixelsOut.UnlockPixelData();
                }
                        
                return image;
            }
            catch(Exception)
            {
                throw new InvalidOperationException("Failed to create bitmap image");
            }
            #endregion
        }

        /// <summary>
        /// return a bitmap with the image based on the current pipeline
        /// </summary>
        internal Bitmap Image
        {
            get { return RunPipeline(true); }
        }

        internal bool IsValid
        {
            // FusionImpl is null when the current frame does not implement IFusion. All
            // decoder-backed members below then throw, so callers check this first.
            get { return FusionImpl != null && FusionImpl.IsValid; }
        }

        /// <summary>
        /// Gets or sets the visual only settings.
        /// </summary>
        /// <value>The visual only settings.</value>
        public VisualOnly VisualOnly
        {
            get
            {
                // The settings are built lazily from the decoder's current color mode and cached
                // until set again.
                return _visualOnly ?? (_visualOnly = GetVisualOnlySettings());
            }
            set
            {
                _visualOnly = value;
                if (_visualOnly != null)
                {
                    RaiseImageFusionParameterChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensor only settings.
        /// </summary>
        /// <value>The sensor only settings.</value>
        public ThermalOnly ThermalOnly
        {
            get
            {
                // Unlike the other modes, this one reads nothing from the decoder.
                return _thermalOnly ?? (_thermalOnly = new ThermalOnly());
            }
            set
            {
                _thermalOnly = value;
                if (_thermalOnly != null)
                {
                    RaiseImageFusionParameterChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the msx settings.
        /// </summary>
        /// <value>The msx settings.</value>
        public Msx Msx
        {
            get { return _msx ?? (_msx = GetMsxSettings()); }
            set
            {
                _msx = value;
                if (_msx != null)
                {
                    RaiseImageFusionParameterChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the picture in picture settings.
        /// </summary>
        /// <value>The picture in picture settings.</value>
        public PictureInPicture PictureInPicture
        {
            get
            {
                // UpdatePictureInPicture sets this flag so the next read discards the cached
                // settings and rebuilds them from the decoder's current region.
                if (_updatePIP)
                {
                    _updatePIP = false;
                    _pictureInPicture = null;
                }
                return _pictureInPicture ?? (_pictureInPicture = GetPictureInPictureSettings());
            }
            set
            {
                _pictureInPicture = value;
                if (_pictureInPicture != null)
                {
                    RaiseImageFusionParameterChangedEvent();
                }
            }
        }

        internal void UpdatePictureInPicture()
        {
            _updatePIP = true; 
        }

        /// <summary>
        /// Gets the thermal fusion above settings.
        /// </summary>
        /// <value>The thermal fusion above settings.</value>
        public ThermalFusionAbove ThermalFusionAbove { get; private set; }

        /// <summary>
        /// Gets the thermal fusion below settings.
        /// </summary>
        /// <value>The thermal fusion below settings.</value>
        public ThermalFusionBelow ThermalFusionBelow { get; private set; }

        /// <summary>
        /// Gets the thermal fusion interval settings.
        /// </summary>
        /// <value>The thermal fusion interval settings.</value>
        public ThermalFusionInterval ThermalFusionInterval { get; private set; }

        /// <summary>
        /// Gets or sets the blending level to use when fusion is running in VisualOnly or ThermalOnly mode.
        /// </summary>
        /// <value>The blending level.</value>
		public Blending Blending
		{
			get { return _blending ?? (_blending = GetBlendingSettings()); }
		    set
		    {
		        _blending = value;
                if (_blending != null)
                {
                    RaiseImageFusionParameterChangedEvent();
                }
		    }
		}

        /// <summary>
        /// Gets or sets the fusion mode.
        /// </summary>
        /// <value>The mode.</value>
        public FusionMode Mode
        {
            get
            {
                return _fusionMode;
            }
            set
            {
                // Null is rejected before any decoder state is touched.
                _fusionMode = value ?? throw new InvalidOperationException("Null is not a valid Fusion mode.");
                // Dispatch goes by runtime type and the first match wins. A settings type that
                // derives from an earlier type in this chain would be applied as that earlier
                // type.
                if (_fusionMode is ThermalOnly)
                    SetThermalOnly();
                else if (_fusionMode is VisualOnly)
                    SetVisualOnly(_fusionMode as VisualOnly);
                else if (_fusionMode is Blending)
                    SetBlending(_fusionMode as Blending);
                else if (_fusionMode is Msx)
                    SetMSX(_fusionMode as Msx);
                else if (_fusionMode is ThermalFusionAbove)
                    SetThermalFusionAbove(_fusionMode as ThermalFusionAbove);
                else if (_fusionMode is ThermalFusionBelow)
                    SetThermalFusionBelow(_fusionMode as ThermalFusionBelow);
                else if (_fusionMode is ThermalFusionInterval)
                    SetThermalFusionInterval(_fusionMode as ThermalFusionInterval);
                else if (_fusionMode is PictureInPicture)
                    SetPictureInPicture(_fusionMode as PictureInPicture);
                else
                    throw new InvalidOperationException("Unknown Fusion mode.");

                // VisualImage sets _silent so its temporary mode switches raise no event.
                if (!_silent)
                    RaiseImageFusionParameterChangedEvent();
            }
        }



        /// <summary>
        /// see Registration
        /// </summary>
        public int PanX
        {
            get { return (int)FusionImpl.PanX; }
            set
            {
                // The cast to short wraps values outside -32768..32767; for example, 40000 is
                // stored as -25536.
                FusionImpl.PanX = (short) value;
                RaiseImageFusionParameterChangedEvent();
            }
        } 

        /// <summary>
        /// see Registration
        /// </summary>
        public int PanY
        {
            get { return (int)FusionImpl.PanY; }
            set
            {
                // Same short truncation as PanX.
                FusionImpl.PanY = (short)value;
                RaiseImageFusionParameterChangedEvent();
            }
        }

        /// <summary>
        /// see Registration
        /// </summary>
        public double Rotation
        {
            get { return FusionImpl.Rotation; }
            set
            {
                FusionImpl.Rotation = value;
                RaiseImageFusionParameterChangedEvent();
            }
        }
        
        // called from ThermalImage when the image has been parsed to transfer the fusion setting from it to this class
        internal void LoadFusionSettingsFromImage()
        {
            if (!IsValid)
                return;

            // start a new from scratch
            VisualOnly = null;
            ThermalOnly = null;
            Msx = null;
            PictureInPicture = null;
            Blending = null;

            // update private members
            InitThermalFusion();

            // figure out what kind of fusion settings are used
            CronosFusionMode decoderMode = FusionImpl.Mode;
            FusionLevelSpanMode levelSpanMode = FusionImpl.LevelSpanMode;

            // _fusionMode is assigned directly so nothing is written back to the decoder and no
            // event is raised. Thermal mode with span None means Blending when the decoder has
            // blending on, and VisualOnly otherwise. PictureInPicture is chosen whatever the span
            // mode is. Every other combination maps to Msx.
            if (decoderMode == CronosFusionMode.Thermal && levelSpanMode == FusionLevelSpanMode.Thermal)
                _fusionMode = ThermalOnly;
            else if (decoderMode == CronosFusionMode.Thermal && levelSpanMode == FusionLevelSpanMode.None)
                if (decoderMode == CronosFusionMode.Thermal && FusionImpl.UseBlending)
                    _fusionMode = Blending;
                else
                    _fusionMode = VisualOnly;
            else if (decoderMode == CronosFusionMode.Thermal && levelSpanMode == FusionLevelSpanMode.Above)
                _fusionMode = ThermalFusionAbove;
            else if (decoderMode == CronosFusionMode.Thermal && levelSpanMode == FusionLevelSpanMode.Below)
                _fusionMode = ThermalFusionBelow;
            else if (decoderMode == CronosFusionMode.Thermal && levelSpanMode == FusionLevelSpanMode.Interval)
                _fusionMode = ThermalFusionInterval;
            else if (decoderMode == CronosFusionMode.PictureInPicture)
                _fusionMode = PictureInPicture;
            else
                _fusionMode = Msx;
        }

        private void SetThermalOnly()
        {
            // ThermalOnly is identified on load by Thermal mode together with the Thermal level
            // span.
            FusionImpl.UseBlending = false;
            FusionImpl.Mode = CronosFusionMode.Thermal;
            FusionImpl.LevelSpanMode = FusionLevelSpanMode.Thermal;
        }

        private void SetVisualOnly(VisualOnly fusionVisualSettings)
        {
            FusionImpl.Mode = CronosFusionMode.Thermal;
            FusionImpl.LevelSpanMode = FusionLevelSpanMode.None;
            FusionImpl.UseBlending = false;
            // Any color other than BlackAndWhite maps to the thermal palette.
            FusionImpl.ColorMode = fusionVisualSettings.Color == VisualColorMode.BlackAndWhite ? ColorMode.Bw : ColorMode.Thermal;
        }

        private VisualOnly GetVisualOnlySettings()
        {
            var value = new VisualOnly(FusionImpl.ColorMode == ColorMode.Bw ? VisualColorMode.BlackAndWhite : VisualColorMode.Palette);
            value.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
            return value;
        }

        private void SetMSX(Msx settings)
        {
            FusionImpl.Mode = CronosFusionMode.Msx;
            // Alpha is narrowed from double to float for the decoder.
            FusionImpl.Alpha = (float) settings.Alpha;
        }

        private Msx GetMsxSettings()
        {
            var value = new Msx(FusionImpl.Alpha);
            value.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
            return value;
        }

        private void SetThermalFusion(ThermalFusion fusionSettings)
        {
            FusionImpl.Mode = CronosFusionMode.Thermal;
            FusionImpl.ColorMode = fusionSettings.Color == VisualColorMode.BlackAndWhite ? ColorMode.Bw : ColorMode.Thermal;
            FusionImpl.LevelSpanMode = fusionSettings.LevelSpanMode;
            // LevelSpanMode is written before SetThreshold, and both Min and Max are always passed
            // whatever the span mode is.
            FusionImpl.SetThreshold(fusionSettings.LevelSpanMode, fusionSettings.Min, fusionSettings.Max);
            FusionImpl.UseBlending = fusionSettings.UseBlending;
            FusionImpl.Blending = fusionSettings.Blending;
        }

        private void SetThermalFusionAbove(ThermalFusionAbove fusionSettings)
        {

            SetThermalFusion(fusionSettings);

        }

        private void SetThermalFusionBelow(ThermalFusionBelow fusionSettings)
        {
            SetThermalFusion(fusionSettings);

        }

        private void SetThermalFusionInterval(ThermalFusionInterval fusionSettings)
        {

            SetThermalFusion(fusionSettings);
        }

        private IScale Scale
        {
            get { return _irsdk.Frame as IScale; }
        }

        private void InitThermalFusion()
        {
            // get the current values in the Alo, to use when initializing the levelspan classes
            var colorMode = FusionImpl.ColorMode == ColorMode.Bw ? VisualColorMode.BlackAndWhite : VisualColorMode.Palette;
            bool useBlend = FusionImpl.UseBlending;
            double blend = FusionImpl.Blending;

            // calculate somethings for the ThermalFusionInterval and ThermalFusionBelow
            var min = Scale.Min;
            var max = Scale.Max;
            var diff = max - min;
            // Example: with Scale Min 20 and Max 40, diff becomes 20*0.4/2 = 4. That gives above =
            // 24 and below = 36, so each default lies 20% of the range in from its end.
            diff = (diff*0.4f)/2;  // take the middle 40 percent as the default levelspan and divide by two because we need half up top and half down low
            var above = min + diff;
            var below = max - diff;

            CronosFusionMode m = FusionImpl.Mode;
            FusionLevelSpanMode r = FusionImpl.LevelSpanMode;
			// is ThermalFusionAbove 
            if (m == CronosFusionMode.Thermal &&
                r == FusionLevelSpanMode.Above)
                ThermalFusionAbove = new ThermalFusionAbove((double) FusionImpl.ThresholdMin, colorMode, useBlend, blend);
            else
                ThermalFusionAbove = new ThermalFusionAbove(above, colorMode, useBlend, blend);

            // is ThermalFusionBelow
            if (m == CronosFusionMode.Thermal &&
                r == FusionLevelSpanMode.Below)
                ThermalFusionBelow = new ThermalFusionBelow((double) FusionImpl.ThresholdMax, colorMode, useBlend, blend);
            else
                ThermalFusionBelow = new ThermalFusionBelow(below, colorMode, useBlend, blend);

            // is ThermalFusionInterval
            if (m == CronosFusionMode.Thermal &&
                r == FusionLevelSpanMode.Interval)
                ThermalFusionInterval = new ThermalFusionInterval((double) FusionImpl.ThresholdMin, (double) FusionImpl.ThresholdMax, colorMode, useBlend, blend);
            else
                ThermalFusionInterval = new ThermalFusionInterval(above, below, colorMode, useBlend, blend);

            // set callback so that the callee gets and update of the embedded image parameter string 
            // after each change of the fusion settings
            ThermalFusionAbove.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
            ThermalFusionBelow.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
            ThermalFusionInterval.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
        }

        private void SetPictureInPicture(PictureInPicture settings)
        {
            FusionImpl.Mode = CronosFusionMode.PictureInPicture;
            FusionImpl.ColorMode = settings.Color == VisualColorMode.BlackAndWhite ? ColorMode.Bw : ColorMode.Thermal;
            FusionImpl.RegionOfInterest = settings.Area;
            FusionImpl.UseBlending = settings.UseBlending;
            FusionImpl.Blending = settings.Blending;


        }
        internal  void ApplyPIP()
        {
            // Only the region is pushed. Color and blending stay as the decoder already has them.
            FusionImpl.RegionOfInterest = PictureInPicture.Area;
        }
        private PictureInPicture GetPictureInPictureSettings()
        {
            var roi = FusionImpl.RegionOfInterest;
            var color = FusionImpl.ColorMode == ColorMode.Bw ? VisualColorMode.BlackAndWhite : VisualColorMode.Palette;

            // if invalid roi, use default
            if (roi.Width == 0 ||
                roi.Height == 0 ||
                roi.Left < 0 ||
                roi.Left + roi.Width >= _irsdk.Frame.Width ||
                roi.Top < 0 ||
                roi.Top + roi.Height >= _irsdk.Frame.Height)
            {
                roi = new Rectangle(
                    _irsdk.Frame.Width / 2 - _irsdk.Frame.Width / 4,
                    _irsdk.Frame.Height / 2 - _irsdk.Frame.Height / 4,
                    _irsdk.Frame.Width / 2,
                    _irsdk.Frame.Height / 2);
            }

            var value = new PictureInPicture(roi, color, FusionImpl.UseBlending, FusionImpl.Blending);
            value.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
            return value;
        }

        private void SetBlending(Blending settings)
        {
            FusionImpl.Mode = CronosFusionMode.Thermal;
            FusionImpl.LevelSpanMode = FusionLevelSpanMode.None;
            FusionImpl.UseBlending = true;
            // Blending always enables UseBlending and clears the level span, which is what
            // LoadFusionSettingsFromImage reads back as Blending.
            FusionImpl.ColorMode = settings.Color == VisualColorMode.BlackAndWhite ? ColorMode.Bw : ColorMode.Thermal;
            FusionImpl.Blending = settings.Level;

        }

        private Blending GetBlendingSettings()
        {
            var color = FusionImpl.ColorMode == ColorMode.Bw ? VisualColorMode.BlackAndWhite : VisualColorMode.Palette;
            var value = new Blending(FusionImpl.Blending, color);
            value.SetRaiseImageFusionParameterChangedEventDelegate(_fusionParameterChangedEvent);
            return value;
        }

        /// <summary>
        /// Create a one time only image, the fusion mode type is not permanently changed. This is a read only image.
        /// </summary>
        /// <returns>System.Drawing.Bitmap.</returns>
        public Bitmap VisualImage
        {
            get
            {
                if (!IsValid) return null;
                // The mode is switched to VisualOnly only for this render and then set back.
                // _silent keeps both switches from raising events. The finally block clears the
                // flag even when rendering fails, and a failure returns null.
                _silent = true;
                try
                {
                    var currentMode = Mode;
                    Mode = VisualOnly;
                    var img = Image;
                    // Reassigning the previous mode writes its settings back to the decoder.
                    Mode = currentMode;
                    return img;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    _silent = false;
                }
            }
        }
        #region dispose
        /// <summary>Releases unmanaged and - optionally - managed resources</summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases unmanaged and - optionally - managed resources</summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; 
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._isDisposed)
            {
                // Get rid of managed resources
                if (disposing)
                {
                    if (_highContrastFusionColorizationFilter != null)
                    {
                        _highContrastFusionColorizationFilter.Dispose();
                        _highContrastFusionColorizationFilter = null;
                    }
                    if (_fusionColorizationFilter != null)
                    {
                        _fusionColorizationFilter.Dispose();
                        _fusionColorizationFilter = null;
                    }
                }
                this._isDisposed = true;
            }
        }
        
        #endregion
        private VisualOnly _visualOnly;
        private ThermalOnly _thermalOnly;
        private Msx _msx;
        private PictureInPicture _pictureInPicture;
        private bool _updatePIP;
        private Blending _blending;
        private FusionMode _fusionMode;
        private bool _silent;
    }
}
#pragma warning restore 1591
