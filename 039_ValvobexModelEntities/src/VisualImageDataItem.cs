using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Diagnostics.Log.MethodEntries;
using Valvobex.Cronos.Model;
using Valvobex.Cronos.Model.Interfaces;
using Valvobex.Model.Entities.Interfaces;
using ImageType = Valvobex.Cronos.Model.ImageType;
namespace Valvobex.Model.Entities
{
    /// <summary>
    /// A base class for standard visual images.
    /// </summary>
    public class VisualImageDataItem : ImageDataItem, IVisualImageDataEntity
    {
        #region ADO.NET Members
        /// <summary>
        /// Comment attached to the image instance, normally as a label.
        /// </summary>
		public virtual string TitleComment { get; set; }
 
        /// <summary>
        /// Comment attached to the image file.
        /// </summary>
        public virtual string UserComment { get; set; }

        /// <summary>
        /// Inspection Item Group List
        /// </summary>
        public virtual ICollection<InspectionItemGroup> InspectionItemGroups 
        { 
            get
            {
                // Created on first read and subscribed at once, so adding groups through the
                // getter also updates the groups.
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
                // Assigning the same collection again is skipped, so the handler is not subscribed
                // twice.
                if (!ReferenceEquals(_inspectionItemGroups, value))
                {
                    // Unsubscribes the old collection so later edits to it no longer touch the
                    // groups. A value that is not a FixupCollection gets no handler, and its
                    // changes are not mirrored.
                    var previousValue = _inspectionItemGroups as FixupCollection<InspectionItemGroup>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupInspectionItemGroups;
                    }
                    _inspectionItemGroups = value;
                    var newValue = value as FixupCollection<InspectionItemGroup>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupInspectionItemGroups;
                    }
                }
            }
        }
        private ICollection<InspectionItemGroup> _inspectionItemGroups;

        /// <summary>
        /// Mirrors each add or remove on the group's VisualImageDataItems so both sides of the link
        /// stay in step. The Contains checks mean an existing link is never added twice and a
        /// missing one is never removed.
        /// </summary>
        private void FixupInspectionItemGroups(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (InspectionItemGroup item in e.NewItems)
                {
                    if (!item.VisualImageDataItems.Contains(this))
                    {
                        item.VisualImageDataItems.Add(this);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (InspectionItemGroup item in e.OldItems)
                {
                    if (item.VisualImageDataItems.Contains(this))
                    {
                        item.VisualImageDataItems.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualImageDataItem"/> class.
        /// </summary>
        public VisualImageDataItem()
        {
            Orientation = null;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source">Object to copy.</param>
        /// <param name="copy">Flag identifying whether deep or shallow copy should be made.</param>
        /// <param name="exact">Flag identifying whether an exact copy should be made.</param>
        protected VisualImageDataItem(VisualImageDataItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            // Only the two comments are copied here. Group links are not copied, so the copy's
            // group collection starts empty when first read.
            DeepCloneMembers(source);
        }

        private void DeepCloneMembers(VisualImageDataItem source)
        {
            UserComment = source.UserComment;
            TitleComment = source.TitleComment;
        }

        /// <summary>
        /// Creates a deep clone of the current object.
        /// </summary>
        /// <returns>Deep clone of the object on which it is called.</returns>
        public override IPersistenceEntity DeepClone()
        {
            return new VisualImageDataItem(this, false, false);
        }

        /// <summary>
        /// Creates an exact copy of the current object.
        /// </summary>
        /// <returns>Exact copy of the object on which it is called.</returns>
        public override IPersistenceEntity ExactCopy()
        {
            // Differs from DeepClone only in the exact flag passed to the base copy.
            return new VisualImageDataItem(this, false, true);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a new bitmap representing image data.
        /// </summary>
        public override Image Image
        {
            get
            {
                try
                {
                    Logger.Require(FileModel != null,
                        "FileModel != null");
                    // Serializes rendering against other users of the same file model.
                    // CreateThumbnailFromImage calls this getter while already holding the lock,
                    // which works because the lock is reentrant for the same thread.
                    lock (FileModel)
                    {
                        ImageWrapper imageWrapper = new ImageWrapper();
                        // Landscape pictures are requested at width 640, all others at 480. For
                        // example, an 800x600 picture takes the 640 branch and a 600x800 one takes
                        // the 480 branch.
                        if (Height < Width)
                        {
                            ((IImageProcessorControl)ConnectedFileModel).GetImage(imageWrapper, 640, 0);
                        }
                        else
                        {
                            ((IImageProcessorControl)ConnectedFileModel).GetImage(imageWrapper, 480, 0);
                        }

                        Bitmap bitmap = imageWrapper.Image();
                        // ImageSize records the size actually rendered, not the stored Width and
                        // Height.
                        ImageSize = new Size(bitmap.Width, bitmap.Height);

                        return bitmap;
                    }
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

                // Out-of-memory, missing-file and argument failures all end here, so callers must
                // handle a null image.
                return null;
            }
        }

        /// <summary>
        /// Hides the base property with a view typed for visual processing. It is null when the
        /// connected model is not an IVisualFileModel.
        /// </summary>
        protected new IVisualFileModel ConnectedFileModel
        {
            get { return base.ConnectedFileModel as IVisualFileModel; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="VisualImageDataItem"/> is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValid
        {
            get
            {
                // The model-type check applies only to these four image types, and only when a
                // ModelIdentifier is set. In every case the file must exist on disk.
                if ((this.ImageType == ImageType.InfraredFlush) || (this.ImageType == ImageType.Standard) ||
                        (this.ImageType == ImageType.VisualFlush) || (this.ImageType == ImageType.Visual))
                {
                    if (ModelIdentifier != null)
                    {
                        // A visual image must come from a visual model.
                        if (ModelIdentifier.ModelType != ModelType.Visual)
                        {
                            return false;
                        }
                    }
                }
                return File.Exists(FullName);
            }
        }

        protected override Image CreateThumbnailFromImage()
        {
            lock (FileModel)
            {
                return GetThumbnailImage(Image);
            }
        }

        /// <summary>
        /// Lets the base class read and write the title without knowing this entity's mapped
        /// property.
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

        #region IDisposable Member
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="isDisposing"> whether it's disposing (true) or finalizing (false).</param> 
        private void Dispose(bool isDisposing)
        {
            // A second call does nothing.
            if (_disposed)
            {
                return; // already disposed
            }
            if (isDisposing)
            {
                Thumbnail = null; // Image release
                Disconnect(); // DB release
                _disposed = true; // avoid re-entry
            }
        }
        #endregion
    }
}
