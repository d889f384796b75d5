/*
 * Wraps an infrared image file as a persistence entity that reads its data from, and writes edits
 * to, a connected IR file model. Connect attaches the model, loads any embedded voice note and
 * refreshes the cached XML. Each editing method (measurements, palette, scale, alarms, isotherms,
 * units, text annotations) locks the shared FileModel, forwards the change to the model, refreshes
 * cached values from the XML when UpdatesXmlOnWrite is set, and marks the file dirty. Rendered
 * palette previews are cached in a static dictionary per file format, so every instance shares
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.EMM.Areas;
using Valvobex.Cronos.EMM.Status.Artifact;
using Valvobex.Cronos.EMM.Utilities;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.Model;
using Valvobex.Cronos.Model.Sequence;
using Valvobex.Model.Entities.LibraryEntities;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Implements the isotherm, palette, alarm and colorization interfaces by delegating to the
    /// same connected IR file model, so changes made through any interface land in the same file.
    /// </summary>
    public class IRImageDataItem : ImageDataItem,
        IIrImageDataEntity, IIsotherm, IPalette, IAlarm, IColorization
    {
        /// <summary>
        /// Static cache shared by all instances, keyed by the model's FormatID. Each entry lists
        /// palette elements in document order, paired with a rendered scale bitmap, or with null
        /// for separators. Every access goes through a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<string, List<KeyValuePair<XElement, Bitmap>>> _paletteDictionary = new Dictionary<string, List<KeyValuePair<XElement, Bitmap>>>();

        /// <summary>
        /// Hides the base property with a typed view; yields null when the base model is not an
        /// IIRFileModel.
        /// </summary>
        protected IIRFileModel ConnectedFileModel => base.ConnectedFileModel as IIRFileModel;

        private ICollection<InspectionItemGroup> _inspectionItemGroups;
        /// <summary>
        /// Set only by UpdateXmlData, so it stays 0 until the first refresh.
        /// </summary>
        private int _numberOfFrames;
        public virtual double MaxTemp { get; set; }
        public virtual double MinTemp { get; set; }
        public virtual short VisibleParameterCount { get; set; }
        public virtual short VisibleMeasurementResultCount { get; set; }
        public virtual string TitleComment { get; set; }
        public virtual string UserComment { get; set; }

        /// <summary>
        /// Gets or sets the inspection groups.
        /// </summary>
        /// <value>
        /// The inspection groups.
        /// </value>
        public virtual ICollection<InspectionItemGroup> InspectionItemGroups
        {
            // Creates the collection lazily and hooks the fixup handler, so adding a group to a
            // fresh entity also registers this item on that group.
            get
            {
                if (_inspectionItemGroups == null)
                {
                    var newCollection = new FixupCollection<InspectionItemGroup>();
                    newCollection.CollectionChanged += FixupInspectionItemGroups;
                    _inspectionItemGroups = newCollection;
                }
                return _inspectionItemGroups;
            }
            set
            {
                // Reassigning the same instance is a no-op, which keeps the handler from being
                // attached twice.
                if (!ReferenceEquals(_inspectionItemGroups, value))
                {
                    var previousValue = _inspectionItemGroups as FixupCollection<InspectionItemGroup>;
                    if (previousValue != null)
                    {
                        // Detach from the old collection, or edits to it would keep changing the
                        // groups' back-references.
                        previousValue.CollectionChanged -= FixupInspectionItemGroups;
                    }
                    _inspectionItemGroups = value;
                    // A plain collection that is not a FixupCollection is stored without a
                    // handler, so later changes to it are not mirrored on the groups.
                    var newValue = value as FixupCollection<InspectionItemGroup>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupInspectionItemGroups;
                    }
                }
            }
        }
        #region Fixup

        /// <summary>
        /// Keeps the opposite side of the group relationship in step. Groups added here gain this
        /// item in their IRImageDataItems, and removed groups lose it. The Contains checks stop an
        /// item from being listed twice when both sides are edited.
        /// </summary>
        private void FixupInspectionItemGroups(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (InspectionItemGroup item in e.NewItems)
                {
                    if (!item.IRImageDataItems.Contains(this))
                    {
                        item.IRImageDataItems.Add(this);
                    }
                }
            }
            // A replace action carries both NewItems and OldItems, so both branches can run for a
            // single event.
            if (e.OldItems != null)
            {
                foreach (InspectionItemGroup item in e.OldItems)
                {
                    if (item.IRImageDataItems.Contains(this))
                    {
                        item.IRImageDataItems.Remove(this);
                    }
                }
            }
        }

        #endregion Fixup
        /// <summary>
        /// Lazily filled by OriginalSize and never reset afterwards.
        /// </summary>
        private Size? _originalSize = null;

        public IRImageDataItem()
        {
            // New entities start as IR module images that refresh XML after every write; Connect
            // later switches this off for sequences.
            ImageType = ImageType.IR_MODULE;
            UpdatesXmlOnWrite = true;

        }

        /// <summary>
        /// The copy and exact flags go to the base class unchanged; this class only adds its own
        /// scalar fields on top.
        /// </summary>
        protected IRImageDataItem(IRImageDataItem source, bool copy, bool exact) : base(source, copy, exact)
        {
            DeepCloneMembers(source);
        }



        /// <summary>
        /// Copies only the six scalar values. The inspection group collection is not carried over,
        /// so a clone starts with no groups.
        /// </summary>
        private void DeepCloneMembers(IRImageDataItem source)
        {
            MaxTemp = source.MaxTemp;
            MinTemp = source.MinTemp;
            VisibleMeasurementResultCount = source.VisibleMeasurementResultCount;
            VisibleParameterCount = source.VisibleParameterCount;
            UserComment = source.UserComment;
            TitleComment = source.TitleComment;
        }

        public override IPersistenceEntity DeepClone()
        {
            // The three copy methods differ only in the flags passed to the protected constructor:
            // clone is (false,false), copy is (true,false), exact is (false,true).
            return new IRImageDataItem(this, false, false);
        }

        public override IPersistenceEntity DeepCopy()
        {
            return new IRImageDataItem(this, true, false);
        }

        public override IPersistenceEntity ExactCopy()
        {
            return new IRImageDataItem(this, false, true);
        }

        public override void Connect(IDomainModel fileModel)
        {
            base.Connect(fileModel);
            var element = new XmlDataElement(XmlData);
            var frameElement = element.ImageProvider.FileInformation;
            var numberOfFrames = frameElement.NumberOfFrames;
            // For sequence files, edit methods skip the per-write XML refresh. The methods that
            // refresh unconditionally (SetHistogram, SetAlarm) still do it.
            UpdatesXmlOnWrite = !IsSequence;
            // The voice note must be read from the XML before ResetXmlData runs.
            InitVoice();
            ResetXmlData();
        }

        /// <summary>
        /// Gets the size of the image from the actual file image (before any rotation/cropping).
        /// </summary>
        /// <value>
        /// The size of the image.
        /// </value>
        public Size OriginalSize
        {
            get
            {
                // Computed once from the camera info in the XML. Without camera info the result is
                // cached as 0x0 and never retried.
                if (!_originalSize.HasValue)
                {
                    var element = new XmlDataElement(XmlData);
                    if (element.CameraInfo != null)
                    {
                        _originalSize = new Size(element.CameraInfo.OriginalWidth, element.CameraInfo.OriginalHeight);
                    }
                    else
                    {
                        _originalSize = new Size(0, 0);
                    }
                }

                return _originalSize.Value;
            }
        }

        public bool IsTiffFile
        {
            get
            {
                // An invalid item never reaches the file checks, so a missing file reads as not
                // TIFF and not UltraMax.
                if (!IsValid)
                {
                    return false;
                }

                return IsTiffFormat();
            }
        }

        public bool IsUltraMax
        {
            get
            {
                if (!IsValid)
                {
                    return false;
                }

                return IsUltraMaxFromFile();
            }
        }

        public override bool IsValid
        {
            get
            {
                // An IR_MODULE item whose model identifier reports a non-IR type is rejected.
                // Otherwise validity depends only on whether the file exists at FullName, so a
                // null ModelIdentifier does not disqualify it.
                if (ImageType == ImageType.IR_MODULE && ModelIdentifier != null &&
                    ModelIdentifier.ModelType != ModelType.IR)
                {
                    return false;
                }

                return File.Exists(FullName);
            }
        }

        private void InitVoice()
        {
            // A voice item is created only when a Sound element exists and its size is positive.
            // Otherwise VoiceItem stays null and VoiceIsLoaded stays false.
            var element = new XmlDataElement(XmlData);
            var sound = element.Sound;
            if (sound != null && sound.Size > 0)
            {
                var voiceItem = new SoundDataItem();
                voiceItem.Initialize(FullName, UniqueID, sound);
                VoiceItem = voiceItem;
                VoiceIsLoaded = true;
            }
        }

        /// <summary>
        /// Gets the image in full raster size.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public override Image Image
        {
            get
            {
                Log.Logger.Require(FileModel != null, "FileModel != null");
                // Returns null when there is no file model, so callers must handle a missing
                // image.
                if (FileModel == null)
                {
                    return null;
                }
                try
                {
                    // Lock on the shared file model so rendering cannot interleave with edits made
                    // by the write-through methods.
                    lock (FileModel)
                    {
                        var y = new ImageWrapper();
                        // Renders the full raster image into the wrapper through the connected
                        // model.
                        ConnectedFileModel.GetImage(y, 0, 0);
                        // fix size
                        var b = y.Image();
                        // Reading the image also updates ImageSize to the rendered dimensions, for
                        // example 640x480. ScaleImage does not do this.
                        ImageSize = new Size(b.Width, b.Height);

                        return b;
                    }
                }
                catch (OutOfMemoryException)
                {
                    return null;
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the scale bitmap of the IR image (not full raster).
        /// </summary>
        /// <value>
        /// The scale image.
        /// </value>
        public Image ScaleImage
        {
            get
            {
                try
                {
                    Log.Logger.Require(FileModel != null, "FileModel != null");
                    lock (FileModel)
                    {
                        // The scale bitmap is a small legend rather than the image raster, so its
                        // size must not be written into ImageSize.
                        var b = ConnectedFileModel.ScaleBitmap();
                        return b; // don't change size here
                    }
                }
                catch (OutOfMemoryException)
                {
                    return null;
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
		}

		#region overriden internal properties

		/// <summary>
		/// Maps the base class's comment hooks onto the public persisted TitleComment and
		/// UserComment properties.
		/// </summary>
		protected override string InternalTitleComment
		{
			get { return TitleComment; }
			set { TitleComment = value; }
		}

		protected override string InternalUserComment
		{
			get { return UserComment; }
			set { UserComment = value; }
		}


        #endregion

        #region IIRImageDataEntity Members

        /// <summary>
        /// Set only by InitVoice when a non-empty sound element is found.
        /// </summary>
        public bool VoiceIsLoaded { get; private set; }

        public ISoundDataEntity VoiceItem { get; private set; }

        public void UpdateXml()
        {
            UpdateXmlData();
        }

        /// <summary>
        /// Usual write pattern: under the model lock, apply the change, refresh the cached XML
        /// values if UpdatesXmlOnWrite is set, then mark the file dirty.
        /// </summary>
        public void UpdateMeasurementShapes(XElement[] shapes)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.UpdateMeasurementShapes(shapes);
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public void SetUnit(TemperatureUnit temperatureUnit, DistanceUnit distanceUnit)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            // Both units go into one Unit element with two attributes. Unlike the other setters,
            // the XML refresh runs outside the lock and IsFileDirty is not set.
            var element = new XElement("Unit");
            element.SetAttributeValue(XNames.ImageProcessor.TemperatureUnitAttributeXName, temperatureUnit);
            element.SetAttributeValue(XNames.ImageProcessor.DistanceUnitAttributeXName, distanceUnit);
            lock (FileModel)
            {
                ConnectedFileModel.SetUnit(element);
            }

            if (UpdatesXmlOnWrite)
            {
                UpdateXmlData();
            }
        }

        public bool UpdatesXmlOnWrite { get; set; }

        public void AddMeasurement(XElement xml)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                // A null element skips the model call, but the XML refresh and the dirty flag
                // still happen.
                if (xml != null)
                {
                    ConnectedFileModel.AddMeasurementShape(xml);
                }
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public void RemoveAgcRectangle()
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.RemoveRectangleFromAGC();
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public ColorDistribution ColorDistribution
        {
            get
            {
                Log.Logger.Require(FileModel != null, "FileModel != null");
                // The getter reads without taking the model lock; only the setter locks.
                return ConnectedFileModel.GetColorDistributionMode();
            }
            set
            {
                Log.Logger.Require(FileModel != null, "FileModel != null");
                lock (FileModel)
                {
                    ConnectedFileModel.SetColorDistributionMode(value);
                    IsFileDirty = true;
                }
            }
        }

        public List<ColorDistribution> SupportedColorDistributions
        {
            get
            {
                Log.Logger.Require(FileModel != null, "FileModel != null");
                return ConnectedFileModel.GetSupportedColorDistributionModes;
            }
        }

        public void SetAgcRectangle(XElement xml)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                // As with AddMeasurement, a null rectangle still refreshes XML and marks the file
                // dirty.
                if (xml != null)
                {
                    ConnectedFileModel.SetAGCRectangle(xml);
                }
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public void RemoveMeasurement(XElement xml)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                // Wraps the single element in an array, because the model removes shapes in
                // batches.
                ConnectedFileModel.RemoveMeasurementShapes(new[] { xml });
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public void ChangePalette(XElement paletteElement)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.ChangePalette(paletteElement);
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public void SetScale(XElement scaleElement)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.SetScale(scaleElement);
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public void ResetScale()
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.ResetScale();
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        /// <summary>
        /// Always refreshes XML, whatever UpdatesXmlOnWrite says, and does not mark the file dirty.
        /// </summary>
        public void SetHistogram(XElement histogramInfo)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.SetHistogram(histogramInfo);

                // It is enough to update this element
                var shapesChanged = new[] { histogramInfo };
                // After the histogram is stored, only the histogram element itself is pushed back
                // as a changed shape.
                ConnectedFileModel.UpdateMeasurementShapes(shapesChanged);
                UpdateXmlData();
            }
        }

        public void SetParameter(XElement parameterInfo)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.UpdateObjectParameters(parameterInfo);
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        /// <summary>
        /// Refreshes XML unconditionally, even for sequences, then marks the file dirty.
        /// </summary>
        public void SetAlarm(XElement xml)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.SetAlarm(xml);
                UpdateXmlData();
                IsFileDirty = true;
            }
        }

        /// <summary>
        /// Builds one TextAnnotations element from the label and dictionary pairs. Each child is
        /// indexed from 0 in enumeration order: pairs {A:1, B:2} produce children with indexes 0
        /// and 1. A null dictionary sends an empty element without the label attribute.
        /// </summary>
        public void UpdateTextAnnotations(string textAnnotationLabel, Dictionary<string, string> labelValuePairs)
        {
            try
            {
                var element = new XElement(XNames.ImageProcessor.TextAnnotationsXName);
                if (labelValuePairs != null)
                {
                    element.SetAttributeValue(XNames.ImageProcessor.LabelAttributeXName, textAnnotationLabel);
                    var index = 0;
                    foreach (var labelValuePair in labelValuePairs)
                    {
                        var labelElement = new XElement(XNames.ImageProcessor.TextAnnotationXName);
                        labelElement.SetAttributeValue(XNames.ImageProcessor.LabelAttributeXName, labelValuePair.Key);
                        labelElement.SetAttributeValue(XNames.ImageProcessor.ValueAttributeXName,
                            labelValuePair.Value);
                        labelElement.SetAttributeValue(XNames.ImageProcessor.IndexAttributeXName, index);
                        element.Add(labelElement);
                        index++;
                    }
                }
                // Unlike the other setters, FileModel is not checked here. Any failure, including
                // a null model, is caught below and only logged.
                lock (FileModel)
                {
                    ConnectedFileModel.UpdateTextAnnotation(element);
                    if (UpdatesXmlOnWrite)
                    {
                        UpdateXmlData();
                    }
                    IsFileDirty = true;
                }
            }
            catch (Exception ex)
            {
                Log.Logger.TraceError("Could not update text annotation.", ex);
            }
        }

        #endregion

        #region IPalette members

        public IEnumerable<KeyValuePair<XElement, Bitmap>> Palettes
        {
            get
            {
                ModelIdentifier modelId;
                // The whole lookup-or-build runs under the dictionary lock, so only one thread
                // renders the palettes for a given format, and later callers reuse that list.
                lock (_paletteDictionary)
                {
                    modelId = ((IDomainModel)ConnectedFileModel).ModelIdentifier();
                    if (!_paletteDictionary.ContainsKey(modelId.FormatID))
                    {
                        InitalizePalettes(modelId);
                    }
                    return _paletteDictionary[modelId.FormatID];
                }
            }
        }

        /// <summary>
        /// Resolves a separate, temporary file model for the format and renders each palette on it,
        /// leaving the connected image's own palette untouched.
        /// </summary>
        private void InitalizePalettes(ModelIdentifier modelId)
        {
            using (IIRFileModel irFileModel = _modelFactory.ResolveFileModel<IIRFileModel>(modelId))
            {
                var tempItem = new List<KeyValuePair<XElement, Bitmap>>();
                var paletteElements = ((IDomainModel)irFileModel).XmlData()
                    .Descendants(XNames.ImageProcessor.PaletteTypeXName);
                foreach (var paletteElement in paletteElements)
                {
                    // Palette values starting with "separator", compared case-insensitively, are
                    // menu dividers: they are stored with a null bitmap and never applied.
                    if (paletteElement.Attribute(XNames.ImageProcessor.PaletteValueAttributeXName).Value.ToLowerInvariant()
                        .StartsWith("separator"))
                    {
                        KeyValuePair<XElement, Bitmap> emptyItem = new KeyValuePair<XElement, Bitmap>(paletteElement, null);
                        tempItem.Add(emptyItem);
                    }
                    else
                    {
                        // Applying the palette first makes ScaleBitmap render that palette's color
                        // legend as its preview.
                        irFileModel.ChangePalette(paletteElement);
                        var uiPalette = new KeyValuePair<XElement, Bitmap>(paletteElement,
                            irFileModel.ScaleBitmap());
                        tempItem.Add(uiPalette);
                    }
                }
                // Add throws if the key already exists; the caller's lock together with its
                // ContainsKey check keeps each format from being added twice.
                _paletteDictionary.Add(modelId.FormatID, tempItem);
            }
        }

        #endregion IPalette members

        protected override Image CreateThumbnailFromImage()
        {
            Image thumb;
            // The Image getter takes the same lock on this thread; Monitor locks are reentrant, so
            // the nested lock does not block.
            lock (FileModel)
            {
                thumb = GetThumbnailImage(Image);
            }
            return thumb;
        }

        public void ConvertUltraMaxToIrImage()
        {
            // The conversion acts directly on the base file model, cast to the processor control
            // interface. No XML refresh or dirty flag is applied here.
            IIRImageProcessorControl fileModel = base.FileModel as IIRImageProcessorControl;
            fileModel.ConvertFromUltraMax();
        }

		/// <summary>
		/// Initializes the dates if they don't exist.
		/// </summary>
		protected override void InitDates()
		{
			// Keeps the base behavior without changes.
			base.InitDates();
		}

        /// <summary>
		/// Gets the number of Frames in seqence image, if not a sequence returns 0;
		/// </summary>
		/// <returns>0 (if not a sequence) or number of frames</returns>
		public int GetNumberOfFrames()
		{
			// Returns the frame count cached by the last UpdateXmlData call, which is 0 before any
			// refresh.
			var element = new XmlDataElement(XmlData);
			var frameElement = element.ImageProvider.FileInformation;
			var numberOfFrames = frameElement.NumberOfFrames;
			return _numberOfFrames;
		}

        /// <summary>
        /// Updates the values taken from the module's xml data.
        /// </summary>
        protected override void UpdateXmlData()
        {
            // The base refresh runs first, so XmlData holds the current model state before the
            // derived values below are computed.
            base.UpdateXmlData();

			var element = new XmlDataElement(XmlData);
			var frameElement = element.ImageProvider.FileInformation;
			// The frame count is cached here for GetNumberOfFrames.
			_numberOfFrames = frameElement.NumberOfFrames;

			var measurementImageElement = element.MeasurementImage;

            // Without a measurement image the method returns early, leaving the temperatures and
            // counts at their previous values.
            if (measurementImageElement == null)
            {
                Log.Logger.TraceError("No measurement image! " + FileModel.ToString());
                return;
            }

            var results = measurementImageElement.Results;

            // Single requires exactly one Max result and one Min result; zero or duplicate entries
            // throw.
            MaxTemp = results
                .Where(r => r.Name == XNames.ImageProcessor.MaxAttributeXName)
                .Select(r => r.AsDouble)
                .Single();
            MinTemp = results
                .Where(r => r.Name == XNames.ImageProcessor.MinAttributeXName)
                .Select(r => r.AsDouble)
                .Single();

            // default
            if (VisibleParameterCount == 0)
            {
                VisibleParameterCount = 10;
            }

            var parameterCount = 0;

            // Counts the result elements named Max, Min, Average or Value, plus every
            // ExternalSensor element. For example, one spot with Value, one box with Max, Min and
            // Average, and one sensor gives 1 + 1 + 1 + 1 + 1 = 5.
            var attributes = XmlData.DescendantsAndSelf(XNames.ImageProcessor.ResultXName)
                 .Select(r => r.Attribute(XNames.DomainModel.NameAttributeXName));
            parameterCount += attributes.Count(r => r.Value == XNames.ImageProcessor.MaxAttributeXName.ToString());
            parameterCount += attributes.Count(r => r.Value == XNames.ImageProcessor.MinAttributeXName.ToString());
            parameterCount += attributes.Count(r => r.Value == XNames.ImageProcessor.AverageAttributeXName.ToString());
            parameterCount += attributes.Count(r => r.Value == XNames.ImageProcessor.ValueAttributeXName.ToString());
            parameterCount += XmlData.DescendantsAndSelf(XNames.ImageProcessor.ExternalSensorXName).Count();

            // Narrowed to short to match the persisted property.
            VisibleMeasurementResultCount = (short)parameterCount;
        }

        #region IDisposable Members
        private bool _disposed = false;
        /// <summary>
        /// Suppressing finalization is safe because all cleanup happens in the managed branch.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Clears the cached overlay image to re-create another one
        /// </summary>
        public void ClearOverlayCache()
        {
            // Disposes and clears the cached overlay, so the next request has to render a new one.
            if (_cachedOverlayImage != null)
            {
                _cachedOverlayImage.Dispose();
                _cachedOverlayImage = null;
            }
        }

        private void Dispose(bool isDisposing)
        {
            // Repeat calls return at once, because _disposed is set in the finally block even when
            // cleanup throws.
            if (_disposed)
                return;
            
            try
            {
                if (isDisposing)
                {
                    //clean up  
                    Thumbnail = null;
                    Disconnect();
                    ClearOverlayCache();
                }
   
            }
            catch (Exception)
            {
            }
            finally
            {
                // It is critical to execute the following statement(s)
                _disposed = true;
            }
        }
        #region IIsotherm


        /// <summary>
        /// Follows the standard write pattern: apply under the lock, refresh XML if enabled, mark
        /// the file dirty.
        /// </summary>
        public void SetIsotherm(XElement element)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.SetIsotherm(element);
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        public IEnumerable<XElement> Isotherms
        {
            get
            {
                // Returns a lazy query over the current XmlData, or null when there is no XML, so
                // callers must handle null.
                if (XmlData != null)
                {
                    return XmlData.Descendants(XNames.ImageProcessor.IsothermXName);
                }
                return null;
            }
        }

        #endregion IIsotherme

        #region IPalette members

        /// <summary>
        /// Explicit interface member, reachable only through IPalette. It uses the same lock,
        /// conditional refresh and dirty-flag pattern as ChangePalette.
        /// </summary>
        void IPalette.InvertPalette(bool invert)
        {
            Log.Logger.Require(FileModel != null, "FileModel != null");
            lock (FileModel)
            {
                ConnectedFileModel.InvertPalette(invert);
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }
                IsFileDirty = true;
            }
        }

        /// <summary>
        /// Routes the interface call to the public ChangePalette, so both paths behave the same.
        /// </summary>
        void IPalette.SetPalette(XElement element)
        {
            ChangePalette(element);
        }

        #endregion IPalette members

        #region IAlarm

        IEnumerable<XElement> IAlarm.Alarms
        {
            get
            {
                // Returns null rather than an empty sequence when no XML is loaded.
                if (XmlData != null)
                {
                    return XmlData.Descendants(XNames.ImageProcessor.AlarmXName);
                }
                return null;
            }
        }

        /// <summary>
        /// Forwards to the public SetAlarm, which refreshes XML unconditionally.
        /// </summary>
        void IAlarm.SetAlarm(XElement xml)
        {
            SetAlarm(xml);
        }

        #endregion IAlarm

        #region Helper methods
        private bool IsTiffFormat()
        {
            // TIFF is identified by exact string equality against a fixed format identifier, built
            // from a constant prefix, the IR model type name and a TIFF suffix.
            ModelIdentifier modelId = ((IDomainModel)ConnectedFileModel).ModelIdentifier();
            if (modelId.FormatID == ("9DA3FDE1-5049-4229-B369-2590BFF9AE48;" + ModelType.IR.ToString() + ";TIFF"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the flag straight from the image tag in the file on disk, not from the model's
        /// XML.
        /// </summary>
        private bool IsUltraMaxFromFile()
        {
            // Get the JPEG image tag and if it's UltraMax
            bool isUltraMaxFromFile = JpegHelper.GetImageTagProperty(FullName, IMAGE_TAG.IsUltraMax);
            return isUltraMaxFromFile;
        }
        #endregion
    }
}
