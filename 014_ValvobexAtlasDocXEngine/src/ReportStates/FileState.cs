/*
 * Records the identity, location, timestamps and size of one file in a report package, and raises
 * a property-change notification whenever a setter changes a value. Each setter returns early on
 * an equal value, so listeners hear only real changes. Name, Path, DiskPath and OriginalPath
 * compare ignoring case, while Id, Title and Checksum compare exactly. FromFile checks that the
 * file exists and hands its FileInfo to FromFileInfo, which fills a new instance from file-system
 * metadata. ParentContainer is left out of JSON and is set after loading through
 * ImageState.ApplyContainer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    /// <summary>
    /// The debugger shows the name, id and kind instead of the type name.
    /// </summary>
    [DebuggerDisplay("{Name} Id:{Id} ({Kind})")]
    public class FileState : Observable
    {
        public FileState()
        {
        }

        string id;

        /// <summary>
        /// GUID
        /// </summary>
        public string Id {
            get { return id; }
            set {

                // Exact, case-sensitive comparison, unlike Name and Path.
                if (string.Equals(id, value))
                    return;
                id = value;

                OnPropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// Stays null until first read or assigned, so a new instance reports Default.
        /// </summary>
        FileStateKind? kind;
        public FileStateKind Kind
        {
            get {
                // The first read stores Default, after which assigning Default counts as no
                // change.
                if (kind == null)
                    kind = FileStateKind.Default;
                return (FileStateKind)kind; }
            set {
                // value is never null, so while kind is still unread any assignment is stored and
                // notifies, Default included.
                if (kind == value && kind != null)
                    return;
                kind = value;
                OnPropertyChanged(() => Kind);
            }
        }

        string name;
        /// <summary>
        /// Same as Id really... thinking about what this should be used for, it is a remnant from an earlier version.
        /// </summary>
        public string Name
        {
            get => name;
            set {
                // Case-insensitive: renaming "Img.jpg" to "IMG.JPG" keeps the old casing and
                // raises nothing.
                if (string.Equals(name, value, StringComparison.InvariantCultureIgnoreCase))
                    return;
                name = value;
                OnPropertyChanged(() => Name);
            }
        }

        string path;
        /// <summary>
        /// Word Document relative path
        /// </summary>
        public string Path
        {
            get => path;
            set
            {
                // FromFileInfo sets this to the bare file name. A change of case alone is ignored,
                // as with Name.
                if (String.Equals(path, value, StringComparison.InvariantCultureIgnoreCase))
                    return;
                path = value;
                OnPropertyChanged(() => Path);
            }
        }

        string diskPath;
        public string DiskPath
        {
            get => diskPath;
            set {
                // Compared ignoring case like the other paths. FromFileInfo never sets it.
                if (String.Equals(diskPath, value, StringComparison.InvariantCultureIgnoreCase))
                    return;
                diskPath = value;
                OnPropertyChanged(() => DiskPath);
            }
        }

        string title;
        /// <summary>
        /// pair back to Camera Document (optional)
        /// </summary>
        public string Title
        {
            get { return title; }
            set {

                // Exact comparison, so a change of case alone does notify.
                if (String.Equals(title, value))
                    return;

                title = value;
                OnPropertyChanged(() => Title);
            }
        }

        DateTime createdDate = new DateTime(1986, 7, 4);
        public DateTime CreationTimeUtc
        {
            get => createdDate;
            set
            {
                // DateTime equality compares ticks only, not Kind, so a UTC value and a local
                // value with equal ticks count as unchanged.
                if (createdDate == value)
                    return;
                createdDate = value;
                OnPropertyChanged(() => CreationTimeUtc);
            }
        }

        DateTime lastSaveDate = new DateTime(1986, 7, 4);
        public DateTime LastWriteTimeUtc
        {
            get => lastSaveDate;
            set
            {
                if (lastSaveDate == value)
                    return;
                lastSaveDate = value;
                OnPropertyChanged(() => LastWriteTimeUtc);
            }
        }

        DateTime lastAccessTime = new DateTime(1986, 07, 04);
        public DateTime LastAccessTimeUtc
        {
            get => lastAccessTime;
            set {
                if (lastAccessTime == value)
                    return;
                lastAccessTime = value;
                OnPropertyChanged(() => LastAccessTimeUtc);
            }
        }

        #region OriginalFilePath

        string originalPath;
        /// <summary>
        /// Former original FilePath, it was a mistake to preserve this. 
        /// We are storing a copy of the AFTER state of the file, NOT the original 
        /// we need to preserve the full path to ensure consistancy
        /// </summary>
        public string OriginalPath
        {
            get
            {
                return originalPath;
            }
            set
            {

                // FromFileInfo stores the full path here, so at creation this is the only member
                // that holds the absolute location.
                if (string.Equals(originalPath, value, StringComparison.InvariantCultureIgnoreCase))
                    return;

                originalPath = value;

                OnPropertyChanged(() => OriginalPath);
            }
        }

        #endregion OriginalFilePath

        long fileSize;
        /// <summary>
        /// in Bytes.
        /// </summary>
        public long FileSize
        {
            get { 
                return fileSize; }
            set
            {
                if (fileSize == value)
                    return;

                fileSize = value;
                OnPropertyChanged(() => FileSize);
            }
        }

        string checksum;
        public string Checksum
        {
            get { return  checksum; }
            set
            {
                // Exact comparison. FromFileInfo leaves this null.
                if (String.Equals(checksum, value))
                    return;

                checksum = value;
                OnPropertyChanged(() => Checksum);
            }
        }

        DateTime fileStateTimeUtc = new DateTime(1986, 7, 4);
        /// <summary>
        /// Time when this ignorantly accessed File Saved its state
        /// </summary>
        public DateTime FileStateTimeUtc
        {
            get { return fileStateTimeUtc; }
            set
            {
                if (fileStateTimeUtc == value)
                    return;
                fileStateTimeUtc = value;
                OnPropertyChanged(() => FileStateTimeUtc);
            }
        }
        
        #region DATA


        /// <summary>
        /// Left out of JSON, so a deserialized state has no container until ApplyContainer runs
        /// again after loading.
        /// </summary>
        [JsonIgnore]
        public IPackageContainer ParentContainer {get;set;}
        #endregion DATA



        /// <summary>
        /// Reading Length throws when the file is missing, so callers must pass an existing file;
        /// FromFile checks this first.
        /// </summary>
        public static FileState FromFileInfo(System.IO.FileInfo fileInfo, string newFileId = null)
        {
            // A null, empty or whitespace id is replaced with a newly generated one, so the result
            // always has an Id.
            if (string.IsNullOrWhiteSpace(newFileId))
                newFileId = IdHelpers.GenerateNewGuid();

            // Checksum, DiskPath and Kind are not set here and keep their defaults.
            // FileStateTimeUtc records when this snapshot was taken.
            var state = new FileState
            {
                Id = newFileId,
                OriginalPath = fileInfo.FullName,
                Name = fileInfo.Name,
                Path = fileInfo.Name, //RELATIVE ASSUMPTION

                Title = ProxyFileHelpers.GetTitleFromFilePath(fileInfo.FullName, true),
                CreationTimeUtc = fileInfo.CreationTimeUtc,
                LastWriteTimeUtc = fileInfo.LastWriteTimeUtc,
                LastAccessTimeUtc = fileInfo.LastAccessTimeUtc,
                FileSize = fileInfo.Length,
                FileStateTimeUtc = DateTime.UtcNow,
                
            };

            return state;
        }

        public static FileState FromFile(string filePath, bool calculateCheckSum = true, string newFileId = null)
        {
            var fi = new System.IO.FileInfo(filePath);
            // Returns null rather than throwing when no file exists at the path.
            if (!fi.Exists)
                return null;
            return FromFileInfo(fi, newFileId);
        }
    }
}
