using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Valvobex.Cronos;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;
using Valvobex.Cronos.SegmentationTools;
using Valvobex.Utilities;
using Measurement = Valvobex.GALVEFEN.IR.Formats.Measurement;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.GALVEFEN.IR.Formats
{
	public partial class Frame : IFrame2, IRadiometric2, IRadiometricData, IAnnotations, IScale2, IPalette, IIsotherms, IMeasurements,
		IHistogram, IDeltas, ISegmentationTools, ICorrection, IAGC, IDisposable
	{
		private Scale _scale;

		private unsafe HistogramTable* _histogramData;

		private unsafe IRImagePTWIO* _irptwio;

		private ImageSync _sync;

		private IPixels _externalPixels;

		private IRadiometric _externalRadiometric;

		private ColorDistribution _ColorDistribution;

		private Palette _palette;

		private Isotherms _isotherms;

		protected bool m_disposed;

		protected PTWio m_io;

		// measurements handling

		protected Measurement.Measurements m_mMeasurements;

		// segmentation tools

		protected SegmentationTools _segmentationTools;

		// delta collection

		protected DeltaTCollection _deltas;

        // histogram
        private int[] _histogram;

        private int[] _levels;

        // XF from the SourceInfo from metadata
        protected XElement m_frameMetaData;
		protected XElement _unitsAvailable;

		public unsafe Frame(PTWio io, Measurement.Measurements measurements, SegmentationTools segmentationTools, Scale scale, ImageSync sync,
			HistogramTable* histogramData, Palette palette, Isotherms isotherms)
		{
			_ColorDistribution = ColorDistribution.Linear;
			_palette = palette;
			_isotherms = isotherms;
			m_disposed = false;
			m_io = io;
			_segmentationTools = segmentationTools;
			_histogramData = histogramData;
			_sync = sync;

			// external pixel handling
			_externalPixels = null;
			_externalRadiometric = null;

			_scale = scale;
			m_mMeasurements = measurements;
			m_frameMetaData = new XElement(XNames.SourceInfoXName);
			_unitsAvailable = new XElement(XNames.UnitsXName);

			// This runs last, after every field is set, because the segmentation tools receive
			// this frame. The segmentationTools argument must not be null.
			_segmentationTools.UpdateFrame(this);
		}

		public PTWio IO
		{
			// Measurements and frame are switched together, so both read from the same IO.
			set
			{
				m_mMeasurements.IO = value;
				m_io = value;
			}
		}

		public Scale Scale
		{
			set =>	_scale = value;
		}

		public virtual ICommonFrameSettings CommonFrameSettings
		{
			get => null;
			set { }
		}

		/// <summary>
		/// The index is whatever frame the IO currently has selected, not a value stored in this
		/// object.
		/// </summary>
		public virtual int Index => m_io.SelectedIndex();

		#region IFrame Implementation

		public virtual TimeSpan CreationTimeOffset => new();

		public virtual void SetMetaData(float panX, float panY, float zoomFactor)
		{
		}

		public virtual void SetMetaData(XElement metaData)
		{
		}

		public virtual void LockWrite()
		{
			_sync.LockWrite();
		}

		public virtual void UnlockWrite()
		{
			_sync.UnlockWrite();
		}

		public virtual void Lock()
		{
			_sync.Lock();
		}

		public virtual void Unlock()
		{
			_sync.Unlock();
		}

		public virtual void Save(Stream stream, Bitmap thumbnail)
		{
		    long streamPosition = stream.Position;

			// An exception from either save path reaches the caller; the stream is still put back
			// at its old position.
			try
			{
				// The stream must be a FileStream, because its file name picks the format. The
				// extension check is case-sensitive, so ".JPG" or ".jpeg" take the native frame
				// save path, not the radiometric JPEG path.
				if (Path.GetExtension(((FileStream) stream).Name) == ".jpg")
				{
					IFrame_RadiometricSave(stream, thumbnail);
				}
				else
				{
					m_io.SaveCurrentFrame(stream);
				}
			}
			finally
			{
				stream.Flush();
				// Restoring the start position runs even after a failed or skipped save, so
				// callers always get the stream back where it was and can read what was written
				// from there.
				stream.Position = streamPosition;
			}
		}

		/// <summary>
		/// This always writes the radiometric snapshot, whatever the file name. It keeps the same
		/// pass-errors-on-and-rewind rule as Save.
		/// </summary>
		public virtual void SaveSnapshot(Stream stream, Bitmap thumbnail)
		{
		    long streamPosition = stream.Position;

			try
			{
				IFrame_RadiometricSave(stream, thumbnail);
			}
			finally
			{
				stream.Flush();
				stream.Position = streamPosition;
			}
		}

		public virtual Rectangle AGCRectangle
		{
			get => Rectangle.Empty;
			set { }
		}

		#endregion IFrame Implementation

		#region Pixels Implementation

		public virtual PixelFormat PixelFormat
		{
			get
			{
				PixelFormat pixelFormat;

				IPixels pix = _externalPixels;
				// Without attached external pixels, the frame reports 16-bit grey.
				pixelFormat = pix != null ? pix.PixelFormat : PixelFormat.Gray16;
				return pixelFormat;
			}
		}

		public virtual void LockPixelData()
		{
		}

		public virtual void UnlockPixelData()
		{
		}

		public virtual void SetSize(int width, int height)
		{
		}

		public virtual void Attach(IPixels pix)
		{
			_externalPixels = pix;
		}

		public virtual void Detach()
		{
			_externalPixels = null;
		}

		#endregion Pixels Implementation

		#region Radiometric Implementation

		public virtual StatisticsValues GetStatistics(Rectangle rect, IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters)
		{
			IRadiometric rad;
            IRadiometricData data = new Measurement.RadiometricData();

		    rad = _externalRadiometric;
			// An attached external radiometric source takes precedence in every GetStatistics
			// overload and gets the caller's parameters unchanged.
			if (rad != null)
			{
				return rad.GetStatistics(rect, mask, maskRoi, maskStride, objectParameters);
			}
            StatisticsValues result;
			if (objectParameters != null)
			{
				// The frame's current object parameters are saved, replaced by the caller's, used
				// for the statistics, and then written back. Other callers reading the frame
				// between these steps see the temporary values.
				SaveCurrentRadiometricData(data);
				SetRadiometricData(objectParameters);
				result = GetStatistics(rect, mask, maskRoi, maskStride);
				// The restore goes through SetRadiometricData, so a saved Transmission or
				// ExternalOpticsTransmission of 0 or less is not written back. The values set from
				// objectParameters then stay in place.
				SetRadiometricData(data);
				return result;
			}

			result = GetStatistics(rect, mask, maskRoi, maskStride);
			return result;
		}

		public virtual StatisticsValues GetStatistics(ScanLine[] scanLines, IRadiometricData objectParameters)
		{
			IRadiometric rad;
            IRadiometricData data = new Measurement.RadiometricData();
            rad = _externalRadiometric;
			if (rad != null)
			{
				return rad.GetStatistics(scanLines, objectParameters);
			}

		    StatisticsValues result;
			if (objectParameters != null)
			{
				SaveCurrentRadiometricData(data);
				SetRadiometricData(objectParameters);
				result = GetStatistics(scanLines);
				SetRadiometricData(data);
				return result;
			}

			result = GetStatistics(scanLines);
			return result;
		}

		public virtual StatisticsValues GetStatistics(Rectangle rect, IRadiometricData objectParameters)
		{
			IRadiometric rad;
            IRadiometricData data = new Measurement.RadiometricData();

		    rad = _externalRadiometric;
			if (rad != null)
			{
				return rad.GetStatistics(rect, objectParameters);
			}
            StatisticsValues result;
			if (objectParameters != null)
			{
				SaveCurrentRadiometricData(data);
				SetRadiometricData(objectParameters);
				result = GetStatistics(rect);
				SetRadiometricData(data);
				return result;
			}

			result = GetStatistics(rect);
			return result;
		}

		public virtual StatisticsValues GetStatistics(Point[] points, IRadiometricData objectParameters)
		{
			IRadiometric rad;
            IRadiometricData data = new Measurement.RadiometricData();

		    rad = _externalRadiometric;
			if (rad != null)
			{
				return rad.GetStatistics(points, objectParameters);
			}

            StatisticsValues result;
            if (objectParameters != null)
			{
				SaveCurrentRadiometricData(data);
				SetRadiometricData(objectParameters);
				result = GetStatistics(points);
				SetRadiometricData(data);
				return result;
			}

			result = GetStatistics(points);
			return result;
		}

        public virtual double[] GetValues(Rectangle rect)
		{
            // Both buffers hold one entry per pixel of the rectangle. For example, a 4x3 rectangle
            // gives 12 values, in the order the IRValue overload fills them.
            var irvalues = new IRValue[rect.Width * rect.Height];
            var values = new double[rect.Width * rect.Height];
            GetValues(rect, irvalues);
		    for (var i = 0; i < irvalues.Length; i++)
			{
				values[i] = irvalues[i].Value;
			}

			return values;
		}

		public virtual double[] GetValues(Point[] point)
		{
            // The result has one value per input point, at the same index as that point.
            var pointIValues = new IRValue[point.Length];
            var values = new double[point.Length];
            GetValues(point, pointIValues);
		    for (var i = 0; i < pointIValues.Length; i++)
			{
				values[i] = pointIValues[i].Value;
			}

            return values;
		}

		public virtual void IRadiometric_Attach(IRadiometric rad)
		{
			_externalRadiometric = rad;
		}

		public virtual void IRadiometric_Detach()
		{
			_externalRadiometric = null;
		}

		/// <summary>
		/// The lut pointer is read as a float buffer. When neither an external source nor an IO
		/// radiometric object is available, nothing is written to it.
		/// </summary>
		public virtual unsafe void GetLUT(IntPtr lut)
		{
		    var rad = _externalRadiometric;
			if (rad != null)
			{
				rad.GetLUT(lut);
				return;
			}
            
			IRRadiometric* irrad = m_io.GetRadiometric();
			if (irrad != null)
			{
				Module1.adl(irrad, (float*) lut.ToPointer());
			}
		}

		public virtual double RelativeHumidity
		{
			get { return 0; }
			set { }
		}

		public virtual unsafe double ExternalOpticsTemperature
		{
			get
			{
			    // This reads 0 when the IO has no PTW handle.
			    double extOptTemp = 0;

				PTW* ptw = m_io.GetPtw();
				if (ptw != null)
				{
					extOptTemp = Module1.yi(ptw);
				}

			    return extOptTemp;
			}
			// The value is narrowed to float. When there is no PTW handle the assignment is
			// silently dropped.
			set
			{
				PTW* ptw = m_io.GetPtw();
				if (ptw != null)
				{
					Module1.yh(ptw, (float) value);
				}
			}
		}

		public virtual unsafe double ExternalOpticsTransmission
		{
			get
			{
                // This reads 0 when the IO has no PTW handle.
                double extOptTrans = 0;
				PTW* ptw = m_io.GetPtw();
				if (ptw != null)
				{
					extOptTrans = Module1.yk(ptw);
				}

			    return extOptTrans;
			}
			// The value is narrowed to float. When there is no PTW handle the assignment is
			// silently dropped.
			set
			{
				PTW* ptw = m_io.GetPtw();
				if (ptw != null)
				{
					Module1.yj(ptw, (float) value);
				}
			}
		}

		public virtual double ReferenceTemperature
		{
			get { return 0; }
			set { }
		}

		public virtual bool IsComputableTransmission => false;

		public virtual int SoundAnnotationDataLength => 0;

		public virtual SoundFormat SoundAnnotationFormat => SoundFormat.MPEG;

		public virtual Dictionary<string, string> TextAnnotations => null;

		#endregion Radiometric Implementation

		#region Scale Implementation

		public virtual ScaleType ScaleType => _scale.ScaleType;

		public virtual ColorDistribution ColorDistribution
		{
			get => _ColorDistribution;

            // Only the linear distribution is supported, so any assigned value is stored as
            // Linear.
            set => _ColorDistribution = value == ColorDistribution.Linear ? value : ColorDistribution.Linear;
        }

        #endregion Scale Implementation

        #region Palette Implementation

        /// <summary>
        /// The frame's own inversion flag is first written into the caller's palette object, so Set
        /// never changes Inverted. This also changes the object the caller passed in.
        /// </summary>
        public virtual void Set(IPalette palette)
        {
            AllocatePalette();
            palette.Inverted = _palette.Inverted;
            _palette.Set(palette);
        }

        public virtual bool UseUnderflowAndOverflowColors
		{
			get { return false; }
			set { }
		}

		public virtual bool UseBelowAndAboveSpanColors
		{
			get { return false; }
			set { }
		}

		public virtual string PaletteIdentifier
		{
			get
			{
				AllocatePalette();

				return _palette.PaletteIdentifier;
			}

			set
			{
				// ChangePalette creates the palette on first use, or swaps its colors while
				// keeping the current Inverted flag. The identifier is stored afterwards, so it
				// matches the new colors.
				ChangePalette(value);
				_palette.PaletteIdentifier = value;
			}
		}

        public virtual string PaletteVersion
		{
			get
			{
				AllocatePalette();

				return _palette.PaletteVersion;
			}

			set
			{
				AllocatePalette();

				_palette.PaletteVersion = value;
			}
		}

		public virtual Color SpecialColorUnderflow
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

		public virtual Color SpecialColorOverflow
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

		public virtual Color SpecialColorBelowSpan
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

		public virtual Color SpecialColorAboveSpan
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

		public virtual Color SpecialColorIsotherm1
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

		public virtual Color SpecialColorIsotherm2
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

		public virtual Color SpecialColorDefaultMeasurement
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
			get
			{
				AllocatePalette();

				return _palette.Inverted;
			}

			set
			{
				AllocatePalette();
				_palette.Inverted = value;
			}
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

		private void ChangePalette(string id)
		{
			Palette palette = _palette;
			if (palette == null)
				_palette = new Palette(Palettes.PaletteFromId(id));
			else
			{
				_palette.ChangePalette(Palettes.PaletteFromId(id), palette.Inverted);
			}
		}

		/// <summary>
		/// The palette is created lazily with the grey palette, so every palette member works even
		/// when the constructor was given null.
		/// </summary>
		private void AllocatePalette()
		{
			if (_palette == null)
				_palette = new Palette(Palettes.Grey);
		}

		#endregion Palette Implementation

		#region Isotherms Implementation

		public virtual List<IIsotherm> IsothermCollection
		{
			get
			{
				// The isotherm collection is created lazily on first read when the constructor was
				// given null.
				if (_isotherms == null)
					_isotherms = new Isotherms();
				return _isotherms.IsothermCollection;
			}
		}

		#endregion Isotherms Implementation

		#region Segmentation Tools Implementation

		public virtual List<IMagicWand> MagicWands => _segmentationTools.MagicWands;

        public virtual List<IMagneticLasso> MagneticLassos => _segmentationTools.MagneticLassos;

        Nullable<RotateFlipType> ISegmentationTools.Rotate
        {
            set => _segmentationTools.Rotate = value;

            get => _segmentationTools.Rotate;
        }

        MirrorMode ISegmentationTools.Flip
        {
            set => _segmentationTools.Flip = value;

            get => _segmentationTools.Flip;
        }

        public virtual IMagicWand AddMagicWand(string name)
		{
			return _segmentationTools.AddMagicWand(name);
		}

		public virtual IMagicWand AddMagicWand()
		{
			return _segmentationTools.AddMagicWand();
		}

		public virtual IMagneticLasso AddMagneticLasso(string name)
		{
			return _segmentationTools.AddMagneticLasso(name);
		}

		public virtual IMagneticLasso AddMagneticLasso()
		{
			return _segmentationTools.AddMagneticLasso();
		}

		public virtual void Update()
		{
			_segmentationTools.Update();
		}

		public virtual void UpdateFrame(IFrame frame)
		{
			_segmentationTools.UpdateFrame(frame);
		}

		public virtual void ResetRotation()
		{
			_segmentationTools.ResetRotation();
		}

		#endregion Segmentation Tools Implementation

		#region Correction Implementation

		public virtual bool IsDiff
		{
			get
			{
			    var rad = _externalRadiometric;
				if (rad != null)
					return rad.IsDiff;

                // Difference mode exists only on an external source. Without one it reads false
                // and assignments are dropped.
                return false;
			}

			set
			{
			    var rad = _externalRadiometric;
				if (rad != null)
					rad.IsDiff = value;
			}
		}

		#endregion  Correction Implementation

		#region ECommon Implementation

		public virtual int Precision
		{
			get
			{
			    var rad = _externalRadiometric;
				if (rad != null)
					return rad.Precision;

                // Without an external radiometric source, two decimal places are reported.
                return 2;
			}
		}

		public virtual double EmissCalc(double image, double known)
		{
			var rad = _externalRadiometric;
			if (rad != null)
				return rad.EmissCalc(image, known);

            // Without an external radiometric source, emissivity and temperature calculations
            // return 0.
            return 0;
		}

		public virtual double CalcTempFromEmiss(double emiss, double knownTemp)
		{
			var rad = _externalRadiometric;
			if (rad != null)
				return rad.CalcTempFromEmiss(emiss, knownTemp);

            return 0;
		}

		#endregion ECommon Implementation

		#region Measurement Implementation

		/// <summary>
		///     Gets the polygons for this frame.
		/// </summary>
		/// <value>
		///     The polygons.
		/// </value>
		public virtual List<IPolygon> Polygons => m_mMeasurements.Polygons;

        /// <summary>
		///     Adds a new Polygon.
		/// </summary>
		/// <param name="name"> The name of the Polygon. </param>
		/// <param name="points"> The points of the Polygon. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the polygons for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddPolygon(string name, List<Point> points, IRadiometric radiometric)
		{
			// Overloads that take no radiometric argument refresh radiometry against this frame.
			// Overloads that take one leave it to the measurements, except for polygons, which
			// always refresh.
			m_mMeasurements.AddPolygon(name, points, radiometric);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Polygon.
		/// </summary>
		/// <param name="name"> The name of the Polygon. </param>
		/// <param name="guid"> The GUID of the Polygon. </param>
		/// <param name="points"> The points of the Polygon. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the polygons for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddPolygon(string name, Guid guid, List<Point> points, IRadiometric radiometric)
		{
			m_mMeasurements.AddPolygon(name, guid, points, radiometric);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Polygon.
		/// </summary>
		/// <param name="guid"> The GUID. </param>
		/// <remarks>
		///     When you have added all the polygons for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddPolygon(Guid guid)
		{
			m_mMeasurements.AddPolygon(guid);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Polygon.
		/// </summary>
		/// <remarks>
		///     When you have added all the polygons for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddPolygon()
		{
			m_mMeasurements.AddPolygon();
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Remove a measurement from this frame.
		/// </summary>
		/// <param name="guid"> The GUID of the measurement. </param>
		/// <remarks>
		///     When you have added all the spots for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void RemoveShape(Guid guid)
		{
			m_mMeasurements.RemoveShape(guid);
		}

		/// <summary>
		///     Gets the spot collection for this frame.
		/// </summary>
		/// <value>
		///     The spots.
		/// </value>
		public virtual List<ISpot> Spots => m_mMeasurements.Spots;

        /// <summary>
		///     Gets the Area collection for this frame.
		/// </summary>
		/// <value>
		///     The areas.
		/// </value>
		public virtual List<IArea> Areas => m_mMeasurements.Areas;

        /// <summary>
		///     Gets the Line collection for this frame.
		/// </summary>
		/// <value>
		///     The lines.
		/// </value>
		public virtual List<ILine> Lines => m_mMeasurements.Lines;

        /// <summary>
		///     Gets the Ellipse collection for this frame.
		/// </summary>
		/// <value>
		///     The ellipses.
		/// </value>
		public virtual List<IEllipse> Ellipses => m_mMeasurements.Ellipses;

        public virtual Nullable<RotateFlipType> Rotate
		{
			get => m_mMeasurements.Rotate;

            set
			{
				// The measurements need the current image bounds before the rotation is applied,
				// so ImageRect is set first.
				var imageRect = new Rectangle(0, 0, Width, Height);
				m_mMeasurements.ImageRect = imageRect;
				m_mMeasurements.Rotate = value;
			}
		}

		public virtual MirrorMode Flip
		{
			get => m_mMeasurements.Flip;

            set
			{
				// The image bounds are set before the mirror mode for the same reason as in
				// Rotate.
				var imageRect = new Rectangle(0, 0, Width, Height);
				m_mMeasurements.ImageRect = imageRect;
				m_mMeasurements.Flip = value;
			}
		}

		public virtual void IMeasurements_Update()
		{
			m_mMeasurements.Update();
		}

		void IMeasurements.Update()
		{
			IMeasurements_Update();
		}

		/// <summary>
		///     Adds a new Area.
		/// </summary>
		/// <param name="name"> The name of the Area. </param>
		/// <param name="guid"> The GUID of the Area. </param>
		/// <param name="rectangle"> The rectangle of the Area. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the areas for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddArea(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
		{
			// This adds the area without refreshing radiometry. Refreshing is left to the supplied
			// radiometric and the later Update call.
			m_mMeasurements.AddArea(name, guid, rectangle, radiometric);
		}

		/// <summary>
		///     Adds a new Area. when you use this method you must have added a name to the
		///     <see cref="IMetaMeasurement.Name" />
		///     property.
		/// </summary>
		/// <param name="guid"> The GUID of the Area. </param>
		/// <remarks>
		///     When you have added all the areas for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddArea(Guid guid)
		{
			m_mMeasurements.AddArea(guid);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Area.
		/// </summary>
		/// <param name="name"> The name of the Area. </param>
		/// <param name="rectangle"> The rectangle of the Area. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the areas for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddArea(string name, Rectangle rectangle, IRadiometric radiometric)
		{
			m_mMeasurements.AddArea(name, rectangle, radiometric);
		}

		/// <summary>
		///     Adds a new Area.
		/// </summary>
		/// <remarks>
		///     When you have added all the areas for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddArea()
		{
			m_mMeasurements.AddArea();
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Line shape.
		/// </summary>
		/// <param name="name"> The name of the Line. </param>
		/// <param name="guid"> The GUID of the Line. </param>
		/// <param name="start"> The start. </param>
		/// <param name="end"> The end. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the lines for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddLine(string name, Guid guid, Point start, Point end, IRadiometric radiometric)
		{
			// This adds the line without refreshing radiometry.
			m_mMeasurements.AddLine(name, guid, start, end, radiometric);
		}

		/// <summary>
		///     Adds a new Line. when you use this method you must have added a name to the
		///     <see cref="IMetaMeasurement.Name" />
		///     property.
		/// </summary>
		/// <param name="guid"> The GUID. </param>
		/// <remarks>
		///     When you have added all the lines for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddLine(Guid guid)
		{
			m_mMeasurements.AddLine(guid);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Line. If you use this function you must set the guid property on the measurement, so that the
		///     measurement can be found.
		///     All measurements must have a unique guid.
		/// </summary>
		/// <param name="name"> The name of the measurement. </param>
		/// <param name="start"> The start. </param>
		/// <param name="end"> The end. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the lines for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddLine(string name, Point start, Point end, IRadiometric radiometric)
		{
			m_mMeasurements.AddLine(name, start, end, radiometric);
		}

		/// <summary>
		///     Adds a new Line. When using this version, you must set the guid property on the measurement, so that the
		///     measurement can be found.
		///     All measurements must have a unique guid.
		/// </summary>
		/// <remarks>
		///     When you have added all the lines for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddLine()
		{
			m_mMeasurements.AddLine();
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Ellipse measurement.
		/// </summary>
		/// <param name="name"> The name of the measurement</param>
		/// <param name="guid"> The a unigue GUID. </param>
		/// <param name="rectangle"> The rectangle of the Ellipse. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the ellipses for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddEllipse(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
		{
			// This adds the ellipse without refreshing radiometry.
			m_mMeasurements.AddEllipse(name, guid, rectangle, radiometric);
		}

		/// <summary>
		///     Adds a new Ellipse. When using this method, you must add a name to the
		///     <see cref="IMetaMeasurement.Name" />
		///     property.
		/// </summary>
		/// <remarks>
		///     When you have added all the ellipses for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddEllipse(Guid guid)
		{
			m_mMeasurements.AddEllipse(guid);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Ellipse. When using this version, you must set the guid property on the measurement, so that the
		///     measurement can be found.
		///     All measurements must have a unique guid.
		/// </summary>
		/// <param name="name"> The name. </param>
		/// <param name="rectangle"> The rectangle of the Ellipse. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the ellipses for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddEllipse(string name, Rectangle rectangle, IRadiometric radiometric)
		{
			m_mMeasurements.AddEllipse(name, rectangle, radiometric);
		}

		/// <summary>
		///     Adds a new Ellipse. When using this version, you must set the guid property on the measurement, so that the
		///     measurement can be found.
		///     All measurements must have a unique guid.
		/// </summary>
		/// <remarks>
		///     When you have added all the ellipses for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddEllipse()
		{
			m_mMeasurements.AddEllipse();
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Spot.
		/// </summary>
		/// <param name="name"> The name of the measurement </param>
		/// <param name="guid"> The measurement GUID. </param>
		/// <param name="position"> The position. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the spots for this frame, you must
		///     <see cref="IMeasurements.Update" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddSpot(string name, Guid guid, Point position, IRadiometric radiometric)
		{
			// This adds the spot without refreshing radiometry.
			m_mMeasurements.AddSpot(name, guid, position, radiometric);
		}

		/// <summary>
		///     Adds a new Spot. When using this version, you must set the name on the measurement, so that the measurement can
		///     be found.
		///     All measurements must have a unique name.
		/// </summary>
		/// <remarks>
		///     When you have added all the spots for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddSpot(Guid guid)
		{
			m_mMeasurements.AddSpot(guid);
			m_mMeasurements.UpdateRadiometry(this);
		}

		/// <summary>
		///     Adds a new Spot. If you use this function you must set the guid property on the measurement, so that the
		///     measurement can be found.
		///     All measurements must have a unique guid.
		/// </summary>
		/// <param name="name"> The name. </param>
		/// <param name="position"> The position. </param>
		/// <param name="radiometric"> The radiometric. </param>
		/// <remarks>
		///     When you have added all the spots for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddSpot(string name, Point position, IRadiometric radiometric)
		{
			m_mMeasurements.AddSpot(name, position, radiometric);
		}

		/// <summary>
		///     Adds a new Spot. If you use this function you must set the guid property on the measurement, so that the
		///     measurement can be found.
		///     All measurements must have a unique guid.
		/// </summary>
		/// <remarks>
		///     When you have added all the spots for this frame, you must use
		///     <see
		///         cref="IMeasurements.Update()" />
		///     to update the SourceInfo.
		/// </remarks>
		public virtual void AddSpot()
		{
			m_mMeasurements.AddSpot();
			m_mMeasurements.UpdateRadiometry(this);
		}

		public virtual void UpdateRadiometry(IRadiometric radiometric)
		{
			m_mMeasurements.UpdateRadiometry(radiometric);
		}

		public virtual void IMeasurements_ResetRotation()
		{
			m_mMeasurements.ResetRotation();
		}

		void IMeasurements.ResetRotation()
		{
			IMeasurements_ResetRotation();
		}

		public IMeasurements Measurementes
		{
			get => m_mMeasurements;
            // Any IMeasurements that is not this library's Measurements throws
            // InvalidCastException here.
            set => m_mMeasurements = (Measurement.Measurements) value;
        }

		#endregion Measurement Implementation

		#region Histogram Implementation

		HistogramScale IHistogram.Scale
		{
			get => HistogramScale.Linear;

            // The histogram scale is fixed at linear, so assignments are ignored.
            set
			{
				return;
			}
		}

		/// <summary>
		/// Setting Count resizes the histogram storage. There is no getter.
		/// </summary>
		public virtual int Count { set => Resize(value); }

        #endregion Histogram Implementation

        /// <summary>
        /// m_disposed makes repeated calls do nothing. With disposing false, only the flag is set
        /// and managed fields are left alone.
        /// </summary>
        protected void Clear([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (m_disposed)
				return;

			try
			{
				if (disposing)
				{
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

				    // Dropping the metadata elements releases the XML trees. They are disposed
				    // only if the runtime type implements IDisposable.
				    if (m_frameMetaData != null)
				    {
				        if (m_frameMetaData is IDisposable dispose)
				            dispose.Dispose();
				        m_frameMetaData = null;
                    }

				    if (_unitsAvailable != null)
				    {
				        if (_unitsAvailable is IDisposable dispose)
				            dispose.Dispose();
				        _unitsAvailable = null;
                    }

                }
			}
			finally
			{
			}

			m_disposed = true;
		}

		#region IDeltas Implementation

		public DeltaTCollection DeltaCollection
        {
            get => _deltas;

            set => _deltas = value;
        }

        /// <summary>
        /// Reading Deltas creates the collection on first use.
        /// </summary>
        public virtual List<IDeltaT> Deltas
		{
			get
			{
				if (_deltas == null)
					_deltas = new DeltaTCollection(this);
				return _deltas.Deltas;
			}
		}

		/// <summary>
		/// The Add overloads assume the collection already exists, through Deltas or
		/// DeltaCollection. Before that, _deltas is null and the call throws
		/// NullReferenceException.
		/// </summary>
		public virtual IDeltaT Add(ValueMember imageMember1, ValueMember imageMember2)
		{
			return _deltas.Add(imageMember1, imageMember2);
		}

		public virtual IDeltaT Add(ValueMember imageMember, IMeasurement measurement, ValueMember member)
		{
			return _deltas.Add(imageMember, measurement, member);
		}

		public virtual IDeltaT Add(IMeasurement measurement, ValueMember member, ValueMember imageMember)
		{
			return _deltas.Add(measurement, member, imageMember);
		}

		public virtual IDeltaT Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2)
		{
			return _deltas.Add(measurement1, member1, measurement2, member2);
		}

		public virtual void Add(IDeltaT deltaT)
		{
			_deltas.Add(deltaT);
		}

		#endregion IDeltas Implementation

		#region CalibrationKitVL Implementation

		/// <summary>
		/// Without an IO, the calibration flags read false and assignments are ignored.
		/// </summary>
		public virtual bool HasNUC => m_io?.HasUserNUC ?? false;

        public virtual bool HasBP => m_io?.HasUserBP ?? false;

        public virtual bool ApplyNUC
		{
			get => m_io?.ApllyUserNUC ?? false;

			set
			{
				if (m_io != null)
					m_io.ApllyUserNUC = value;
			}
		}

		public virtual bool ApplyBP
		{
			get => m_io?.ApplyUserBP ?? false;

			set
			{
				if (m_io != null)
					m_io.ApplyUserBP = value;
			}
		}

		#endregion CalibrationKitVL Implementation

		protected int[] Histogram
        {
            get => _histogram;

            set => _histogram = value;
        }

        /// <summary>
        /// Distance, emissivity and reflected temperature are always applied. Transmission and
        /// atmospheric temperature are applied only when Transmission &gt; 0. The external optics
        /// pair is applied only when its transmission is &gt; 0. For example, Transmission = 0
        /// keeps the frame's current transmission and atmospheric temperature.
        /// </summary>
        private void SetRadiometricData(IRadiometricData objectParameters)
		{
			Distance = objectParameters.Distance;
			Emissivity = objectParameters.Emissivity;
			ReflectedTemperature = objectParameters.ReflectedTemperature;
			if (objectParameters.Transmission > 0)
			{
				Transmission = objectParameters.Transmission;
				AtmosphericTemperature = objectParameters.AtmosphericTemperature;
			}

			// A transmission of NaN also fails this test, so NaN leaves the external optics values
			// unchanged.
			if (!(objectParameters.ExternalOpticsTransmission > 0)) return;
			ExternalOpticsTemperature = objectParameters.ExternalOpticsTemperature;
			ExternalOpticsTransmission = objectParameters.ExternalOpticsTransmission;
		}

		/// <summary>
		/// This copies every parameter, including RelativeHumidity and ReferenceTemperature.
		/// SetRadiometricData never writes those two back; in this class they always read 0.
		/// </summary>
		private void SaveCurrentRadiometricData(IRadiometricData data)
		{
			data.Distance = Distance;
			data.Emissivity = Emissivity;
			data.ReflectedTemperature = ReflectedTemperature;
			data.Transmission = Transmission;
			data.AtmosphericTemperature = AtmosphericTemperature;
			data.RelativeHumidity = RelativeHumidity;
			data.ExternalOpticsTemperature = ExternalOpticsTemperature;
			data.ExternalOpticsTransmission = ExternalOpticsTransmission;
			data.ReferenceTemperature = ReferenceTemperature;
		}

		#region IDisposable Support

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		///     This code added to correctly implement the disposable pattern.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Both paths end in Clear. Only the disposing path releases managed fields.
			if (disposing)
			{
				Clear(true);

				GC.SuppressFinalize(this);
			}
			else
			{
				Clear(false);
			}
		}

		#endregion IDisposable Support
	}
}
