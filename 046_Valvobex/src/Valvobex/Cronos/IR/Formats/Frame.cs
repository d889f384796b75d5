/*
 * Frame combines one infrared frame's radiometry, palette, isotherms, alarms, measurements,
 * fusion, GPS, deltas, markers, segmentation tools and external sensor metadata behind a long list
 * of interfaces. Most members pass straight through to a helper object held in a field. Some
 * helpers are expected to be assigned through the internal properties before use, and others
 * (palette, isotherms, sensors, alarms, markers, deltas) are created the first time a public
 * getter reads them. Alarm methods tie alarms to isotherms and clamp each alarm threshold between
 * the output values of the underflow and overflow signals. External sensor readings are written to
 * XML with SI prefixes. Disposal runs the native path and then the managed path, which clears
 * metadata and histogram arrays once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.Common;
using Valvobex.Cronos.Isotherms;
using Valvobex.Cronos.Measurements;
using Valvobex.Cronos.SegmentationTools;
using Valvobex.IRSdk;
using Valvobex.IRSdk.IO;
using Valvobex.IRSdk.IO.Exif;
using Valvobex.Utilities;
using IR = Valvobex.Cronos.IR;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using IRImage = Valvobex.IRSdk.IImage;
using IRSignal = Valvobex.IRSdk.ISignal;
using Exif = Valvobex.IRSdk.IO.Exif.IExif;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Drawing.Imaging;



namespace Valvobex.Cronos.IR.Formats
{
    public partial class Frame : IFrame,
         IRadiometric3,
         IRadiometricData2,
         IScale3,
         IPalette2,
         IIsotherms,
         IHistogram,
         IAnnotations,
         IMeasurements,
         IExternalSensors2,
         IFusion,
         IAlarms,
         IGPS,
         IDeltas,
         IMarkers,
         ISegmentationTools,
         ISketch,
         IExif,
         IRotate,
        ISuperResolution2,
        IImageArray,
         IAGC,
         ICompassInfo,
         IReplaceSignalValues,
         IZoomSettings,
         ITriggerSettings,
         IFov,
         IAreaDistance,
         IDisposable
    {
        #region IFrame Members



        /// <summary>
        /// Backing store for the IZoomSettings PanX value. The setter casts the incoming double to
        /// int, which truncates toward zero, so 2.9 is stored as 2 and -2.9 as -2.
        /// </summary>
        public int _panx;
        /// <summary>
        /// Backing store for the IZoomSettings PanY value, truncated to int in the same way as
        /// _panx.
        /// </summary>
        public int _pany;

        /// <summary>
        /// Set by Clear in its finally block. After that, any further Clear call skips the
        /// teardown, even when the first one threw part way through.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Returned by Index, which has no setter.
        /// </summary>
        private int _frameIndex;
        /// <summary>
        /// Clear(true) releases these two XML elements and sets them to null.
        /// </summary>
        private XElement _frameMetaData;
        private XElement _unitsAvailable;

       
        /// <summary>
        /// Stored and returned as given by CommonFrameSettings, with no null check and no copy.
        /// </summary>
        private ICommonFrameSettings _commonFrameSettings;

        public virtual ICommonFrameSettings CommonFrameSettings
        {
            set
            {
                _commonFrameSettings = value;
            }
            get
            {
                return _commonFrameSettings;
            }
        }


        /// <summary>
        /// Read-only position of this frame, taken from _frameIndex.
        /// </summary>
        public virtual int Index
       
        {
            get
            {
              
                return _frameIndex;
            }
        }

        /// <summary>
        /// Write lock, delegated to _sync. _sync must be assigned before any of the four lock
        /// methods is called, or the call throws NullReferenceException. Each call here should be
        /// matched by UnlockWrite.
        /// </summary>
        public virtual void LockWrite()
        {
           

            _sync.LockWrite();
         
        }

        /// <summary>
        /// Releases the lock taken by LockWrite.
        /// </summary>
        public virtual  void UnlockWrite()
        {
          
            _sync.UnlockWrite();
           
        }

        /// <summary>
        /// Plain lock delegated to _sync, to be matched by Unlock.
        /// </summary>
        public virtual  void Lock()
        {
           

            _sync.Lock();
        }

         /// <summary>
         /// Releases the lock taken by Lock.
         /// </summary>
         public virtual void Unlock()
         {
        

             _sync.Unlock();
             
         }


         /// <summary>
         /// Locks only an attached external pixel source. With nothing attached this method and
         /// UnlockPixelData do nothing, so callers need not check first.
         /// </summary>
         public virtual void LockPixelData()
         {
             if (_externalPixels != null)
                 _externalPixels.LockPixelData();
         }
      
         /// <summary>
         /// Counterpart of LockPixelData. It is a no-op when no pixels are attached.
         /// </summary>
         public virtual void UnlockPixelData()
         {
             if (_externalPixels != null)
                _externalPixels.UnlockPixelData();

            
         }

         /// <summary>
         /// Replaces the external pixel source and marks the histogram dirty, because counts
         /// computed from earlier pixels no longer match. Fusion gets the same pixels when a fusion
         /// helper exists, so the blended view follows the new data.
         /// </summary>
         public virtual void Attach(IPixels pix)
         {
             _externalPixels = pix;
             _histogramDirty = true;

             if (_fusion != null)
             {
                 _fusion.AttachPixels(pix);

             }
           
         }

         /// <summary>
         /// Drops the external pixel source, marks the histogram dirty and detaches fusion from the
         /// pixels, mirroring Attach.
         /// </summary>
         public virtual void Detach()
         {
             _externalPixels = null;
             _histogramDirty = true;

             if (_fusion != null)
             {
                 _fusion.DetachPixels();

             }
         }
         

         /// <summary>
         /// Managed half of disposal, reached from Dispose(true) after DisposeUnmanaged.
         /// Clear(true) drops the XML metadata and histogram arrays, and suppressing finalization
         /// stops the finalizer path from running later.
         /// </summary>
         private void DisposeManaged()
         {
         	Clear(true);
         	GC.SuppressFinalize(this);
         }

        #endregion

        #region IRadiometric Members



        /// <summary>
        /// Reads and writes the difference flag on the attached radiometric source. Without a
        /// source the getter reports false and the setter discards the value.
        /// </summary>
        public virtual bool IsDiff
        {
#pragma warning disable 1591
           // U1 marshals the bool as a single byte for interop callers.
           [return: MarshalAsAttribute(UnmanagedType.U1)] get
            {
                if (_externalRadiometric != null)
                    return _externalRadiometric.IsDiff;
                else
                    return false;
            }
           [param: MarshalAsAttribute(UnmanagedType.U1)] set
           {
               if (_externalRadiometric != null)
                   _externalRadiometric.IsDiff = value;
           }
#pragma warning restore 1591
        }

        /// <summary>
        /// Fixed at -1 here, as is MaxHisto. Callers cannot use these two to find histogram bounds.
        /// </summary>
        public virtual int MinHisto
        {
            get
            {
                return -1;
            }
        }

        public virtual  int MaxHisto
        {
            get
            {

                return -1;
            }
        }
        /// <summary>
        /// Statistics come only from an attached radiometric source. Without one this throws
        /// NotImplementedException, so callers must call IRadiometric_Attach first.
        /// </summary>
        public virtual StatisticsValues GetStatistics(Rectangle rect, System.IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters)
        {
            if (_externalRadiometric != null)
                return _externalRadiometric.GetStatistics(rect, mask, maskRoi, maskStride, objectParameters);
            else
                throw new NotImplementedException();


        }

        /// <summary>
        /// Returns one double per pixel of rect, so a 4 by 3 rectangle yields 12 values. With an
        /// external source it reads IRValue records and copies each Value field. Otherwise the ref
        /// overload fills the array. A rectangle with a negative width or height makes the array
        /// size negative, and the allocation throws OverflowException.
        /// </summary>
        public virtual double[] GetValues(Rectangle rect)
        {
            double[] values = null;

            values = new double[rect.Width * rect.Height];

            if (_externalRadiometric != null)
            {
                // A temporary buffer the same size as values, because the external source fills
                // IRValue records rather than doubles.
                IRValue[] irvalues = new IRValue[rect.Width * rect.Height];
                _externalRadiometric.GetValues(rect, irvalues);
                for (int i = 0; i < irvalues.Length; i++)
                {
                    double d = irvalues[i].Value;
                    values[i] = d;
                }
                return values;

            }
            else
            {
                // The ref overload is called with a null third argument and IntPtr.Zero as the
                // fourth.
                GetValues(ref values, rect, null, IntPtr.Zero);
            }

            return values;
        }

        /// <summary>
        /// Stores the source used by IsDiff, GetStatistics and GetValues. A later call replaces it.
        /// </summary>
        public virtual void IRadiometric_Attach(IRadiometric rad)
        {
            _externalRadiometric = rad;
        }

        /// <summary>
        /// Clears the radiometric source. After this, GetStatistics throws and IsDiff reads false.
        /// </summary>
        public virtual void IRadiometric_Detach()
        {
            _externalRadiometric = null;
        }

        #endregion



        #region IRadiometric3 Members


        /// <summary>
        /// Always true for this frame type.
        /// </summary>
        public virtual bool IsComputableTransmission
        {
#pragma warning disable 1591
            [return: MarshalAsAttribute(UnmanagedType.U1)] get
            {
                return true;

            }
#pragma warning restore 1591
        }

        #endregion

        #region IPalette Members


         /// <summary>
         /// Copies another palette into this one. First it writes this frame's Inverted flag into
         /// the argument, so the caller's palette object is changed and this frame keeps its
         /// inversion after the copy.
         /// </summary>
         public virtual void Set(IPalette palette)
        {
            AllocatePalette();
           palette.Inverted = _palette.Inverted;
           _palette.Set(palette);
         
        }

        public virtual  string PaletteIdentifier
        {
            set
            {
                AllocatePalette();
                // ChangePalette gets the palette looked up from the identifier and the current
                // inversion. The identifier string is stored only after the change succeeds.
                _palette.ChangePalette(Valvobex.Cronos.Palettes.PaletteFromId(value), _palette.Inverted);
                _palette.PaletteIdentifier = value;

            }
            get
            {
                // Reading the identifier of a new frame first creates the default grey palette.
                AllocatePalette();
                return _palette.PaletteIdentifier;
            }
        }

        public virtual string PaletteVersion
        {
            get
            {
                // Each palette accessor calls AllocatePalette first, so _palette is never null
                // when it is dereferenced here.
                AllocatePalette();
                return _palette.PaletteVersion;
            }
            set
            {
                AllocatePalette();
                _palette.PaletteVersion = value;
            }
        }
        public virtual  System.Drawing.Color SpecialColorUnderflow
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorUnderflow;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorUnderflow = value;
            }
        }

        public virtual  System.Drawing.Color SpecialColorOverflow
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorOverflow;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorOverflow = value;
            }
        }

        public virtual  System.Drawing.Color SpecialColorBelowSpan
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorBelowSpan;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorBelowSpan = value;
            }
        }

        public virtual System.Drawing.Color SpecialColorAboveSpan
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorAboveSpan;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorAboveSpan = value;
            }
        }

        public virtual System.Drawing.Color SpecialColorIsotherm1
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorIsotherm1;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorIsotherm1 = value;
            }
        }

        public virtual System.Drawing.Color SpecialColorIsotherm2
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorIsotherm2;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorIsotherm2 = value;
            }
        }

        public virtual System.Drawing.Color SpecialColorDefaultMeasurement
        {
            get
            {
                AllocatePalette();
                return _palette.SpecialColorDefaultMeasurement;
            }
            set
            {
                AllocatePalette();
                _palette.SpecialColorDefaultMeasurement = value;
            }
        }

        public virtual bool Inverted
        {
#pragma warning disable 1591
            [return: MarshalAsAttribute(UnmanagedType.U1)] get
            {
                AllocatePalette();
                return _palette.Inverted; 
            }
            [param: MarshalAsAttribute(UnmanagedType.U1)] set
            {
                AllocatePalette();
                _palette.Inverted = value;
            }
#pragma warning restore 1591
        }

        public virtual List<Color> PaletteColors
        {
            get
            {
                AllocatePalette();
                return _palette.PaletteColors;
            }
            set
            {
                AllocatePalette();
                _palette.PaletteColors = value;
            }
        }

        /// <summary>
        /// Lazily creates the palette as a copy of the grey palette. When Palette is set to null,
        /// the next palette accessor creates a fresh grey one.
        /// </summary>
        private void AllocatePalette()
        {
            if (_palette == null)
            {
                _palette = new Valvobex.Cronos.Palette();
                _palette.Set(Valvobex.Cronos.Palettes.Grey);
            }
        }
        #endregion

        #region IIsotherms Members



        /// <summary>
        /// Creates the isotherm container on first read. AddInsulationAlarm and AddHumidityAlarm
        /// link isotherms only when _isotherms already exists, so this getter (or the Isotherms
        /// setter) must run before alarms can get isotherms.
        /// </summary>
        public virtual  List<IIsotherm> IsothermCollection
        {
            get 
            {
                if (_isotherms == null) { _isotherms = new Isotherms.Isotherms(); }
                return _isotherms.IsothermCollection;
               
            }
        }

        #endregion

        #region IHistogram Members

        /// <summary>
        /// Always reports a linear scale. The setter ignores any value.
        /// </summary>
        public virtual HistogramScale Scale
        {
            get
            {
                return HistogramScale.Linear;
            }
            set
            {
            }
        }

        /// <summary>
        /// The setter hands the new size to Resize. The getter reports the current histogram array
        /// length, or 0 when no array exists.
        /// </summary>
        public virtual int Count
        {
            set
            {
                Resize(value);
            }
            get
            {
                return _histogram == null ? 0 : _histogram.Length;
            }
        }
        /// <summary>
        /// Guarded by _disposed, so only the first call does the work. With disposing false it only
        /// sets the flag. With true it also drops metadata XML and the histogram and level arrays.
        /// The flag is set in finally, so a throw during release still marks the frame as cleared.
        /// </summary>
        protected void Clear( [MarshalAsAttribute(UnmanagedType.U1)] bool disposing )
        {
            if (!this._disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (_frameMetaData != null)
                        {
                           if (_frameMetaData is IDisposable) 
                           {
                              (_frameMetaData as IDisposable).Dispose();
                           }
                           _frameMetaData = null;
                        }
                        if (_unitsAvailable != null)
                        {
                            if (_unitsAvailable is IDisposable)
                            {
                                (_unitsAvailable as IDisposable).Dispose();
                            }
                            _unitsAvailable = null;
                        }
                        if (_histogram != null)
                        {
                            _histogram = null;
                            _histogram = null;
                        }
                        if (_levels != null)
                        {
                            _levels = null;
                            _levels = null;
                        }
                    }
                }
                finally
                {
                    this._disposed = true;
                }
            }
        }
        #endregion

        #region IAnnotations Members

        /// <summary>
        /// Sound annotations are not kept. The getter always returns IntPtr.Zero and the setter
        /// ignores its value.
        /// </summary>
        public virtual  IntPtr SoundAnnotationData
        {
            set
            {
            }
            get
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns _textComments as it is. Unlike the alarm and marker lists it is not created on
        /// demand, so it stays null until TextComments assigns it.
        /// </summary>
        public virtual  Dictionary<string, string> TextAnnotations
        {
            get
            {
                return _textComments;
            }

        }

        #endregion
        
        #region IMeasurements Members


         /// <summary>
         /// All measurement members delegate to _measurements, which must be assigned through the
         /// Measurements property before any of them is used.
         /// </summary>
         public virtual  List<ISpot> Spots
        {
            get
            {
                return _measurements.Spots;
            }
        }

        public virtual  List<IArea> Areas
        {
            get
            {
                return _measurements.Areas;
            }
        }

        public virtual  List<IPolygon> Polygons
        {
            get
            {
                return _measurements.Polygons;
            }
        }

        public virtual  List<ILine> Lines
        {
            get
            {
                return _measurements.Lines;
            }
        }

        public virtual  List<IEllipse> Ellipses
        {
            get
            {
                return _measurements.Ellipses;
            }
        }

        /// <summary>
        /// Rotation and mirror state live in the measurement helper, so shapes and the frame share
        /// one orientation.
        /// </summary>
        public virtual  RotateFlipType? Rotate
        {
            get { return _measurements.Rotate; }
            set { _measurements.Rotate = value; }
        }

        public virtual  MirrorMode Flip
        {
            get { return _measurements.Flip; }
            set { _measurements.Flip = value; }
        }

        /// <summary>
        /// Public virtual body for IMeasurements.Update. The explicit implementation routes here
        /// because the public Update name already belongs to ISegmentationTools. Subclasses
        /// override this method to change measurement updates.
        /// </summary>
        public virtual void IMeasurements_Update()
        {
             _measurements.Update();
        }
        /// <summary>
        /// Keeps IMeasurements.Update separate from the segmentation Update method of the same
        /// name.
        /// </summary>
        void IMeasurements.Update()
        {
            IMeasurements_Update();
        }

        #endregion

        #region IMeasurements2 Members

        /// <summary>
        /// Overloads that take a radiometric source forward it without recomputing. The overloads
        /// with only a Guid or no arguments call UpdateRadiometry(this) after adding, so new shapes
        /// are measured against this frame.
        /// </summary>
        public virtual void AddArea(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
        {
            _measurements.AddArea(name, guid, rectangle, radiometric);
        }

        public virtual void AddArea(string name, Rectangle rectangle, IRadiometric radiometric)
        {
            _measurements.AddArea(name, rectangle, radiometric);
        }

        public virtual void AddArea(Guid guid)
        {
            // The new area starts without values, so radiometry is refreshed from this frame right
            // after it is added.
            _measurements.AddArea(guid);
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddArea()
        {
            _measurements.AddArea();
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddPolygon(string name, Guid guid, List<Point> points, IRadiometric radiometric)
        {
            _measurements.AddPolygon(name, guid, points, radiometric);
        }

        public virtual void AddPolygon(string name, List<Point> points, IRadiometric radiometric)
        {
            _measurements.AddPolygon(name, points, radiometric);
        }

        public virtual void AddPolygon(Guid guid)
        {
            // Same refresh as the area overloads. Each argument-free or Guid-only Add method
            // follows this pattern.
            _measurements.AddPolygon(guid);
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddPolygon()
        {
            _measurements.AddPolygon();
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddLine(string name, Guid guid, Point start, Point end, IRadiometric radiometric)
        {
            _measurements.AddLine(name, guid, start, end, radiometric);
        }

        public virtual void AddLine(string name, Point start, Point end, IRadiometric radiometric)
        {
            _measurements.AddLine(name, start, end, radiometric);
        }

        public virtual void AddLine(Guid guid)
        {
            _measurements.AddLine(guid);
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddLine()
        {
            _measurements.AddLine();
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddEllipse(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
        {
            _measurements.AddEllipse(name, guid, rectangle, radiometric);
        }

        public virtual void AddEllipse(string name, Rectangle rectangle, IRadiometric radiometric)
        {
            _measurements.AddEllipse(name, rectangle, radiometric);
        }

        public virtual void AddEllipse(Guid guid)
        {
            _measurements.AddEllipse(guid);
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddEllipse()
        {
            _measurements.AddEllipse();
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddSpot(string name, Guid guid, Point position, IRadiometric radiometric)
        {
            _measurements.AddSpot(name, guid, position, radiometric);
        }

        public virtual void AddSpot(string name, Point position, IRadiometric radiometric)
        {
            _measurements.AddSpot(name, position, radiometric);
        }

        public virtual void AddSpot(Guid guid)
        {
            _measurements.AddSpot(guid);
            _measurements.UpdateRadiometry(this);
        }

        public virtual void AddSpot()
        {
            _measurements.AddSpot();
            _measurements.UpdateRadiometry(this);
        }

        /// <summary>
        /// Recomputes all measurement values against the given source, which may be another frame.
        /// </summary>
        public virtual void UpdateRadiometry(IRadiometric radiometric)
        {
            _measurements.UpdateRadiometry(radiometric);
        }

        /// <summary>
        /// Public virtual body behind IMeasurements.ResetRotation. The public ResetRotation name is
        /// taken by segmentation tools.
        /// </summary>
        public virtual void IMeasurements_ResetRotation()
        {
            _measurements.ResetRotation();
        }
        void IMeasurements.ResetRotation()
        {
            IMeasurements_ResetRotation();
        }

        /// <summary>
        /// Removing a shape changes the measurement set, so radiometry is refreshed from this frame
        /// afterwards.
        /// </summary>
        public virtual void RemoveShape(Guid guid)
        {
            _measurements.RemoveShape(guid);
            _measurements.UpdateRadiometry(this);
        }



        #endregion

        #region IExternalSensors2 Members

        /// <summary>
        /// Creates the sensor container on first read and returns its list through the
        /// IExternalSensors interface view.
        /// </summary>
        public virtual  List<IExternalSensor> ExternalSensors
        {
            get 
            {

                if (_externalSensors == null)
                {
                    _externalSensors = new Valvobex.Cronos.IR.Formats.ExternalSensors();
                }
                return ((IExternalSensors)_externalSensors).ExternalSensors;
            }
        }

        /// <summary>
        /// Builds sensor metadata XML on each call through ExternalSensorsXml. Nothing is cached.
        /// </summary>
        public virtual  XElement IExternalSensors2_MetaData()
        {
            return ExternalSensorsXml();
        }

        XElement IExternalSensors2.MetaData()
        {
            return IExternalSensors2_MetaData();
        }

        #endregion


        #region IFusion Members

        /// <summary>
        /// Explicit because IGPS also declares IsValid. Each interface gets its own answer: fusion
        /// validity here, GPS validity below.
        /// </summary>
        bool IFusion.IsValid
        {
#pragma warning disable 1591
            [return: MarshalAsAttribute(UnmanagedType.U1)] get
            {
                return _fusion.IsValid;
   
            }
#pragma warning restore 1591
        }

        
        /// <summary>
        /// Fusion members delegate to _fusion without a null check. _fusion must be set through
        /// FusionData first. Only Attach and Detach of pixels test for a missing fusion helper.
        /// </summary>
        public virtual Rectangle RegionOfInterest
        {
            get
            {
                return _fusion.RegionOfInterest;
            }
            set
            {
                _fusion.RegionOfInterest = value;
            }
        }

        public virtual  bool UseBlending
        {
#pragma warning disable 1591
            [return: MarshalAsAttribute(UnmanagedType.U1)] get
            {
                return _fusion.UseBlending;
            }
            [param: MarshalAsAttribute(UnmanagedType.U1)] set
            {
                _fusion.UseBlending = value;

            }
#pragma warning restore 1591
        }

        public virtual  double Blending
        {
            get
            {
                return _fusion.Blending;
            }
            set
            {
                _fusion.Blending = value;
            }
        }

        /// <summary>
        /// ZoomFactor, Rotation, PanX and PanY are explicit on IFusion. The public PanX and PanY
        /// are the IZoomSettings doubles backed by _panx and _pany, so fusion panning and zoom
        /// panning are kept apart.
        /// </summary>
        double IFusion.ZoomFactor
        {
            set
            {
                _fusion.ZoomFactor = value;
            }
            get
            {
                return _fusion.ZoomFactor;
            }
        }

        public virtual  short ContourWidth
        {
            get
            {
                return _fusion.ContourWidth;
            }
            set
            {
                _fusion.ContourWidth = value;
            }
        }

        public virtual  short ContourHeight
        {
            get
            {
                return _fusion.ContourHeight;
            }
            set
            {
                _fusion.ContourHeight = value;
            }
        }

        double IFusion.Rotation
        {
            set
            {
                _fusion.Rotation = value;
            }
            get
            {
                return _fusion.Rotation;
            }
        }

        short IFusion.PanX
        {
            set 
            {
                _fusion.PanX = value;
            }
            get
            {
                return _fusion.PanX;
            }
        }

        short IFusion.PanY
        {
            set 
            {
                _fusion.PanY = value;
            }
            get 
            {
                return _fusion.PanY;
            }
        }

        public virtual  ColorMode ColorMode
        {
            set 
            {
                _fusion.ColorMode = value;
            }
            get 
            {
                return _fusion.ColorMode;
            }
        }

        public virtual  FusionMode Mode
        {
            set 
            {
                _fusion.Mode = value;
            }
            get 
            {
                return _fusion.Mode;
            }
        }

        public virtual  FusionLevelSpanMode LevelSpanMode
        {
            set 
            {
                _fusion.LevelSpanMode = value;
            }
            get 
            {
                return _fusion.LevelSpanMode;
            }
        }

        /// <summary>
        /// Read-only. Both thresholds change together through SetThreshold, which also takes the
        /// level/span mode.
        /// </summary>
        public virtual  double ThresholdMax
        {
            get 
            {
                return _fusion.ThresholdMax;
            }
        }

        public virtual  double ThresholdMin
        {
            get 
            {
                return _fusion.ThresholdMin;
            }
        }

        /// <summary>
        /// Sets the mode and both threshold bounds in one call on the fusion helper.
        /// </summary>
        public virtual  void SetThreshold(FusionLevelSpanMode mode, double min, double max)
        {
            _fusion.SetThreshold(mode, min, max);
        }
         
        public virtual  IPixels VisualImage
       
        {
            get 
            {
                return _fusion.VisualImage;
            }
        }

        /// <summary>
        /// Attaches another fusion source to this frame's fusion helper. The explicit
        /// IFusion.Attach below forwards here so subclasses can override one method.
        /// </summary>
        public virtual  void IFusion_Attach(IFusion fusion)
        {
            _fusion.Attach(fusion);
        }
        void IFusion.Attach(IFusion fusion)
        {
            IFusion_Attach(fusion);
        }

        /// <summary>
        /// Detaches whatever fusion source was attached to the helper.
        /// </summary>
        public virtual  void IFusion_Detach()
        {
            _fusion.Detach();
        }
        void IFusion.Detach()
        {
            IFusion_Detach();
        }

        public virtual  List<Point> ReferencePointsIR
        {
            get
            {
                return _fusion.ReferencePointsIR;
            }
            set
            {

                _fusion.ReferencePointsIR = value;
            }
        }

        public virtual  List<Point> ReferencePointsDC
        {
            get
            {
               
                return _fusion.ReferencePointsDC;
            }

            set
            {
                _fusion.ReferencePointsDC = value;
            }
        }

         public virtual  float Alpha
        {
            get
            {
                return _fusion.Alpha;
            }

            set 
            {

                _fusion.Alpha = value;
            }
        }


        public virtual  List<FusionMode> ValidModes
        {
            get 
            {
                return _fusion.ValidModes;
            }
        }

        public virtual  FusionMode OriginalMode
        {
            get 
            {
                return _fusion.OriginalMode;
            }
        }


        /// <summary>
        /// GetFusion and SetFusion hand fusion settings to and from the helper as XML.
        /// </summary>
        public virtual  XElement GetFusion()
        {
            return _fusion.GetFusion();
        }

        public virtual  void SetFusion(XElement xmlFusion)
        {
            _fusion.SetFusion(xmlFusion);
        }
        public virtual bool IsAttached
        {
#pragma warning disable 1591
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get 
            {
                return _fusion.IsAttached;
            }
#pragma warning restore 1591
        }




        #endregion


        #region IAlarms Members

        /// <summary>
        /// Creates the alarm list on first read. Both Add alarm methods do nothing when _alarms is
        /// null, so the list must exist first (through this getter or the Alarms setter), or a new
        /// alarm is dropped.
        /// </summary>
        List<IAlarm> IAlarms.Alarms
        {
            get 
            {
                if (_alarms == null)
                {
                    _alarms = new List<IAlarm>();
                }
                return _alarms; 
            }
      
        }

        /// <summary>
        /// Builds an insulation alarm and, when isotherms exist, binds it to the isotherm whose
        /// Identifier matches isothermId, creating one if none matches. The limit from
        /// InsulationLimit is converted from Kelvin to the output unit and clamped to the signal
        /// range. It becomes the isotherm's Max for Above or its Min for Below. When _isotherms is
        /// null the alarm is stored without an isotherm.
        /// </summary>
        public virtual void AddInsulationAlarm(string name, double indoorAirTemperature, double outdoorAirTemperature, double insulationFactor, int isothermId)
        {
            InsulationAlarm insAlarm = new InsulationAlarm() 
            { 
                Name = name,
                IndoorAirTemperature = indoorAirTemperature,
                OutdoorAirTemperature = outdoorAirTemperature,
                InsulationFactor = insulationFactor
            };
            if (_alarms != null)
            {
                if (_isotherms != null)
                {
                    bool found = false;
                    for (int i = 0; i < _isotherms.IsothermCollection.Count; i++)
                    {
                        IIsotherm iso = _isotherms.IsothermCollection[i];
                        if (iso.Identifier == isothermId)
                        {
                            iso.FillMode = IsothermFillMode.IrImage;
                            // Outdoor colder than indoor selects an Above isotherm in blue, and
                            // any other case selects a Below isotherm in red. For example, indoor
                            // 20 and outdoor 5 gives Above.
                            if (outdoorAirTemperature < indoorAirTemperature)
                            {
                                iso.Type = IsothermType.Above;
                                iso.ContrastColor = ContrastColor.Blue;
                            }
                            else
                            {
                                iso.Type = IsothermType.Below;
                                iso.ContrastColor = ContrastColor.Red;
                            }
                            insAlarm.Isotherm = iso;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        Valvobex.Cronos.Isotherms.Isotherm isot = new Valvobex.Cronos.Isotherms.Isotherm();
                        isot.FillMode = IsothermFillMode.IrImage;
                        if (outdoorAirTemperature < indoorAirTemperature)
                        {
                            isot.Type = IsothermType.Above;
                            isot.ContrastColor = ContrastColor.Blue;
                        }
                        else
                        {
                            isot.Type = IsothermType.Below;
                            isot.ContrastColor = ContrastColor.Red;
                        }
                        // New isotherms are numbered one past the current count, so with two
                        // isotherms the new one gets Identifier 3.
                        isot.Identifier = _isotherms.IsothermCollection.Count + 1;
                        insAlarm.Isotherm = isot;

                        _isotherms.IsothermCollection.Add(isot);
                    }
                    double insulationLimit = insAlarm.InsulationLimit();
                                        
                    // Converting from Kelvin to OutputUnit puts the limit in the same unit as the
                    // SignalToOutput values it is compared with next.
                    insulationLimit = ConvertIRValue(OutputUnit.Kelvin, insulationLimit, OutputUnit);

                    if (insAlarm.Isotherm.Type == IsothermType.Above)
                    {

                        // Clamps the limit to the output values of the underflow and overflow
                        // signals. With bounds -20 and 120, a limit of 150 becomes 120 and -30
                        // becomes -20.
                        double lowerLimit = this.SignalToOutput(IRadiometric_Underflow).Value;
                        double upperLimit = this.SignalToOutput(IRadiometric_Overflow).Value;
                        if (lowerLimit > insulationLimit)
                        {
                            insulationLimit = lowerLimit;
                        }
                        else if (insulationLimit > upperLimit)
                        {
                            insulationLimit = upperLimit;
                        }
                        insAlarm.Isotherm.Max = insulationLimit;
                    }else
                    {
                        double lowerLimit = this.SignalToOutput(IRadiometric_Underflow).Value;
                        double upperLimit = this.SignalToOutput(IRadiometric_Overflow).Value;
                        if (upperLimit < insulationLimit)
                        {
                            insulationLimit = upperLimit;
                        }
                        else if (insulationLimit < lowerLimit)
                        {
                            insulationLimit = lowerLimit;
                        }
                        insAlarm.Isotherm.Min = insulationLimit;
                    }
                }
                // Alarm identifiers are one past the current alarm count, so the first alarm gets
                // 1.
                insAlarm.Identifier = _alarms.Count + 1;
                _alarms.Add(insAlarm);
            }
        }

        /// <summary>
        /// Finds the alarm with the given identifier and recomputes its isotherm limit from the
        /// stored temperatures. The cast needs that alarm to be an InsulationAlarm, or it throws
        /// InvalidCastException. Its Isotherm must be set, because the limit is written to it
        /// whether or not _isotherms exists. Type and color are reset only when _isotherms exists.
        /// </summary>
        public virtual void UpdateInsulationAlarm(int id)
        {
            if (_alarms != null)
            {
                for (int i = 0; i < _alarms.Count; i++)
                {
                    if (_alarms[i].Identifier == id)
                    {
                        InsulationAlarm insAlarm = ((InsulationAlarm)_alarms[i]);
                        if (_isotherms != null)
                        {
                            insAlarm.Isotherm.FillMode = IsothermFillMode.IrImage;
                            if (insAlarm.OutdoorAirTemperature < insAlarm.IndoorAirTemperature)
                            {
                                insAlarm.Isotherm.Type = IsothermType.Above;
                                insAlarm.Isotherm.ContrastColor = ContrastColor.Blue;
                            }
                            else
                            {
                                insAlarm.Isotherm.Type = IsothermType.Below;
                                insAlarm.Isotherm.ContrastColor = ContrastColor.Red;
                            }
                        }
                        double insulationLimit = insAlarm.InsulationLimit();
                        insulationLimit = ConvertIRValue(OutputUnit.Kelvin, insulationLimit, OutputUnit);

                        if (insAlarm.Isotherm.Type == IsothermType.Above)
                        {
                            double lowerLimit = this.SignalToOutput(IRadiometric_Underflow).Value;
                            double upperLimit = this.SignalToOutput(IRadiometric_Overflow).Value;
                            if (lowerLimit > insulationLimit)
                            {
                                insulationLimit = lowerLimit;
                            }
                            else if (insulationLimit > upperLimit)
                            {
                                insulationLimit = upperLimit;
                            }
                            insAlarm.Isotherm.Max = insulationLimit;
                        }
                        else
                        {
                            // In this branch upperLimit holds the underflow output and lowerLimit
                            // the overflow output. The tests below cap the limit at the overflow
                            // value and raise it to the underflow value before storing it as Min.
                            double upperLimit = this.SignalToOutput(IRadiometric_Underflow).Value;
                            double lowerLimit = this.SignalToOutput(IRadiometric_Overflow).Value;
                            if (lowerLimit < insulationLimit)
                            {
                                insulationLimit = lowerLimit;
                            }
                            else if (insulationLimit < upperLimit)
                            {
                                insulationLimit = upperLimit;
                            }
                            insAlarm.Isotherm.Min = insulationLimit;
                        }
                        // Identifiers are expected to be unique, so the search stops at the first
                        // match.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the humidity alarm temperature for the alarm with this identifier. The cast
        /// requires a HumidityAlarm with an Isotherm already attached.
        /// </summary>
        public virtual void UpdateHumidityAlarm(int id)
        {
            double relativeHumidityAlarmTemperature;
            if (_alarms != null)
            {
                
                for (int i = 0; i < _alarms.Count; i++)
                {
                    if (_alarms[i].Identifier == id)
                    {
                        HumidityAlarm humAlarm = ((HumidityAlarm)_alarms[i]);
                        relativeHumidityAlarmTemperature = humAlarm.CalculateRelativeHumidityAlarmTemperature();

                        relativeHumidityAlarmTemperature = ConvertIRValue(OutputUnit.Kelvin, relativeHumidityAlarmTemperature, OutputUnit);

                        // Here upperLimit is the underflow output and lowerLimit the overflow
                        // output. The checks raise the temperature to the underflow value or cap
                        // it at the overflow value, then write it as the isotherm's Max.
                        double upperLimit = this.SignalToOutput(IRadiometric_Underflow).Value;
                        double lowerLimit = this.SignalToOutput(IRadiometric_Overflow).Value;
                        
                        if (upperLimit > relativeHumidityAlarmTemperature)
                        {
                            relativeHumidityAlarmTemperature = upperLimit;
                        }
                        else if (relativeHumidityAlarmTemperature > lowerLimit)
                        {
                            relativeHumidityAlarmTemperature = lowerLimit;
                        }
                        humAlarm.Isotherm.Max = relativeHumidityAlarmTemperature;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a humidity alarm and binds it to the isotherm with the matching Identifier. A
        /// matching isotherm is used without restyling. Otherwise a red Above isotherm is created
        /// and appended. The computed alarm temperature, converted from Kelvin and clamped to the
        /// signal range, becomes the isotherm's Max.
        /// </summary>
        public virtual void AddHumidityAlarm(string name, double atmosphericTemperature, double relativeAirHumidity, double relativeHumidityAlarmLevel, int isothermId)
        {
            HumidityAlarm humAlarm = new HumidityAlarm()
            {
                Name = name,
                AtmosphericTemperature = atmosphericTemperature,
                RelativeAirHumidity = relativeAirHumidity,
                RelativeHumidityAlarmLevel = relativeHumidityAlarmLevel
            };
            if (_alarms != null)
            {
                if (_isotherms != null) 
                {
                    bool found = false;
                    for (int i = 0; i < _isotherms.IsothermCollection.Count; i++)
                    {
                        IIsotherm iso = _isotherms.IsothermCollection[i];
                        if (iso.Identifier == isothermId)
                        {
                            humAlarm.Isotherm = iso;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        Valvobex.Cronos.Isotherms.Isotherm isot = new Valvobex.Cronos.Isotherms.Isotherm();
                        isot.FillMode = IsothermFillMode.IrImage;
                        isot.ContrastColor = ContrastColor.Red;
                        isot.Type = IsothermType.Above;
                        isot.Identifier = _isotherms.IsothermCollection.Count + 1;
                        humAlarm.Isotherm = isot;

                        _isotherms.IsothermCollection.Add(isot);
                    }
                    double relativeHumidityAlarmTemperature = humAlarm.CalculateRelativeHumidityAlarmTemperature();

                    relativeHumidityAlarmTemperature = ConvertIRValue(OutputUnit.Kelvin, relativeHumidityAlarmTemperature, OutputUnit);

                    // Same clamp as for insulation alarms. With bounds 0 and 100, a temperature of
                    // 105 becomes 100.
                    double lowerLimit = this.SignalToOutput(IRadiometric_Underflow).Value;
                    double upperLimit = this.SignalToOutput(IRadiometric_Overflow).Value;
                    if (lowerLimit > relativeHumidityAlarmTemperature)
                    {
                        relativeHumidityAlarmTemperature = lowerLimit;
                    }
                    else if (relativeHumidityAlarmTemperature > upperLimit)
                    {
                        relativeHumidityAlarmTemperature = upperLimit;
                    }
                    humAlarm.Isotherm.Max = relativeHumidityAlarmTemperature;
                }
                humAlarm.Identifier = _alarms.Count + 1;
                _alarms.Add(humAlarm);
            }
        }

       


        /// <summary>
        /// Disposes each alarm that implements IDisposable, then empties the list. The list object
        /// is kept, so later Add alarm calls still store their alarms.
        /// </summary>
        public virtual void IAlarms_Clear()
        {
            if (_alarms != null)
            {
                for (int i = 0; i < _alarms.Count; i++)
                {
                    if (_alarms[i] is IDisposable)
                    {
                        (_alarms[i] as IDisposable).Dispose();
                    }
                }
                _alarms.Clear();
            }
        }

        void IAlarms.Clear()
        {
            IAlarms_Clear();
        }

        #endregion

        #region IGPS Members

        /// <summary>
        /// Returns false when no GPS info is assigned. The other GPS getters dereference _gpsInfo
        /// directly, so callers should test this first.
        /// </summary>
        bool IGPS.IsValid
        {
#pragma warning disable 1591
            [return: MarshalAsAttribute(UnmanagedType.U1)] get
            {
                if (_gpsInfo != null)
                    return _gpsInfo.IsValid;
                else
                    return false;
             
            }
#pragma warning restore 1591
        }

        public virtual  string LatitudeRef
        {
            get 
            {
                return _gpsInfo.LatitudeRef;
            }
        }

        public virtual  double Latitude
        {
            get 
            {
                return _gpsInfo.Latitude;
            }
        }

        public virtual  string LongitudeRef
        {
            get 
            {
                return _gpsInfo.LongitudeRef;
            }
        }

        public virtual  double Longitude
        {
            get 
            {
                return _gpsInfo.Longitude;
            }
        }

        public virtual  Int64 AltitudeRef
        {
            get 
            {
                return _gpsInfo.AltitudeRef;
            }
        }

        public virtual  double Altitude
        {
            get 
            {
                return _gpsInfo.Altitude;
            }
        }

        /// <summary>
        /// Returns the timestamp held by the GPS info, as a long.
        /// </summary>
        public virtual  long Time
        {
            get 
            {
                return _gpsInfo.Timestamp;
            }
        }

        public virtual  double DOP
        {
            get 
            {
                return _gpsInfo.Dop;
            }
        }

        public virtual  string Satellites
        {
            get 
            {
                return _gpsInfo.Satellites;
            }
        }

        public virtual  string MapDatum
        {
            get 
            {
                return _gpsInfo.MapDatum;
            }
        }

        #endregion

        #region IDeltas Members

        /// <summary>
        /// Creates the delta collection on first read, with this frame as its owner. The Add
        /// overloads use _deltas directly, so Deltas must be read (or DeltaCollection set) before
        /// any of them is called.
        /// </summary>
        public virtual  List<IDeltaT> Deltas
        {
            get 
            {
                if (_deltas == null)
                    _deltas = new DeltaTCollection(this);
                return _deltas.Deltas;
            }
        }
        /// <summary>
        /// The overloads differ in what each side of the delta reads: two image-wide values, an
        /// image value and a measurement value in either order, or two measurement values.
        /// </summary>
        public virtual  IDeltaT Add(ValueMember imageMember1, ValueMember imageMember2)
        {
            return _deltas.Add(imageMember1, imageMember2 );
        }

        public virtual  IDeltaT Add(ValueMember imageMember, IMeasurement measurement, ValueMember member)
        {
            return _deltas.Add(imageMember, measurement, member);
        }

        public virtual  IDeltaT Add(IMeasurement measurement, ValueMember member, ValueMember imageMember)
        {
            return _deltas.Add(measurement, member, imageMember);
        }

        public virtual  IDeltaT Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2)
        {
            return _deltas.Add(measurement1, member1, measurement2, member2 );
        }

        /// <summary>
        /// Adds a delta that was built elsewhere.
        /// </summary>
        public virtual  void Add(IDeltaT deltaT)
        {
            _deltas.Add(deltaT);
        }

        #endregion

        #region IMarkers Members

         /// <summary>
         /// Each marker list is created on first read through the IMarkers view. The internal
         /// properties of the same names return null until then.
         /// </summary>
         List<ILineMarker> IMarkers.LineMarkers
        {
            get 
            {
                if (_lineMarkers == null)
                    _lineMarkers = new List<ILineMarker>();
                return _lineMarkers;
            }
        }

         List<ISpotMarker> IMarkers.SpotMarkers
        {
            get 
            {
                if (_spotMarkers == null)
                    _spotMarkers = new List<ISpotMarker>();
                return _spotMarkers;
            }
        }

         List<IAreaMarker> IMarkers.AreaMarkers
        {
            get 
            {
                if (_areaMarkers == null)
                    _areaMarkers = new List<IAreaMarker>();
                return _areaMarkers;
            }
        }

        #endregion

        #region ISegmentationTools Members

        /// <summary>
        /// Segmentation members delegate to _segmentationTools, which must be assigned through
        /// SegmentationTools first.
        /// </summary>
        public virtual  List<IMagicWand> MagicWands
        {
            get 
            {
                return _segmentationTools.MagicWands;
            }
        }

        public virtual  List<IMagneticLasso> MagneticLassos
        {
            get
            {
                return _segmentationTools.MagneticLassos;
            }
        }

        /// <summary>
        /// Explicit, so segmentation rotation and flip stay separate from the public measurement
        /// Rotate and Flip.
        /// </summary>
        Nullable<RotateFlipType> ISegmentationTools.Rotate
        {
            get
            {
                return _segmentationTools.Rotate;
            }
            set
            {
                _segmentationTools.Rotate = value;
            }
        }

        IR.MirrorMode ISegmentationTools.Flip
        {
            get
            {
                return _segmentationTools.Flip;
            }
            set
            {
                _segmentationTools.Flip = value;
            }
        }

        public virtual  IMagicWand AddMagicWand(string name)
        {
            return _segmentationTools.AddMagicWand(name);
        }

        public virtual  IMagicWand AddMagicWand()
        {
            return _segmentationTools.AddMagicWand();
        }

        public virtual  IMagneticLasso AddMagneticLasso(string name)
        {
            return _segmentationTools.AddMagneticLasso(name);
        }

        public virtual  IMagneticLasso AddMagneticLasso()
        {
            return _segmentationTools.AddMagneticLasso();
        }

        /// <summary>
        /// This public Update refreshes segmentation tools only. Measurements are refreshed through
        /// IMeasurements_Update.
        /// </summary>
        public virtual  void Update()
        {
            _segmentationTools.Update();
        }

        /// <summary>
        /// Points the segmentation tools at the given frame. The SegmentationTools setter calls it
        /// with this frame.
        /// </summary>
        public virtual  void UpdateFrame(IFrame frame)
        {
            _segmentationTools.UpdateFrame(frame);
        }

        public virtual  void ResetRotation()
        {
            _segmentationTools.ResetRotation();
        }

        #endregion


        #region Frame data

        private  IR.Formats.GPSInfo _gpsInfo;
        internal GPSInfo GPSInfo
        {
            get { return _gpsInfo; }
            set { _gpsInfo = value; }
        }

        private Valvobex.Cronos.Palette _palette;
        /// <summary>
        /// The setter bypasses AllocatePalette. Assigning null makes the next palette accessor
        /// create a grey palette.
        /// </summary>
        internal Valvobex.Cronos.Palette Palette
        {
            get { return _palette; }
            set { _palette = value; }
        }

        Isotherms.Isotherms _isotherms;
        internal Isotherms.Isotherms Isotherms
        {
            get
            {
                return _isotherms;
            }
            set
            {
                _isotherms = value;
            }
        }

        /// <summary>
        /// Exposes _externalSensors. The ExternalSensors getter creates it on demand if it is still
        /// null.
        /// </summary>
        internal ExternalSensors ExternalSensorCollection
        {
            get
            {
                return _externalSensors;
            }
            set
            {
                _externalSensors = value;
            }
        } 

        
        List<IAlarm> _alarms;
        internal List<IAlarm> Alarms
        {
            get
            {
                return _alarms;
            }
            set
            {
                _alarms = value;
            }

        }


        Dictionary<string, string> _textComments;       
        internal Dictionary<string, string> TextComments
        {
            get { return _textComments; }
            set { _textComments = value; }
        }

        Measurements.Measurements _measurements;
        internal Measurements.Measurements Measurements
        {
            get { return _measurements; }
            set { _measurements = value; }
        }

        /// <summary>
        /// The setter stores the tools and then binds them to this frame. Passing null stores null
        /// and then throws NullReferenceException on the UpdateFrame call.
        /// </summary>
        SegmentationTools.SegmentationTools _segmentationTools;
        internal SegmentationTools.SegmentationTools SegmentationTools
        {
            get { return _segmentationTools; }
            set 
            {
                _segmentationTools = value;
                value.UpdateFrame(this);
            }
        }
       
        Fusion _fusion;
        internal Fusion FusionData
        {
            get
            {
                return _fusion;
            }
            set
            {
                _fusion = value;
            }
        }

        DeltaTCollection _deltas;
        internal DeltaTCollection DeltaCollection
        {
            get
            {
                return _deltas;
            }
            set
            {
                _deltas = value;
            }
        }

        List<ILineMarker> _lineMarkers;
        internal List<ILineMarker> LineMarkers
        {
            get
            {
                return _lineMarkers;
            }
            set
            {
                _lineMarkers = value;
            }
        }

        List<ISpotMarker> _spotMarkers;
        internal List<ISpotMarker> SpotMarkers
        {
            get
            {
                return _spotMarkers;
            }
            set
            {
                _spotMarkers = value;
            }
        }
        List<IAreaMarker> _areaMarkers;
        internal List<IAreaMarker> AreaMarkers
        {
            get
            {
                return _areaMarkers;
            }
            set
            {
                _areaMarkers = value;
            }
        }

        /// <summary>
        /// The histogram length is what Count reports. Clear(true) drops both this array and
        /// _levels.
        /// </summary>
        private int[] _histogram;
        private int[] _levels;
        private unsafe Valvobex.Utilities.HistogramTable* _histogramData;
        /// <summary>
        /// Set by Attach and Detach whenever the pixel source changes.
        /// </summary>
        private bool _histogramDirty;

        /// <summary>
        /// Lock object behind LockWrite, UnlockWrite, Lock and Unlock.
        /// </summary>
        internal ImageSync _sync;

        private Rectangle _acgRect;

       /// <summary>
       /// External sources attached through Attach and IRadiometric_Attach. Null means nothing is
       /// attached.
       /// </summary>
       internal IPixels _externalPixels;
       internal IRadiometric _externalRadiometric;

       internal string _titelComment;
        internal string _userComment;

        bool _overrideAttached;
        internal bool OverrideAttachedFrame
        {
            set
            {
                _overrideAttached = value;
            }
            get
            {
                return _overrideAttached;
            }
        }

        



        // overlay
        internal IRImageOverlay _imageOverlay;
        internal IRImageOverlay ImageOverlay
        {
            set
            {
                _imageOverlay = value;
            }
            get
            {
                return _imageOverlay;
            }
        }

        internal DCImageOverlay _dcimageOverlay;
        internal DCImageOverlay ImageOverlayDC
        {
            set
            {
                _dcimageOverlay = value;
            }
            get
            {
                return _dcimageOverlay;
            }
        }

        #region unsafe stuff not MarshalAsAttribute for c++/cli

        unsafe IRImage* _image;
        unsafe IRSignal* _signal;
        unsafe IObjectParameter* _objectParameters;
        unsafe Exif* _exif;
        internal unsafe std.cn* _irvalues;

        #endregion

        #endregion


        /// <summary>
        /// Computes the visible rectangle of a width by height image at zoomFactor, centered and
        /// then shifted by panX and panY. For 640 by 480 at zoom 2 with pan (10, -5) it returns x
        /// 170, y 115, size 320 by 240. Math.Round rounds halves to even, so a width of 641 gives a
        /// center of 320. The size is truncated, not rounded.
        /// </summary>
        Rectangle calcZoomRec(int width, int height, float zoomFactor, int panX, int panY)
        {
            double hh, ww;
            float fw = (float)width;
            int iw = (int)System.Math.Round(fw * 0.5);
            float fh = (float)height;
            int ih = (int)System.Math.Round(fh * 0.5);
            ww = (double)fw / (double)zoomFactor;

            int nw = iw - (int)System.Math.Round(ww * 0.5) + panX;
            hh = (double)fh / (double)zoomFactor;

            int nh = ih - (int)System.Math.Round(hh * 0.5) + panY;

            return new Rectangle(nw, nh, (int)ww, (int)hh);
        }

        /// <summary>
        /// Clamps each negative coordinate to zero on its own, so (-3, 5) becomes (0, 5). Point is
        /// a struct, so the caller's value is not changed.
        /// </summary>
        Point setZero(Point pt)
        {
            if (pt.X < 0)
            {
                pt.X = 0;
            }
            if (pt.Y < 0)
            {
                pt.Y = 0;
            }
            return pt;
        }
        /// <summary>
        /// Emits one element per sensor, repeated extRef.Count times with the same attributes.
        /// Reading ExternalSensors creates the container if needed, so a frame without sensors
        /// returns an empty root element. The cast throws for a value that is not an
        /// ExternalSensorValue, while a null value stays null and skips the unit and label resource
        /// steps.
        /// </summary>
        private XElement ExternalSensorsXml()
        {
            XElement xSensors = new XElement(XNames.ExternalSensorsXName);
            for (int i = 0; i < this.ExternalSensors.Count; i++)
            {
                IExternalSensor extRef = this.ExternalSensors[i];
                ExternalSensorValue metadataValue = (ExternalSensorValue)extRef.Value;
                if (metadataValue != null)
                    metadataValue.SetUnit(this.OutputUnit);

                for (int j = 0; j < extRef.Count; j++)
                {
                    var externalSensorElement = new XElement(XNames.ExternalSensorXName);
                    externalSensorElement.SetAttributeValue(XNames.UniqueidAttributeXName, extRef.Id);
                    externalSensorElement.SetAttributeValue(XNames.LabelAttributeXName, extRef.Label);

                    if (metadataValue != null)
                    {
                        string value = metadataValue.GetLabelResourceId();
                        externalSensorElement.SetAttributeValue(XNames.LabelResourceIdAttributeXName, value);
                    }
                    externalSensorElement.SetAttributeValue(XNames.TimeSpanAttributeXName, extRef.Time.Ticks);

                    string name = extRef.Name;
                    externalSensorElement.SetAttributeValue(XNames.NameAttributeXName, name);

                    SerializeValueAndUnit(externalSensorElement, extRef);
                    UInt16 precision = extRef.Value.Precision;
                    string prec = precision.ToString();
                    externalSensorElement.SetAttributeValue(XNames.PrecisionAttributeXName, prec);

                    xSensors.Add(externalSensorElement);
                }
            }
            return xSensors;

        }

        /// <summary>
        /// String parts of one formatted reading. The formatters start the scale factor at "1" and
        /// the prefix at "", and leave value and unit null on paths that assign nothing.
        /// </summary>
        struct ValueAndUnit
        {
            public string value;
            public string valueScaleFactor;
            public string unitPrefix;
            public string unit;
        }

        /// <summary>
        /// Formatting runs first and only the value text is replaced for invalid readings, so the
        /// unit, prefix and scale factor are still written. SetAttributeValue with a null string
        /// removes the attribute instead of writing it.
        /// </summary>
        private void SerializeValueAndUnit(XElement externalSensorElement, IExternalSensor currentSensor)
        {
            ValueAndUnit formatted = FormatExternalSensorValue(currentSensor);

            if (currentSensor.Value.IsValid == false)
            {
                formatted.value = "----";
            }
            externalSensorElement.SetAttributeValue(XNames.ValueXName, formatted.value);
            externalSensorElement.SetAttributeValue(XNames.ValueScaleFactorXName, formatted.valueScaleFactor);
            externalSensorElement.SetAttributeValue(XNames.UnitPrefixXName, formatted.unitPrefix);
            externalSensorElement.SetAttributeValue(XNames.UnitXName, formatted.unit);


        }

        /// <summary>
        /// Reads the decimal exponent from the "E" format of value, picks an SI prefix, scales the
        /// value and formats it with "F" and the given precision. For 12345 the text is
        /// "1.234500E+004", giving exponent 4, prefix k, scale "1E-3" and, at precision 2, "12.35".
        /// </summary>
        private ValueAndUnit FormatValue(double value, string precision)
        {

            double newValue;
            ValueAndUnit returnValue = new ValueAndUnit();

            string expr = value.ToString("E");
            int index = expr.IndexOf("E", 0);
            // The substring skips the "E" and its sign and stops before the last two characters,
            // reading the exponent digits, for example "004" as 4.
            int exponent = Convert.ToInt32(expr.Substring(index + 2, (expr.Length - 2) - index));

            newValue = value;

            returnValue.valueScaleFactor = "1";
            returnValue.unitPrefix = "";

            // The sign character after "E" separates large values from small ones. A value of 0
            // gives "E+000" and is left unscaled.
            bool negative = ((expr.Substring(index + 1, 1) == "+") ? false : true);
            if (!negative)
            {
                // Positive exponents of 0 to 2 keep the value as it is. Exponents 3 and 4 use k, 5
                // to 7 use M, 8 to 10 use G and above 10 use T, so 100000 becomes 0.1 with prefix
                // M.
                if (exponent > 10)
                {
                    newValue = value * 0.000000000001;
                    returnValue.valueScaleFactor = "1E-12";
                    returnValue.unitPrefix = "T";
                }
                else if (exponent >= 8)
                {
                    newValue = value * 0.000000001;
                    returnValue.valueScaleFactor = "1E-9";
                    returnValue.unitPrefix = "G";
                }
                else if (exponent >= 5)
                {
                    newValue = value * 0.000001;
                    returnValue.valueScaleFactor = "1E-6";
                    returnValue.unitPrefix = "M";
                }
                else if (exponent >= 3)
                {
                    newValue = value * 0.001;
                    returnValue.valueScaleFactor = "1E-3";
                    returnValue.unitPrefix = "k";
                }
            }
            else if (exponent > 10)
            {
                newValue = value * 1000000000000;
                returnValue.valueScaleFactor = "1E12";
                returnValue.unitPrefix = "p";
            }
            else if (exponent >= 8)
            {
                newValue = value * 1000000000;
                returnValue.valueScaleFactor = "1E9";
                returnValue.unitPrefix = "n";
            }
            else if (exponent >= 5)
            {
                newValue = value * 1000000;
                returnValue.valueScaleFactor = "1E6";
                returnValue.unitPrefix = "µ";
            }
            else
            {
                newValue = value * 1000;
                returnValue.valueScaleFactor = "1E3";
                returnValue.unitPrefix = "m";
            }
            // Uses the UI culture, so the decimal separator follows the user's display language.
            returnValue.value = newValue.ToString("F" + precision, System.Globalization.CultureInfo.CurrentUICulture);
            return returnValue;
        }

        /// <summary>
        /// Scales the pressure only when the output unit is Fahrenheit. Any other unit returns the
        /// input unchanged.
        /// </summary>
        double PressureConversion(double presValue)
        {
            double result = presValue;
            if (this.OutputUnit == OutputUnit.Fahrenheit)
            {
                result = presValue * 0.00001; // converting Pascal -> Bars
            }
            return result;
        }


        /// <summary>
        /// Converts a Kelvin reading into the frame's output unit. For example, 300 K becomes 26.85
        /// in Celsius and 80.33 in Fahrenheit. Any other output unit returns the Kelvin value
        /// unchanged.
        /// </summary>
        double SensorUnitToOutputUnit(double tempInKelvin)
        {
            double value = tempInKelvin;
            if (this.OutputUnit == OutputUnit.Celsius)
            {
                value = tempInKelvin - 273.15;
            }
            else if (this.OutputUnit == OutputUnit.Fahrenheit)
            {
                value = ((tempInKelvin - 273.15) * (9.0 / 5.0)) + 32.0;
            }
            // Keeps the frame reachable until this point, so finalization cannot begin while the
            // method is still reading OutputUnit.
            GC.KeepAlive(this);
            return value;
        }



        /// <summary>
        /// Formats a sensor reading by its quantity. Only the first case group tests for a null
        /// value. Every other branch casts directly, so a null value throws there. The "G" format
        /// uses the sensor precision as significant digits, so 1234.5 at precision 3 gives
        /// "1.23E+03".
        /// </summary>
        private ValueAndUnit FormatExternalSensorValue(IExternalSensor currentSensor)
        {
            string fFormat = "G" + currentSensor.Value.Precision.ToString();
            ValueAndUnit item = new ValueAndUnit();

            item.valueScaleFactor = "1";
            item.unitPrefix = "";

        
            switch (currentSensor.Value.Quantity)
            {
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.SealingAreaPressure:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.BarometricPressure:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenCyanidFlow:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenCyanidVolumeRatio:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenSulfideFlow:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenSulfideVolumeRatio:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.SulfurDioxideFlow:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.SulfurHexafluorideFlow:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.AmmoniaFlow:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Dimensionless:
                    // A null value leaves value and unit null in the result. SerializeValueAndUnit
                    // then writes "----" only when the reading is also flagged invalid.
                    if (currentSensor.Value.Value == null)
                        break;
                    item = FormatValue((double)currentSensor.Value.Value, currentSensor.Value.Precision.ToString());
                    // The chosen prefix is put in front of the sensor unit, so 1500 Pa at
                    // precision 2 becomes "1.50" with unit "kPa".
                    item.unit = item.unitPrefix + currentSensor.Value.Unit;
                    break;
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Temperature:

                    // Differential temperatures are not offset, only scaled by 1.8 for Fahrenheit
                    // output, the same factor SensorUnitToOutputUnit uses. The unit gets the
                    // marker string in front.
                    if (currentSensor.Value.IsDifferential == true)
                    {
                        double number = (double)currentSensor.Value.Value;
                        if (this.OutputUnit == OutputUnit.Fahrenheit)
                        {
                            number = number * 1.8;
                        }
                        item.value = number.ToString(fFormat, System.Globalization.CultureInfo.CurrentUICulture);
                        item.unitPrefix = "Î”";
                        item.unit = "Î”" + currentSensor.Value.Unit;
           
                    }
                    else
                    {
                        // Absolute temperatures are taken as Kelvin and converted to the output
                        // unit. The unit string is copied from the sensor as it is.
                        double number = SensorUnitToOutputUnit((double)currentSensor.Value.Value);

                        item.value = number.ToString(fFormat, System.Globalization.CultureInfo.CurrentUICulture);
      
                        item.unit = currentSensor.Value.Unit;
                    }

                    
                    break;

                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenCyanidPressure:


                    // Same scaling rule as PressureConversion, followed by SI prefix selection.
                    double temp = (double)currentSensor.Value.Value;
                    double value = temp;
                    if (this.OutputUnit == OutputUnit.Fahrenheit)
                        value = temp * 0.00001; // converting Pascal -> Bars

                    item = FormatValue(value, currentSensor.Value.Precision.ToString());
                    item.unit = item.unitPrefix + currentSensor.Value.Unit;

                    break;

                // These qunatities need individual handling.

                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenCyanidLineSpectrumPolar:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.HydrogenSulfideLineSpectrumPolar:
                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.SulfurDioxideLineSpectrumPolar:

                    // Spectrum values are written in "G" format without prefix selection or unit
                    // conversion.
                    double spectrumValue = (double)currentSensor.Value.Value;
                    item.value = spectrumValue.ToString(fFormat, System.Globalization.CultureInfo.CurrentUICulture);
                    item.unit = currentSensor.Value.Unit;
                    break;

                case Valvobex.Cronos.Metadata.ExternalSensorQuantity.Pulse:

                    // The pulse value is multiplied by 1000, or by 7000 when output is Fahrenheit,
                    // so 0.25 becomes 250 or 1750.
                    double multiplier = 1000;
                    if (this.OutputUnit == OutputUnit.Fahrenheit)
                        multiplier = 7000;
                    double scaledValue = (double)currentSensor.Value.Value * multiplier;
                    item.value = scaledValue.ToString(fFormat, System.Globalization.CultureInfo.CurrentUICulture);
                    item.unit = currentSensor.Value.Unit;
                    break;
                default:
                    // Any other quantity is written in "G" format with the sensor's unit and no
                    // scaling.
                    double sensorValue = (double)currentSensor.Value.Value;
                    item.value = sensorValue.ToString(fFormat, System.Globalization.CultureInfo.CurrentUICulture);
                    item.unit = currentSensor.Value.Unit;
                    break;

            }
            return item;

         
        }

        /// <summary>
        /// Rotates (x, y) by rot radians, translates it by (xt, yt), clamps it to half of width and
        /// height on each side of zero, and truncates to int. The else branch uses the transposed
        /// matrix, which rotates by -rot, so rot of π/2 and -π/2 both turn (1, 0) into (0, 1). A
        /// rot of 0 leaves the point unrotated.
        /// </summary>
        private Point RotateTranslate(float x, float y, int xt, int yt, float rot, int width, int hight)
        {
            float cos, sin;
            float xr, yr;

            if (rot > 0)
            {
                cos = (float)System.Math.Cos(rot);
                sin = (float)System.Math.Sin(rot);
                xr = cos * x - sin * y;
                yr = sin * x + cos * y;
            }
            else
            {
                cos = (float)System.Math.Cos(rot);
                sin = (float)System.Math.Sin(rot);
                xr = sin * y + cos * x;
                yr = cos * y - sin * x;
            }

            x = xt+xr;
            y = yt+yr;

            // Clamping keeps the result inside a box centered on zero. With width 100, an x of 70
            // becomes 50 and -70 becomes -50.
            float fullWidth = width;
            if (x > 0.5f * fullWidth)
            {
                x = 0.5f * fullWidth;
            }
            float negativeWidth = -width;
            if (x < 0.5 * negativeWidth)
            {
                x = (float)(0.5 * negativeWidth);
            }
            float fullHeight = hight;
            if (y > 0.5 * fullHeight)
            {
                y = (float)(0.5 * fullHeight);
            }
            float negativeHeight = -hight;
            if (y < 0.5 * negativeHeight)
            {
                y = (float)(0.5 * negativeHeight);
            }
            GC.KeepAlive(this);

            // The int casts truncate toward zero, so 49.9 becomes 49 and -0.7 becomes 0.
            return new Point((int)x, (int)y);
        }


        #region IZoomSettings Members

        /// <summary>
        /// Zoom panning for IZoomSettings, stored in _panx as a truncated int. It is separate from
        /// the fusion PanX, which is reached only through IFusion.
        /// </summary>
        public virtual  double PanX
        {
            set 
            {
                _panx = (int)value;
            }
            get 
            {
            
                return _panx;
            }
        }

       
        /// <summary>
        /// Vertical zoom pan, stored in _pany with the same truncation as PanX.
        /// </summary>
        public virtual double PanY
        {
            set
            {
                _pany = (int)value;
            }
            get
            {
                return _pany;
            }
        }

        #endregion

        #region IDisposable Members


        /// <summary>
        /// Disposing callers release the native members and then take the managed path, while the
        /// non-disposing call releases only the native members. The attribute lets corrupted-state
        /// exceptions from the native members reach this method.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose( [MarshalAsAttribute(UnmanagedType.U1)] bool disposing )
        {
            // The early return after the managed path keeps DisposeUnmanaged from running a second
            // time for disposing callers.
            if (disposing)
            {
                DisposeUnmanaged();
                DisposeManaged();
                return;
            }
            DisposeUnmanaged();
        }
        /// <summary>
        /// Public entry point. It takes the disposing path and then suppresses finalization, which
        /// DisposeManaged has already done too.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
