/*
 * Holds one group of images inside a report section, with a title, an order and a selection flag.
 * Only DesiredSectionName and IsSelected raise change notifications; Title, Order and GroupId are
 * plain properties. ApplyContainer passes the loaded package container to every image, and each
 * image passes it on to its files.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    public class GroupState : Observable
    {
        public string Title { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// otherwise known as 'FolderName"
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// Same as GroupId or '"FolderName" 
        /// </summary>
        string desiredSectionName;
        public string DesiredSectionName
        {
            get
            {
                return desiredSectionName;
            }
            set
            {
                if (string.Equals(desiredSectionName, value))
                    return;
                desiredSectionName = value;
                OnPropertyChanged(() => DesiredSectionName);
            }
        }

        ObservableCollection<ImageState> images;
        /// <summary>
        /// Created on first read, so Images is never null and an unused group stays empty.
        /// </summary>
        public ObservableCollection<ImageState> Images => images ?? (images = new ObservableCollection<ImageState>());

        public bool HasImage(string imageId)
        {
            // Blank ids never match. Otherwise the lookup ignores case, so "ABC" finds an image
            // whose id is "abc".
            if (string.IsNullOrWhiteSpace(imageId))
                return false;
            return Images.Any(x => string.Equals(imageId, x.Id, System.StringComparison.InvariantCultureIgnoreCase));
        }

        bool isSelected;
        public bool IsSelected {
            get { return isSelected; }
            set {
                if (isSelected == value)
                    return;
                isSelected = value;
                    OnPropertyChanged(()=> IsSelected);
            }
        }

        /// <summary>
        /// Flows Container Context down to objects after container is loaded
        /// </summary>
        /// <param name="container"></param>
        public void ApplyContainer(IPackageContainer container)
        {
            foreach (var imageState in Images)
            {
                imageState.ApplyContainer(container);
            }
        }
    }
}
