/*
 * Supplies an image information panel with file size, creation time and modification time for the
 * image held by an ImageViewModel. The constructor resolves the dates and a size source once. It
 * looks at the thermal image's metadata and its file on disk first, then at the visual image's
 * EXIF data and file. The getters format what was found and lazily fill any missing date from the
 * file or the metadata, caching it in the field. The class listens to the image view model's
 * PropertyChanged to bump the modified time, and Release must run to detach that handler.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.IO;

    using Atlas.Image;

    using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

    internal class ImageFileInformationViewModel : RaiseHasChangesViewModel<ImageViewModel, ImageBase>
    {
        /// <summary>
        /// Set only when the backing file exists on disk; it takes priority over fileMetaData for
        /// size and for lazily filled dates.
        /// </summary>
        private FileInfo fileInfo;

        private FileMetaData fileMetaData;

        /// <summary>
        /// Nullable so the getters can tell "not resolved yet" apart from a real value and fill it
        /// in on first read.
        /// </summary>
        private DateTime? createdDate;

        private DateTime? modifiedDate;

        public ImageFileInformationViewModel(ImageViewModel imageViewModel)
            : base(imageViewModel)
        {
            var thImage = imageViewModel.GetImage<ThermalImage>();
            if (thImage != null)
            {
                var md = thImage.FileMetaData;
                if (md != null)
                {
                    this.createdDate = md.CreatedDate;

                    // metafile can have created date newer than images date/time info
                    if (thImage.DateTaken != DateTime.MinValue)
                    {
                        // Keeps the earlier of the metadata date and DateTaken, so a metadata date
                        // later than the capture time gives way to DateTaken; if createdDate is
                        // null the comparison is false and null is kept.
                        this.createdDate = thImage.DateTaken < this.createdDate ? thImage.DateTaken : this.createdDate;
                    }

                    this.modifiedDate = md.ModifiedDate;
                    this.fileMetaData = md;
                }
                else if (thImage.DateTaken != DateTime.MinValue)
                {
                    this.createdDate = thImage.DateTaken;
                }
                else
                {
                    // when the image is not saved, we want to use whatever is in the image
                    this.createdDate = thImage.DateTime;
                }

                // Only a thermal image that is a ThermalImageFile with a non-blank name is checked
                // on disk; a missing file leaves fileInfo null, so the visual-file branch below
                // runs.
                var imageFile = thImage as ThermalImageFile;
                if (imageFile != null && !string.IsNullOrWhiteSpace(imageFile.FileName))
                {
                    var fi = new FileInfo(imageFile.FileName);
                    if (fi.Exists)
                    {
                        this.fileInfo = fi;
                    }
                }
            }

            var vsImage = imageViewModel.GetImage<VisualImage>();
            // EXIF DateDigitized, when present, replaces any created date taken from the thermal
            // image.
            if (vsImage != null && vsImage.IrsdkWrapper != null && vsImage.IrsdkWrapper.ExifData != null)
            {
                this.createdDate = vsImage.IrsdkWrapper.ExifData.DateDigitized;
            }

            // for visual image file
            if (this.fileInfo == null)
            {
                var visImageFile = imageViewModel.GetImage<VisualImageFile>();
                if (visImageFile != null && !string.IsNullOrWhiteSpace(visImageFile.FileName))
                {
                    var md = visImageFile.FileMetaData;
                    if (md != null)
                    {
                        if (this.createdDate == null)
                        {
                            this.createdDate = md.CreatedDate;
                        }

                        this.modifiedDate = md.ModifiedDate;
                        this.fileMetaData = md;
                    }
                    else
                    {
                        // The file on disk is used only when the visual file carries no metadata.
                        var fi = new FileInfo(visImageFile.FileName);
                        if (fi.Exists)
                        {
                            this.fileInfo = fi;
                        }
                    }
                }
            }

            // Keeps this object reachable from the image view model until Release removes the
            // handler.
            imageViewModel.PropertyChanged += this.OnImageViewModelPropertyChanged;
        }

        private void OnImageViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change of HasPendingChanges to false sets the modified time to the local current
            // time, and the view re-reads ModifiedDateTime.
            if (e.PropertyName == "HasPendingChanges" && !this.ImageViewModel.HasPendingChanges)
            {
                this.modifiedDate = DateTime.Now;
                this.OnPropertyChanged(() => this.ModifiedDateTime);
            }
        }

        public bool HasFileInfo
        {
            get
            {
                // True when either size source exists; FileSize then returns a number rather than
                // "[?] KB".
                return this.fileInfo != null || this.fileMetaData != null;
            }
        }

        public string FileSize
        {
            get
            {
                var fileSize = 0.0;
                if (this.fileInfo != null)
                {
                    // Bytes divided by 1024 and shown to one decimal, e.g. 153600 bytes gives
                    // "150.0 KB".
                    fileSize = this.fileInfo.Length / 1024.0;
                }
                else if (this.fileMetaData != null)
                {
                    fileSize = this.fileMetaData.FileSize / 1024.0;
                }
                else
                {
                    return "[?] KB";
                }

                return string.Format(LocalizedCulture.ForConverters, "{0:0.0} KB", fileSize);
            }
        }

        public string CreatedDateTime
        {
            get
            {
                if (!this.createdDate.HasValue)
                {
                    if (this.fileInfo != null)
                    {
                        this.createdDate = this.fileInfo.CreationTime;
                    }
                    else if (this.fileMetaData != null)
                    {
                        this.createdDate = this.fileMetaData.CreatedDate;
                    }
                }

                if (this.createdDate.HasValue)
                {
                    // Short date plus long time in the converter culture; the lazily filled value
                    // stays cached, so later reads do not touch the file again.
                    return string.Format(LocalizedCulture.ForConverters, "{0:d} {0:T}", this.createdDate);
                }

                return "[?]";
            }
        }

        public string ModifiedDateTime
        {
            get
            {
                if (!this.modifiedDate.HasValue)
                {
                    if (this.fileInfo != null)
                    {
                        // Same lazy fill as CreatedDateTime, but from the last write time.
                        this.modifiedDate = this.fileInfo.LastWriteTime;
                    }
                    else if (this.fileMetaData != null)
                    {
                        this.modifiedDate = this.fileMetaData.ModifiedDate;
                    }
                }

                if (this.modifiedDate.HasValue)
                {
                    return string.Format(LocalizedCulture.ForConverters, "{0:d} {0:T}", this.modifiedDate);
                }

                return "[?]";
            }
        }

        /// <summary>
        /// Release all resources managed by the ViewModel.
        /// Call only when the ViewModel is no longer required.
        /// </summary>
        public override void Release()
        {
            // Detaches before the base release so no late PropertyChanged reaches a released
            // object.
            this.ImageViewModel.PropertyChanged -= this.OnImageViewModelPropertyChanged;
            base.Release();
            this.fileInfo = null;
        }
    }
}
