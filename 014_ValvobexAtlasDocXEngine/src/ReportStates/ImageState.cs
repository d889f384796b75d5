/*
 * Describes one image in a report: its id and type, up to three FileState records for the full,
 * extracted and thumbnail files, a ProxyState that carries the typed image data, and its display
 * size and selection. Setters notify only on change. The FileState and ProxyState setters compare
 * by reference, so assigning an equal but distinct instance still notifies. GetFiles feeds
 * ApplyContainer, which sets ParentContainer on each non-null file once the package is loaded.
 * PixelWidth is derived from ImageType while it is unset.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    /// <summary>
    /// Represents an image or Camera Document inside of the DocX file.
    /// Before it is saved it has all of the members pointing to temporary files
    /// On Save the Files will be used to update the File System and use the pack:// path as the relPath
    /// </summary>
    public class ImageState : Observable
    {
        public ImageState()
        {
        }

        string id;
        /// <summary>
        /// Should be GUID
        /// Must be unique to identify and differentiate from other ImageStates
        /// </summary>
        public string Id {
            get { return id; }
            set {

                if (string.Equals(id, value))
                    return;

                id = value;
                OnPropertyChanged(() => Id);
            }
        }

        string imageType;
        public string ImageType
        {
            get => imageType;
            set
            {

                if (string.Equals(imageType, value))
                    return;

                imageType = value;
                OnPropertyChanged(() => ImageType);
            }
        }

        FileState full;
        /// <summary>
        /// Original filePath
        /// </summary>
        public FileState Full
        {
            get => full;
            set
            {
                if (full == value)
                    return;

                full = value;
                OnPropertyChanged(() => Full);
            }
        }

        FileState extract;
        /// <summary>
        /// Holds the stock (unmodified) extracted from the files ANY supplied section, config etc
        /// </summary>
        public FileState Extract
        {
            get => extract;
            set
            {
                if (extract == value)
                    return;
                extract = value;
                OnPropertyChanged(() => Extract);
            }
        }

        FileState thumbFile;
        public FileState ThumbFile
        {
            get => thumbFile;
            set
            {
                if (thumbFile == value)
                    return;
                thumbFile = value;
                OnPropertyChanged(() => ThumbFile);
            }
        }

        ProxyState proxy;
        public ProxyState Proxy
        {
            // Created on first read, so Proxy never returns null; even a call to GetProxy creates
            // an empty ProxyState.
            get => proxy ?? (proxy = new ProxyState());
            set
            {
                if (proxy == value)
                    return;

                proxy = value;
                OnPropertyChanged(() => Proxy);
            }
        }

        /// <summary>
        /// Height starts at 185 for every type; only the width depends on ImageType.
        /// </summary>
        int pixelHeight = 185;
        public int PixelHeight
        {
            get { 
                return pixelHeight; }
            set {
                if (pixelHeight == value)
                    return;
                pixelHeight = value;
                OnPropertyChanged(() => PixelHeight);
            }
        }

        int pixelWidth;
        public int PixelWidth
        {
            get {
                // Zero means unset. The first read picks 292 when ImageType is exactly "IR" and
                // 253 otherwise, then caches it. Setting the type after that read leaves the width
                // unchanged, and assigning 0 makes the next read derive the width again.
                if (pixelWidth == 0)
                {
                    pixelWidth = ImageType == "IR" ? 292 : 253;
                }
                return pixelWidth; }
            set {
                
                if (pixelWidth == value)
                    return;
                pixelWidth = value;
                OnPropertyChanged(() => PixelWidth);
            }
        }

        bool isSelected;
        public bool IsSelected {
            get { return isSelected; }
            set {
                if (isSelected == value)
                    return;
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }


        public List<string> GetExtractedFileNames()
        {
            // Full is left out. A missing Extract or ThumbFile is skipped, but a present one with
            // a null OriginalPath adds null.
            var rv = new List<string>();
            if (Extract != null)
                rv.Add(Extract.OriginalPath);
            if (ThumbFile != null)
                rv.Add(ThumbFile.OriginalPath);
            return rv;
        }
        public IEnumerable<FileState> GetFiles(bool includeFull = true)
        {
            // The arrays have a fixed length and hold null for unset files, so callers must check
            // each entry.
            if(includeFull)
                return new[] {Full, Extract, ThumbFile};
            return new[] {Extract, ThumbFile};
        }

        /// <summary>
        /// Flows Container Context down to objects after container is loaded
        /// </summary>
        /// <param name="container"></param>
        public void ApplyContainer(IPackageContainer container)
        {
            foreach (var fileState in GetFiles())
            {
                // Skips unset files, so a partly filled image doesn't throw.
                if(fileState != null)
                    fileState.ParentContainer = container;
            }
        }

        public void UpdateFrom(ImageState other)
        {
            // Copies references, so afterwards both instances share the same FileState and
            // ProxyState objects; a null other throws. Reading other.PixelWidth may derive and
            // cache a width on other.
            Id = other.Id;
            ImageType = other.ImageType;
            Full = other.Full;
            Extract = other.Extract;
            ThumbFile = other.ThumbFile;
            Proxy = other.Proxy;
            IsSelected = other.IsSelected;
            PixelWidth = other.PixelWidth;
            PixelHeight = other.PixelHeight;
        }

        public object GetProxy()
        {
            // Specific is null when no thermal, photo or profile object is set.
            if (Proxy != null)
                return Proxy.Specific;
            return null;
        }
    }
}
