/*
 * Base for image-backed data items that read and change image content through a file model, taken
 * either from a static shared cache or passed in through Connect. The static constructor resolves
 * a model factory from EntitiesUtilities.Container and builds the cache, and ValidateContainer
 * rebuilds both when that container instance changes. SetSketch, Rotate, SetMetaData and saving
 * lock the file model and reach it through ConnectedFileModel, which connects it to this file's
 * identity when needed. Each of them then calls UpdateXmlData, which refetches the cached XML and
 * re-derives the GPS, sketch and comment properties from it. InternalInitialize reads ids and size
 * and then disconnects, while saving requires a model set through Connect rather than the cached
 * one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Drawing.Imaging;
using Microsoft.Practices.Unity;


using Valvobex.Cronos.Common;
using Valvobex.Cronos.Diagnostics;
using Valvobex.Cronos.Diagnostics.Extensions;
using Valvobex.Cronos.Helpers;
using Valvobex.Cronos.Model;

using Valvobex.CrossCutting.Common;

using Valvobex.Model.Entities.Interfaces;

namespace Valvobex.Model.Entities
{
    public abstract class ImageDataItem : DataItem, IImageDataEntity
    {
        #region Fields

        /// <summary>
        /// These static fields are shared by every instance and are replaced together by
        /// InitFileModels.
        /// </summary>
        protected static IUnityContainer _container;
        protected static IModelFactory _modelFactory;
        static FileModelCache _fileModelCache;

        /// <summary>
        /// Resolved from FullName on first read of ModelIdentifier unless it was set earlier, for
        /// example by cloning.
        /// </summary>
        private ModelIdentifier _modelIdentifier;

        private string _imageFileName;
        /// <summary>
        /// Guards replacement of _fileModel. Disconnect and SetFileModel take this lock first and
        /// the model's lock second.
        /// </summary>
        private readonly object _connectLock = new object();
        /// <summary>
        /// Cached identity that the Identity property rebuilds when it becomes invalid or the path
        /// changes.
        /// </summary>
        private IdentityElement _identity;
        private IFileModel _fileModel;
        /// <summary>
        /// Cached model XML; null means the next XmlData read fetches it again.
        /// </summary>
        private XElement _xmlData;
        #endregion

        #region Abstract members

        protected abstract string InternalTitleComment { get; set; }

        protected abstract string InternalUserComment { get; set; }

        public abstract Image Image { get; }

        protected abstract Image CreateThumbnailFromImage();

        #endregion

        #region Instance properties

        public virtual int ImageDataType { get; protected set; }
        public virtual Guid? ImageID { get; set; }
        public virtual Guid? GroupID { get; set; }
        public virtual Guid? SiteID { get; set; }
        public virtual short Width { get; set; }
        public virtual short Height { get; set; }

        public ModelIdentifier ModelIdentifier
        {
            get
            {
                if (_modelIdentifier == null)
                {
                    _modelIdentifier = _modelFactory.ResolveFileModelIdentifier(FullName);
                }
                return _modelIdentifier;
            }
            set { _modelIdentifier = value; }
        }

		/// <summary>
		/// Falls back to Name when no file name has been set or it was set to an empty string.
		/// </summary>
		public string ImageFileName
		{
			get
			{
				if(!string.IsNullOrEmpty(_imageFileName))
				{
					return _imageFileName;
				}
				return Name;
			}
			set { _imageFileName = value; }
		}


        private IdentityElement Identity
        {
            get
            {
                // The identity is rebuilt whenever its Uri no longer matches FullName, so a path
                // change leads to a fresh identity.
                var uri = 
                FullName.ToUri().ToString();
                if (_identity == null || !_identity.IsValid() || _identity.Uri != uri)
                {
                    _identity = new IdentityElement()
                                 {
                                     Name = Name,
                                     Type = "File",
                                     Uri = uri
                                 };
                }
                return _identity;
            }
        }

        /// <summary>
        /// Both interface comments forward to the abstract Internal properties that derived classes
        /// supply.
        /// </summary>
        string IImageDataEntity.TitleComment
		{
            get { return InternalTitleComment;  }
            set { InternalTitleComment = value; }
        }

        string IImageDataEntity.UserComment
		{
            get { return InternalUserComment; }
            set { InternalUserComment = value; }
        }

        public bool IsUserCommentSupported { get; protected set; }
        #endregion

        /// <summary>
        /// On first read the cached model for ModelIdentifier is used, through SetFileModel(null).
        /// </summary>
        public virtual IFileModel FileModel
        {
            get
            {
                if (_fileModel == null)
                {
                    SetFileModel(null);
                }
                return _fileModel;

            }
        }

        /// <summary>
        /// Connects the model to this file's identity only when it is not already connected. The
        /// XML is reset first, so the next read comes from the new connection.
        /// </summary>
        protected virtual IFileModel ConnectedFileModel
        {
            get
            {
                var model = FileModel;
                Log.Logger.Require(
                    model != null,
                    "FileModel != null");

                if (!model.IsConnected(Identity.ToXElement()))
                {
                    try
                    {
                        ResetXmlData();
                        model.Connect(Identity.ToXElement());
                    }
                    catch (FileNotFoundException ex)
                    {
                        // A missing file is logged but not rethrown, so the caller receives the
                        // model without a connection.
                        Log.Logger.TraceError("Failed File: " + Identity.ToXElement().ToString(), ex);
                    }
                    catch (Exception ex)
                    {
                        Log.Logger.TraceError("Failed File: " + Identity.ToXElement().ToString(), ex);
                        throw;
                    }
                }
                return model;
            }
        }

        /// <summary>
        /// Fetched lazily; ResetXmlData and SetFileModel clear it so that it is refetched.
        /// </summary>
        public virtual XElement XmlData
        {
            get
            {
                if (_xmlData == null)
                {
                    UpdateXmlData();
                }
                return _xmlData;
            }
        }

        /// <summary>
        /// ImageType is a typed view over the stored integer ImageDataType.
        /// </summary>
        public ImageType ImageType
        {
            get { return (ImageType)ImageDataType; }
            set { ImageDataType = (int)value; }
        }
        /// <summary>
        /// The setter narrows to short; in an unchecked context a width of 40000 is stored as
        /// -25536.
        /// </summary>
        public virtual Size ImageSize
        {
            get
            {
                return new Size(Width, Height);
            }
            protected set
            {
                Width = (short)value.Width;
                Height = (short)value.Height;
            }
        }

        #region IImageEntity
        
        /// <summary>
        /// The GPS Latitude for the image.
        /// </summary>
        public virtual double? GPSLat { get; set; }
        
        /// <summary>
        /// The GPS Longitude for the image.
        /// </summary>
        public virtual double? GPSLong { get; set; }

        /// <summary>
        /// The image orientation.
        /// </summary>
        public ushort? Orientation { get; protected set; }

        public virtual bool IsSketchEnabled { get; set; }

        public virtual bool HasSketch { get; set; }

        /// <summary>
        /// Writes the sketch through the connected model, then refreshes the XML so that HasSketch
        /// and IsSketchEnabled follow the file, and marks the file dirty so that saving writes it
        /// out.
        /// </summary>
        public virtual void SetSketch(XElement sketchElement)
        {

            Log.Logger.Require(
                FileModel != null,
                "FileModel != null");

            lock (FileModel)
            {
                var model = ConnectedFileModel as IImageProcessorControl;
                model.SetSketch(sketchElement);
                UpdateXmlData();
                IsFileDirty = true;
            }
        }

        /// <summary>
        /// GroupID is set before the file is written, so it keeps its new value even when writing
        /// fails; that failure is only logged. A missing SiteID is passed on as Guid.Empty.
        /// </summary>
        public virtual void SetGroupId(Guid groupId)
        {
            try
            {
                GroupID = groupId;
                var siteId = Guid.Empty;
                if (SiteID.HasValue)
                {
                    siteId = SiteID.Value;
                }
                EntitiesUtilities.SetGroupAndSiteId(FullName, groupId, siteId);
            }
            catch(Exception ex)
            {
                Log.Logger.TraceError(ex.ToString());
            }
        }

        public virtual void Rotate(XElement rotateElement)
        {
            Log.Logger.Require(
                FileModel != null,
                "FileModel != null");

            lock (FileModel)
            {
                var model = ConnectedFileModel as IImageProcessorControl;
                model.Rotate(rotateElement);

                UpdateXmlData();

                // Only an angle of exactly 90 or -90 swaps the stored size, so a 640x480 image
                // becomes 480x640; 180 and other angles leave it unchanged.
                var angle = (int)rotateElement.Attribute(XNames.ImageProcessor.AngleAttributeXName);
                if (angle == 90 || angle == -90)
                {
                    var tempWidth = Width;
                    Width = Height;
                    Height = tempWidth;
                }
                IsFileDirty = true;
            }
        }

        /// <summary>
        /// Blanks the title comment on a Comment element before the model applies it, then
        /// refreshes the XML and marks the file dirty.
        /// </summary>
        public virtual void SetMetaData(XElement sElement)
        {
            Log.Logger.Require(
                FileModel != null,
                "FileModel != null");

            lock (FileModel)
            {
                ClearTitleComment(sElement);
                var model = ConnectedFileModel as IImageProcessorControl;
                model.SetMetaData(sElement);
                UpdateXmlData();
                IsFileDirty = true;
            }
        }

        #endregion

        /// <summary>
        /// Runs once per application domain, before first use, and sets up the shared factory and
        /// cache.
        /// </summary>
        static ImageDataItem()
        {
            InitFileModels();
        }

        private static void InitFileModels()
        {
            _container = EntitiesUtilities.Container;
            _modelFactory = _container.Resolve<IModelFactory>();
            _fileModelCache = new FileModelCache(_modelFactory);
        }

        #region Construction & deconstruction

        protected ImageDataItem()
            : base()
        {
            //Set some default values.
            Orientation = 1;
        }

        #endregion
        #region Clone members

        /// <summary>
        /// The same fields are copied whatever the flags are. The file model, XML and identity are
        /// not copied, so the new item reconnects lazily, while the copied ModelIdentifier spares
        /// it a new resolution.
        /// </summary>
        protected ImageDataItem(ImageDataItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            InternalClone(source);
        }

        private void InternalClone(ImageDataItem source)
        {
            ImageID = source.ImageID;
            GroupID = source.GroupID;
            SiteID = source.SiteID;
            ImageDataType = source.ImageDataType;
            ImageSize = source.ImageSize;
            ModelIdentifier = source.ModelIdentifier;
            GPSLat = source.GPSLat;
            GPSLong = source.GPSLong;
        }
        #endregion
        #region Image members

        /// <summary>
        /// Rebuilds the shared factory and cache for all instances when EntitiesUtilities.Container
        /// holds a different container instance.
        /// </summary>
        private void ValidateContainer()
        {
            if (!ReferenceEquals(_container, EntitiesUtilities.Container))
            {
                InitFileModels();
            }
        }

        #endregion
        #region Connect/disconnect members

        public virtual void Connect(IDomainModel fileModel)
        {
            SetFileModel(fileModel);
        }

        /// <summary>
        /// Errors from the model's own Disconnect are ignored. Afterwards FileModel points at the
        /// shared cached model again, not at null.
        /// </summary>
        public virtual void Disconnect()
        {
            lock (_connectLock)
            {
                if (_fileModel != null)
                {
                    lock (_fileModel)
                    {
                        var model = _fileModel;
                        Log.Logger.Require(
                            model != null,
                            "fileModel should not be null.");
                        try
                        {
                            model.Disconnect();
                        }
                        catch (Exception)
                        {
                        }
                        SetFileModel(null);
                    }
                }
            }
        }

        /// <summary>
        /// Needs ImageType to be set before it runs. A null argument selects the cached model; an
        /// argument that is not an IFileModel leaves _fileModel null, so the next FileModel read
        /// falls back to the cache.
        /// </summary>
        protected void SetFileModel(IDomainModel fileModel)
        {
            Log.Logger.Require(
                this.ImageType != ImageType.Unknown,
                "ImageType has to be set");

            lock (_connectLock)
            {
                IFileModel model;
                if (fileModel == null)
                {
                    ValidateContainer();
                    model = _fileModelCache.GetFileModel(ModelIdentifier);
                }
                else
                {
                    model = fileModel as IFileModel;
                }

                if (_fileModel != null)
                {
                    // Taking the old model's lock means the swap waits for any operation that is
                    // still holding that model.
                    lock (_fileModel)
                    {
                        _fileModel = model;
                    }
                }
                else
                {
                    _fileModel = model;
                }
                ResetXmlData();
            }
        }

        #endregion

        #region Thumbnail and rotation
        /// <summary>
        /// Fills only dates that are still unset: the creation date comes from GetPictureTaken and
        /// the modified date from the file's last write time.
        /// </summary>
        protected override void InitDates()
        {
            if (DateCreated == default(DateTime))
            {
                DateCreated = GetPictureTaken();
                DateCreatedOffset = EntitiesUtilities.GetLocalUtcOffset(DateCreated);
            }

            if (DateModified == default(DateTime))
            {
                var fi = new FileInfo(this.FullName);
                DateModified = fi.LastWriteTime;
                DateModifiedOffset = EntitiesUtilities.GetLocalUtcOffset(DateModified);
            }
        }

        /// <summary>
        /// The image ids are copied only when both the XML and its image-info part are valid. The
        /// finally block disconnects even if reading Image throws.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            var xmlData = new XmlDataElement(XmlData);

            if (xmlData.IsValid())
            {
                var imageInfo = xmlData.ImageInfo;
                if (imageInfo.IsValid())
                {
                    ImageID = imageInfo.ImageId;
                    GroupID = imageInfo.GroupId;
                    SiteID = imageInfo.SiteId;
                }
            }
            try
            {
                using (var image = this.Image)
                if (image != null)
                {
                    this.Width = (short)image.Width;
                    this.Height = (short)image.Height;
                }
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// For a JPEG, reads the metadata date taken and parses it with the current culture,
        /// restoring the stream position afterwards. If there is no date or parsing fails, the
        /// file's creation time is used. If that also fails, the default DateTime is returned.
        /// </summary>
        private DateTime GetPictureTaken()
        {
            try
            {
                if (FullName.GetIsJpeg()) 
                {
                    var savePosition = SourceStream.Position;
                    try
                    {
                        SourceStream.Position = 0;
                        var img = BitmapFrame.Create(SourceStream);
                        var meta = (BitmapMetadata)img.Metadata;
                        var dateTaken = meta.DateTaken;
                        return DateTime.Parse(dateTaken, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    catch (Exception)
                    {
                        //Do nothing
                    }
                    finally
                    {
                        SourceStream.Position = savePosition;
                    }
                }
                return new FileInfo(FullName).CreationTime;
            }
            catch (Exception)
            {
                return default(DateTime);   //0001-01-01
            }
        }

        /// <summary>
        /// Natively supported formats try the fast decoder first. When that leaves Thumbnail null,
        /// the derived class's CreateThumbnailFromImage is used instead.
        /// </summary>
        protected override void CreateThumbnail(bool loadDcImage = true)
        {
            if (Name.GetIsNativelySupportedImage())
            {
                CreateNativeThumbnail();
                
                if (Thumbnail != null)
                {
                    return;
                }
            }

            using (var thumbnail = CreateThumbnailFromImage())
            {
                Thumbnail = SerializeThumbnail(thumbnail);
            }
        }
        /// <summary>
        /// Orientation is passed by reference so the decoder can update it. Any error is swallowed
        /// so that CreateThumbnail can fall back, and the stream position is restored either way.
        /// </summary>
        protected virtual void CreateNativeThumbnail()
        {
            try
            {
                var streamPosition = SourceStream.Position;
                try
                {
                    var orientation = this.Orientation;

                    var img = new BitmapImage().Decode(SourceStream, 120, ref orientation);
                    this.Orientation = orientation;
                    CreateThumbnail(img);
                }
                finally
                {
                    SourceStream.Position = streamPosition;
                }
            }
            catch (Exception)
            {
                // Do nothing, try some other method
            }
        }

        /// <summary>
        /// Round-trips the frame through PNG in memory. Copying it into a new Bitmap frees the
        /// result from the memory stream, which GDI+ would otherwise need to keep open.
        /// </summary>
        public static Bitmap ToBitmap(BitmapSource bitmapSource)
        {
            var pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            using (var memoryStream = new MemoryStream())
            {
                pngEncoder.Save(memoryStream);
                using (var image = new Bitmap(memoryStream))
                {
                    return new Bitmap(image);
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Forces the next XmlData read to fetch from the model again.
        /// </summary>
        protected void ResetXmlData()
        {
            _xmlData = null;
        }
        /// <summary>
        /// Order matters here: SetGPSData and SetSketchData read _xmlData directly, so it has to be
        /// filled first.
        /// </summary>
        protected virtual void UpdateXmlData()
        {
            Log.Logger.Require(
                FileModel != null,
                "FileModel != null");
            lock (FileModel)
            {
                _xmlData = ConnectedFileModel.XmlData();
            }

            SetGPSData();
            SetSketchData();
            SetCommentData();
        }

        private void ClearTitleComment(XElement element)
        {
            if(element.Name == "Comment")
            {
                element.SetAttributeValue(XNames.ImageProcessor.TitleCommentAttributeXName, "");
            }
        }

        /// <summary>
        /// Both comments are cleared first so that old values do not outlive a change. A user
        /// comment attribute wins; if there is none, the title comment attribute is copied into
        /// UserComment, and TitleComment stays null. IsUserCommentSupported changes only when its
        /// attribute is present.
        /// </summary>
        protected void SetCommentData()
        {
            ((IImageDataEntity)this).UserComment = null;
            ((IImageDataEntity)this).TitleComment = null;
            var imageInfoElement = XmlData.DescendantsAndSelf(XNames.ImageProcessor.ImageInfoXName).FirstOrDefault();
            if (imageInfoElement != null)
            {
                var isUserCommentSupportedAttribute = imageInfoElement.Attribute(XNames.ImageProcessor.IsUserCommentSupportedXName);
                if (isUserCommentSupportedAttribute != null)
                {
                    var isUserCommentSupported = (Boolean)isUserCommentSupportedAttribute;
                    IsUserCommentSupported = isUserCommentSupported;
                }

                var userCommentString = (String)imageInfoElement.Attribute(XNames.ImageProcessor.UserCommentAttributeXName);
                if (userCommentString != null)
                {
                    ((IImageDataEntity)this).UserComment = userCommentString;
                }
                else
                {
                    var titleCommentString = (String)imageInfoElement.Attribute(XNames.ImageProcessor.TitleCommentAttributeXName);
                    if (titleCommentString != null)
                    {
                        ((IImageDataEntity)this).UserComment = titleCommentString;
                    }
                }
            }
        }

        /// <summary>
        /// A sketch element that has no enabled attribute makes the Boolean cast throw. The catch
        /// then leaves the earlier sketch values in place.
        /// </summary>
        protected void SetSketchData()
        {
            try
            {
                var element = _xmlData.DescendantsAndSelf(XNames.ImageProcessor.SketchXName).FirstOrDefault();
                if (element != null)
                {
                    var isEnabled = (Boolean)element.Attribute(XNames.ImageProcessor.SketchEnabledXName);
                    IsSketchEnabled = isEnabled;
                    HasSketch = true;
                }
                else
                {
                    IsSketchEnabled = false;
                    HasSketch = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the reference "N" or "E" gives a positive value; for example, a latitude of 51.5
        /// with "S" becomes -51.5. If the image-info element is missing, the GPS values are left as
        /// they were.
        /// </summary>
        protected void SetGPSData()
        {
            try
            {
                var imageInfoElement = _xmlData.DescendantsAndSelf(XNames.ImageProcessor.ImageInfoXName).FirstOrDefault();

                if (imageInfoElement != null)
                {
                    var gpsElement = imageInfoElement.Element(XNames.ImageProcessor.GPSXName);
                    if (gpsElement != null)
                    {
                        var latitude = (Double)gpsElement.Attribute(XNames.ImageProcessor.LatitudeXName);
                        var latitudeRef = (String)gpsElement.Attribute(XNames.ImageProcessor.LatitudeRefXName);

                        var longitude = (Double)gpsElement.Attribute(XNames.ImageProcessor.LongitudeXName);
                        var longitudeRef = (String)gpsElement.Attribute(XNames.ImageProcessor.LongitudeRefXName);

                        GPSLat = latitudeRef == "N" ? Math.Abs(latitude) : -Math.Abs(latitude);
                        GPSLong = longitudeRef == "E" ? Math.Abs(longitude) : -Math.Abs(longitude);
                    }
                    else
                    {
                        GPSLat = null;
                        GPSLong = null;
                    }
                }
            }
            catch (Exception)
            {
                //Some images does not have GPS info.
                //This is not an error.
            }
        }
        /// <summary>
        /// Runs only when the file is dirty and valid, and requires a model set through Connect
        /// rather than the shared cached one.
        /// </summary>
        protected override void InternalSaveFile()
        {
            if (IsFileDirty && IsValid)
            {
                Log.Logger.Require(
                    FileModel != null,
                    "FileModel != null");
                Log.Logger.Require(
                    !ReferenceEquals(FileModel, _fileModelCache.GetFileModel(ModelIdentifier)),
                    "FileModel must be set by connect before save.");

                IFileModel model;

                // A cached overlay image, if there is one, is reused. Otherwise a JPEG is loaded
                // fresh from disk and other formats use Image; a failure leaves image null.
                var image = _cachedOverlayImage;
                if (image == null)
                {
                    try
                    {
                        if (FullName.GetIsJpeg())
                        {
                            image = SetOverlayImage();
                        }
                        else
                        {
                            image = this.Image;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                lock (FileModel)
                {
                    model = ConnectedFileModel;
                    VerifyFileAccess();
                    // CSV models save from the identity alone, without passing a bitmap.
                    if(ModelIdentifier != null && ModelIdentifier.ModelType == ModelType.CSV)
                    {
                        model.Save(Identity.ToXElement());
                    }
                    else
                    {
                        // For this one format ID, the output goes to the same path with a .jpg
                        // extension, so scan.tif is saved as scan.jpg.
                        if(ModelIdentifier.FormatID == "9DA3FDE1-5049-4229-B369-2590BFF9AE48;IR;TIFF")
                        {
                            var jpgName = Path.ChangeExtension(FullName, ".jpg");
                            var jpgIdentiy = IdentityElement.CreateFromFilepath(jpgName);
                            model.Save(jpgIdentiy.ToXElement(), image as Bitmap);
                        }
                        else
                        {
                            model.Save(Identity.ToXElement(), image as Bitmap);
                        }

                    }
                    // After saving, the item is marked as having a local copy and its orientation
                    // is cleared.
                    if (!PersistenceType.HasFlag(PersistenceType.LocalCopy))
                    {
                        PersistenceType |= PersistenceType.LocalCopy;
                    }
                    Orientation = null;
                }
            }
        }

        /// <summary>
        /// FileShare.ReadWrite lets the file be read while others have it open. The conversion to
        /// Bitmap happens inside the using block, before the stream closes, and any failure falls
        /// back to Image.
        /// </summary>
        private Image SetOverlayImage()
        {
            Image image = null;
            try
            {
                using (var fileStream = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var imageFromStream = new BitmapImage();
                    imageFromStream.BeginInit();
                    imageFromStream.CacheOption = BitmapCacheOption.None;
                    fileStream.Position = 0L;
                    imageFromStream.StreamSource = fileStream;
                    imageFromStream.EndInit();
                    image = ToBitmap(imageFromStream);
                }                
            }
            catch (Exception)
            {
                image = this.Image;
            }
            return image;
        }

        /// <summary>
        /// A read-only item with no local copy is redirected to a temporary path. The XML is reset
        /// first, so that it is read again for the new location.
        /// </summary>
        private void VerifyFileAccess()
        {
            if (PersistenceType.HasFlag(PersistenceType.ReadOnly))
            {
                if (!PersistenceType.HasFlag(PersistenceType.LocalCopy))
                {
                    //File is read-only and no local available. We have to use temporary path
                    ResetXmlData();
                    SetPathToTempFolder();
                }
            }
        }

        #endregion
    }
}
