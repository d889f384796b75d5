using Valvobex.Model.Entities.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// This entity is used when a FileNode cannot be matched to an actual image file or when 
    /// working without an ImageFiles subfolder to ensure grid layout remains consistent.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Naming is unknown, so applying 'Unknown'")]
    public class UnknownImageDataItem : ImageDataItem, IUnknownImageDataEntity
    {
        #region

        public UnknownImageDataItem()
        {
        }

        public UnknownImageDataItem(UnknownImageDataItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
        }

        #endregion

        #region ImageDataItem Abstract and Virtual Properties and Methods

        /// <summary>
        /// Every read builds a new 1x1 bitmap, so each caller gets its own instance to dispose.
        /// </summary>
        public override Image Image
        {
            get
            {
                var bitmap = new Bitmap(1, 1);
                return bitmap;
            }
        }

        public override IPersistenceEntity ExactCopy()
        {
            return new UnknownImageDataItem(this, false, true);
        }

        /// <summary>
        /// The thumbnail is the same kind of 1x1 placeholder, so the grid keeps one cell per
        /// FileNode.
        /// </summary>
        protected override System.Drawing.Image CreateThumbnailFromImage()
        {
            return Image;
        }

        #endregion

        #region IImageDataEntity Members

        /// <summary>
        /// Explicit interface members keep their own storage, separate from InternalTitleComment
        /// and InternalUserComment.
        /// </summary>
        string IImageDataEntity.TitleComment
        {
            get;
            set;
        }

        string IImageDataEntity.UserComment
        {
            get;
            set;
        }

        #endregion

        #region ImageDataItem Abstract Members

        /// <summary>
        /// Special handling needed to implement abstract method
        /// </summary>
        protected override string InternalTitleComment
        {
            get;
            set;
        }

        /// <summary>
        /// Special handling needed to implement abstract method
        /// </summary>
        protected override string InternalUserComment
        {
            get;
            set;
        }

        #endregion
    }
}
