/*
 * Represents one image slot in a report group: either an empty template placeholder or a VM
 * holding an ImageState. HasImage follows ImageState, and IsSelected is copied to the held
 * ImageState. ReportGroupViewModel creates, fills and releases these objects.
 */
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.ViewModels.Report
{
    public class ReportImageViewModel : Observable
    {
        private ImageState imageState;
        private bool hasImage;
        private bool isSelected;
        private ReportGroupViewModel groupVM;
        private string placeholderType;
        /// <summary>
        /// Defaults to true, so a VM made without setting IsInTemplate counts as a template
        /// placeholder. NewImageVM sets it to false explicitly for appended images.
        /// </summary>
        private bool isInTemplate = true;

        public ImageState ImageState
        {
            get { return imageState; }
            set
            {
                if (imageState == value)
                {
                    return;
                }
                imageState = value;
                // HasImage is recomputed on every ImageState change. Assigning null turns a filled
                // slot back into an empty one, and the context menu commands decide availability
                // from it.
                HasImage = imageState != null;
                OnPropertyChanged(() => ImageState);
            }
        }

        public bool HasImage
        {
            get { return hasImage; }
            set
            {
                if (hasImage == value)
                {
                    return;
                }
                hasImage = value;
                OnPropertyChanged(() => HasImage);
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                // The selection is written to the ImageState held at that moment; an empty slot
                // keeps it only on this VM.
                if (imageState != null)
                {
                    imageState.IsSelected = isSelected;
                }
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Clears both links. ReleaseImageVMs then re-links template placeholders to their group,
        /// so they stay usable as empty slots.
        /// </summary>
        internal void Release()
        {
            ImageState = null;
            GroupVM = null;
        }

        public ReportGroupViewModel GroupVM
        {
            get { return groupVM; }
            set
            {
                if (groupVM == value)
                {
                    return;
                }
                groupVM = value;
                OnPropertyChanged(() => GroupVM);
            }        
        }


        public string PlaceholderType
        {
            get { return placeholderType; }
            set
            {
                // This check ignores case, but NewImageVM compares PlaceholderType with ImageType
                // using ==, which is case-sensitive.
                if (string.Equals(placeholderType, value, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }
                placeholderType = value;
                OnPropertyChanged(() => PlaceholderType);
            }
        }

        /// <summary>
        /// Indicates that this Image VM is derived from template analysis, and represents an
        /// available placeholder.  If false, this image vm was built from existing imagestate
        /// </summary>
        public bool IsInTemplate
        {
            get
            {
                return isInTemplate;
            }
            set
            {
                if (isInTemplate == value)
                {
                    return;
                }
                isInTemplate = value;
                OnPropertyChanged(() => IsInTemplate);
            }
        }
    }
}
