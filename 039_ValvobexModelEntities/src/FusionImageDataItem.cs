namespace Valvobex.Model.Entities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;

    using global::Valvobex.Cronos.Diagnostics.Log;
    using global::Valvobex.Cronos.Model.Interfaces;

    /// <summary>
    /// The Fusion Image Data Item.
    /// </summary>
    public class FusionImageDataItem : IRImageDataItem, IFusionImageDataEntity
    {
        /// <summary>
        /// Gets or sets DcThumbnail.
        /// </summary>
        public virtual byte[] DcThumbnail { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FusionImageDataItem"/> class.
        /// </summary>
        public FusionImageDataItem()
            : this(global::Valvobex.Cronos.Model.ImageType.Fusion)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FusionImageDataItem"/> class.
        /// </summary>
        /// <param name="imageType">The image type.</param>
        public FusionImageDataItem(global::Valvobex.Cronos.Model.ImageType imageType)
        {
            // The type is fixed here, before any other member is set; IsValid reads it to decide
            // whether the camera model matters.
            this.ImageType = imageType;

            // Setting "null" to enforce the database to be saved again
            Orientation = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FusionImageDataItem"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="copy">deep copy</param>
        /// <param name="exact">is the copy exact</param>
        protected FusionImageDataItem(FusionImageDataItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            // Setting "null" to enforce the database to be saved again
            Orientation = null;
            // Runs after the base copy and after Orientation is cleared, so the copy keeps the
            // source thumbnail but still forces its orientation to be saved again.
            DeepCloneMembers(source);
        }

        /// <summary>
        ///  Copies members of the source instance to new instance.
        /// </summary>
        /// <param name="source">The source.</param>
        private void DeepCloneMembers(FusionImageDataItem source)
        {
            // The byte array is shared by reference, not duplicated, so the copy and the source
            // point at the same thumbnail buffer until one of them assigns a new array.
            DcThumbnail = source.DcThumbnail;
        }

        /// <summary>
        /// Deep clones this instance.
        /// </summary>
        /// <returns>the entity</returns>
        public override global::Valvobex.Cronos.Model.Interfaces.IPersistenceEntity DeepClone()
        {
            // The flag pair selects the copy kind: (false, false) is a clone, (true, false) a deep
            // copy and (false, true) an exact copy. The same pairs are used in every entity.
            return new FusionImageDataItem(this, false, false);
        }

        /// <summary>
        /// Copies the deep.
        /// </summary>
        /// <returns>the entity</returns>
        public override global::Valvobex.Cronos.Model.Interfaces.IPersistenceEntity DeepCopy()
        {
            return new FusionImageDataItem(this, true, false);
        }

        /// <summary>
        /// Exacts the copy.
        /// </summary>
        /// <returns>the entity</returns>
        public override global::Valvobex.Cronos.Model.Interfaces.IPersistenceEntity ExactCopy()
        {
            return new FusionImageDataItem(this, false, true);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // A Fusion item is only valid on the IR_Series_CCD model type. A null
                // ModelIdentifier skips this check, so validity then rests on the file alone.
                if ((ImageType == global::Valvobex.Cronos.Model.ImageType.Fusion) 
                    && (ModelIdentifier != null) 
                    && (ModelIdentifier.ModelType != global::Valvobex.Cronos.Model.ModelType.IR_Series_CCD))
                {
                    return false;
                }

                // Any other image type, or a Fusion item with no model identifier, is valid
                // exactly when its file exists on disk.
                return File.Exists(FullName);
            }
        }

        /// <summary>
        /// Sets the fusion.
        /// </summary>
        /// <param name="fusionElement">The fusion element.</param>
        /// <exception cref="XmlException">Error occured while reading the XML</exception>
        /// <exception cref="InvalidCastException">Mode attribute can not be converted to enum</exception>
        /// <exception cref="FormatException">Alpha or Level attribute is not a numerical value</exception>
        public void SetFusion(XElement fusionElement)
        {
            // The lock below uses FileModel as its monitor, so it must not be null. Locking a null
            // reference would throw before any fusion data is written.
            Logger.Require(FileModel != null, "FileModel != null");

            lock (FileModel)
            {
                ConnectedFileModel.SetFusion(fusionElement);

                // The XML copy is refreshed only when the entity is set to do so. The file is
                // marked dirty in both cases, so the change is written out on the next save.
                if (UpdatesXmlOnWrite)
                {
                    UpdateXmlData();
                }

                this.IsFileDirty = true;
            }
        }

        #region IFusionImageDataEntity Members

        /// <summary>
        /// Gets or sets the image of DC image thumbnail.
        /// </summary>
        Image IFusionImageDataEntity.DcThumbnail
        {
            get
            {
                return this.DcThumbnailAsImage;
            }

            set
            {
                this.DcThumbnailAsImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the DcThumbnail as an image.
        /// </summary>
        private Image DcThumbnailAsImage
        {
            get
            {
                // A null byte array means there is no thumbnail, and null is returned without
                // logging anything.
                if (this.DcThumbnail != null)
                {
                    // The stream stays open only while this block runs, and GDI+ expects a
                    // Bitmap's stream to live as long as the bitmap, so a copy is returned.
                    using (var byteStream = new MemoryStream(this.DcThumbnail) { Position = 0 })
                    {
                        try
                        {
                            // Unreadable bytes raise ArgumentException. That case is logged and
                            // the getter returns null instead of throwing.
                            using (var streamBitmap = new Bitmap(byteStream))
                            {
                                return new Bitmap(streamBitmap);
                            }
                        }
                        catch (ArgumentException exc)
                        {
                            Logger.TraceError(exc.Message, exc);
                        }
                    }
                }

                return null;
            }

            set
            {
                if (value != null)
                {
                    // The image passed in is scaled to thumbnail size first, and the array keeps
                    // only the serialized result.
                    this.DcThumbnail = SerializeThumbnail(this.GetThumbnailImage(value));
                }
                else
                {
                    this.DcThumbnail = null;
                }
            }
        }

        /// <summary>
        /// Creates the thumbnail.
        /// </summary>
        /// <param name="loadDcImage">Load DC image.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "Requested by Sven")]
        protected override void CreateThumbnail(bool loadDcImage = true)
        {
            base.CreateThumbnail(loadDcImage);

            // The base thumbnail is always made. The DC thumbnail is skipped when loadDcImage is
            // false, so the earlier DcThumbnail value is kept.
            if (!loadDcImage)
            {
                return;
            }

            CreateDcThumbnail();
        }

        /// <summary>
        /// Creates the DC thumbnail.
        /// </summary>
        public void CreateDcThumbnail()
        {
            // DcImage renders in DigitalCameraOnly mode and may return null on failure, so
            // GetThumbnailImage can receive null here.
            using (var thumbnail = this.GetThumbnailImage(this.DcImage))
            {
                this.DcThumbnail = SerializeThumbnail(thumbnail);
            }
        }

        /// <summary>
        /// Gets or sets the dc image size.
        /// </summary>
        /// <remarks>The DC image isn't supposed to be compressed</remarks>
        public Size DcImageSize
        {
            get
            {
                // This shares the backing size with the base ImageSize, so setting DcImageSize
                // also changes ImageSize.
                return base.ImageSize;
            }

            protected set
            {
                base.ImageSize = value;
            }
        }

        /// <summary>
        /// Gets the image (rendering it if necessary).
        /// </summary>
        public Image DcFullImage
        {
            get
            {
                // Here the lock comes before the Require check, so a null FileModel throws at the
                // lock rather than being reported by Require.
                lock (FileModel)
                {
                    Logger.Require(FileModel != null, "FileModel != null");

                    try
                    {
                        // A missing file, a bad argument or running out of memory gives null
                        // instead of an exception. Callers must handle null.
                        return ConnectedFileModel.GetFullVisualImage();
                    }
                    catch (OutOfMemoryException)
                    {
                    }
                    catch (FileNotFoundException)
                    {
                    }
                    catch (ArgumentException)
                    {
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the image (rendering it if necessary).
        /// </summary>
        public Image DcImage
        {
            get
            {
                lock (FileModel)
                {
                    Logger.Require(FileModel != null, "FileModel != null");

                    // The size is reset first so that any failed render leaves it at 0 x 0 instead
                    // of a size left over from an earlier render.
                    this.DcImageSize = new Size(0, 0);

                    // Try to temporarily use a "DigitalCamera mode" fusionElement.
                    // The code has been added for collecting corrected DC images in an easy way.
                    // It should not make any problem unless trying to rendering when the mode is something else
                    // than "DigitalCamera".
                    FusionElement oldFusionElement = null;
                    try
                    {
                        // A fusion element is returned only when the current mode is not
                        // DigitalCameraOnly. When it is null, the image is rendered as it is, with
                        // no switch and no restore.
                        oldFusionElement = GetOldFusionElement(XmlData);
                        if (oldFusionElement != null)
                        {
                            var dcFusionElement = CreateDcFusionElement(XmlData);
                            if (dcFusionElement != null)
                            {
                                // The mode is switched temporarily, so the Image getter below
                                // renders the visual camera picture in colour.
                                ConnectedFileModel.SetFusion(dcFusionElement.ToXElement());
                            }
                        }

                        var image = this.Image;
                        // The size is recorded only after a successful render, so a successful
                        // call always leaves a nonzero size.
                        this.DcImageSize = new Size(image.Width, image.Height);
                        return image;
                    }
                    catch (OutOfMemoryException)
                    {
                    }
                    catch (FileNotFoundException)
                    {
                    }
                    catch (ArgumentException)
                    {
                    }
                    finally
                    {
                        // The original fusion is restored whether the render succeeded or failed.
                        // Errors during the restore are swallowed so they cannot hide the returned
                        // image or the null result.
                        try
                        {
                            if (oldFusionElement != null)
                            {
                                ConnectedFileModel.SetFusion(oldFusionElement.ToXElement());
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                return null;
            }
        }

        #endregion

        private static FusionElement GetOldFusionElement(XElement xmlData)
        {
            var xmlDataElement = new XmlDataElement(xmlData);
            var fusion = xmlDataElement.Fusion;
            // Returns null when there is no fusion data or it is already DigitalCameraOnly. Either
            // way, no switch and no restore is needed.
            if ((fusion != null) && (fusion.Mode != global::Valvobex.Cronos.Model.FusionMode.DigitalCameraOnly))
            {
                // A copy is returned so the saved settings cannot change when the live element is
                // later changed to DC mode.
                return xmlDataElement.FusionElementCopy;
            }

            return null;
        }

        private static FusionElement CreateDcFusionElement(XElement xmlData)
        {
            var xmlDataElement = new XmlDataElement(xmlData);
            var fusionElement = xmlDataElement.FusionElementCopy;
            if (fusionElement != null)
            {
                // Black-and-white is turned off together with the mode change, so the DC render is
                // always in colour.
                fusionElement.Mode = global::Valvobex.Cronos.Model.FusionMode.DigitalCameraOnly;
                fusionElement.VisualImageBlackAndWhite = false;
            }

            return fusionElement;
        }
    }
}
