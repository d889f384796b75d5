using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;
using Valvobex.Cronos.Common;
using Valvobex.Cronos.Fundamentals;
using Valvobex.Cronos.Model;
using Valvobex.Model.Entities.Interfaces;
using Microsoft.Practices.Unity;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Audio either lives in its own file (File) or is read out of another file through a domain
    /// model (Wrapper). SoundContainerType decides which path Sound and SoundUri take.
    /// </summary>
    [Serializable]
    public class SoundDataItem : DataItem, ISoundDataEntity, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Only Format, Size and container type are copied here. The container guid, cached URI,
        /// identity XML and stream start empty in the copy and are rebuilt on demand.
        /// </summary>
        protected SoundDataItem(SoundDataItem source, bool copy, bool exact)
            : base(source, copy, exact)
        {
            DeepCloneMembers(source);
        }

        /// <summary>
        /// Only to be called by Inspection item group 
        /// </summary>
        public SoundDataItem()
        {
        }

        #endregion Constructors

        #region Private Members

        private Guid _containerGuid;

        private XElement _identityXml;
        private Uri _soundUri;
        private Stream _voiceAnnotationStream;
        #endregion Private Members

        #region Revision Control
        private void DeepCloneMembers(SoundDataItem source)
        {
            Format = source.Format;
            Size = source.Size;
            SoundContainerType = source.SoundContainerType;

        }

        #endregion

        #region Overrides

        public override IPersistenceEntity DeepClone()
        {
            return new SoundDataItem(this, false, false);
        }

        /// <summary>
        /// Differs from DeepClone only by passing exact as true to the base constructor.
        /// </summary>
        public override IPersistenceEntity ExactCopy()
        {
            return new SoundDataItem(this, false, true);
        }
        #endregion

        #region IDisposable Implementations
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases only the cached wrapper stream. Streams opened for File items belong to the
        /// caller. With no finalizer here, the false path does nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                //free managed resources here
                if (_voiceAnnotationStream != null)
                {
                    _voiceAnnotationStream.Close();
                    _voiceAnnotationStream.Dispose();
                    _voiceAnnotationStream = null;
                }
            }
        }
        #endregion

        #region Implementations
        protected override void CreateThumbnail(bool loadDcImage = true)
        {
        }
        #endregion 

        #region Public Properties
        public SoundFormat SoundFormat
        {
            get { return (SoundFormat)Format; }
        }

        /// <summary>
        /// Create a new instance each time this is called
        /// so that the client can use and close / dispose the 
        /// stream and it doesn't break us.
        /// </summary>
        public Stream Sound
        {
            // File items get a fresh read-only FileStream on each call, shared for reading, which
            // the caller must dispose. Wrapper items get a new read-only copy of the audio cached
            // by GetSoundStreamFromFFF. Any other container type gives null.
            get 
            {
                // You can get this easily with the audio data file (it's a file and we read it)
                if (SoundContainerType == Valvobex.Model.Entities.ContainerType.File)
                {
                    var stream = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return stream;
                }
                // You have to pull this one from the FFF 
                if (SoundContainerType == Valvobex.Model.Entities.ContainerType.Wrapper)
                {
                    var cached = GetSoundStreamFromFFF() as MemoryStream;
                    return cached == null ? null : new MemoryStream(cached.ToArray(), false);
                }
                return null;
            }
        }

        public Uri SoundUri
        {
            get
            {
                // The URI is computed once and cached, so a later change of container type does
                // not alter it.
                if (_soundUri == null)
                {
                    if (SoundContainerType == Valvobex.Model.Entities.ContainerType.File)
                    {
                        _soundUri = new Uri(FullName);
                    }
                    else if (SoundContainerType == Valvobex.Model.Entities.ContainerType.Wrapper)
                    {
                        //tmp file
                        string tmpFilePath = TempFileName;

                        // The temp path depends only on the container guid and format. A file
                        // already there is reused rather than written again.
                        if(!File.Exists(tmpFilePath))
                        {
                            var sound = Sound;
                            if (sound == null)
                            {
                                return null;
                            }
                            try
                            {
                                using (sound)
                                using (var stream = new FileStream(tmpFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                                {
                                    sound.CopyTo(stream);
                                }
                            }
                            catch
                            {
                                File.Delete(tmpFilePath);
                                throw;
                            }
                        }
                        _soundUri = new Uri(tmpFilePath);
                    }
                }
                return _soundUri;
            }
        }

        /// <summary>
        /// Stored as an int in ContainerType. The setter is private and only the Initialize
        /// overloads assign it.
        /// </summary>
        public ContainerType SoundContainerType
        {
            get { return (ContainerType)ContainerType; }
            private set { ContainerType = (int)value; }
        }
        #endregion

        #region Protected Overrides

        protected override void InternalSaveFile()
        {
        }
        #endregion        

        #region Public Member Functions
        /// <summary>
        /// Initialize for Inspections returned from Tools Domain Model. <br />
        ///  - SoundContainerType == Wrapper <br />
        ///  - Full Name should be set. None is set if null.
        /// </summary>
        /// <param name="fullname"></param>
        /// <param name="uniqueId"></param>
        /// <param name="sound"></param>
        public void Initialize(string fullname, Guid uniqueId, SoundElement sound)
        {
            // For Wrapper items FullName is the containing file. uniqueId feeds TempFileName.
            // sound must not be null, since its Size and Format are read.
            FullName = fullname;
            this._containerGuid = uniqueId;
            Initialize();
            var size = sound.Size;
            Size = size;
            Format = sound.Format;
            SoundContainerType = Valvobex.Model.Entities.ContainerType.Wrapper;
        }

        /// <summary>
        /// Sets up an item whose audio is its own file, read from FullName by Sound and SoundUri.
        /// </summary>
        public void Initialize(string fileName, SoundFormat format, int size)
        {
            FullName = fileName;
            Initialize();
            Size = size;
            Format = ((int) format);
            SoundContainerType = Valvobex.Model.Entities.ContainerType.File;
        }
        #endregion

        #region Private Static Functions

        /// <summary>
        /// Compress the input.
        /// </summary>
        /// <param name="input">the stream to compress</param>
        /// <returns></returns>
        private static byte[] Compress(Stream input)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (var gZipStream = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress))
                {
                    input.CopyTo(gZipStream);
                    return output.ToArray();
                }
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Opens a domain model for FullName, connects with IdentityXml and reads the voice
        /// annotation. The model is always disconnected and disposed, even if reading throws. The
        /// audio is copied into a memory stream that is cached and later returned. If the model is not an
        /// IImageProcessorControl, null is returned, nothing is cached, and the next call tries
        /// again.
        /// </summary>
        private Stream GetSoundStreamFromFFF()
        {
            if (_voiceAnnotationStream == null)
            {
                var container = EntitiesUtilities.Container;
                var modelFactory = container.Resolve<IModelFactory>();

                var audioModel = modelFactory.ResolveFileModel<IFileModel>(FullName);
                try
                {
                    ((IDomainModel)audioModel).Connect(IdentityXml);
                    var imageProcessorModel = audioModel as IImageProcessorControl;
                    if (imageProcessorModel == null)
                    {
                        return null;
                    }
                    var voice = imageProcessorModel.VoiceAnnotation();
                    if (voice != null)
                    {
                        var buffer = new MemoryStream();
                        using (voice)
                        {
                            voice.CopyTo(buffer);
                        }
                        _voiceAnnotationStream = buffer;
                    }
                }
                finally
                {
                    ((IDomainModel)audioModel).Disconnect();
                    ((IDisposable)audioModel).Dispose();
                }
            }
            return _voiceAnnotationStream;
        }

        private Stream Decompress(byte[] input)
        {
            MemoryStream output = new MemoryStream();

            using (MemoryStream inputStream = new MemoryStream(input))
            using (var gZipStream = new System.IO.Compression.GZipStream(inputStream, System.IO.Compression.CompressionMode.Decompress))
            {
                gZipStream.CopyTo(output);
            }
            return output;
        }


        #region Properties
        /// <summary>
        /// Every time you call this we need to insure we generate the same name
        /// </summary>
        /// 
        private string TempFileName
        {
            // The same guid and format always give the same path, so separate instances with the
            // same guid share one temp file. SoundFormat's enum name is appended as the extension
            // and the whole path is lowercased with the invariant culture.
            get
            {
                // Build a name that is consistent
                string name = Path.Combine(Path.GetTempPath(), _containerGuid.ToString());
                name.Remove(0, 1);
                name.Remove(name.Length - 1, 1);
                // Specify the format to use all lower case (so we are consistent no matter what culture we're running on
                name = name + "." + SoundFormat;
                return name.ToLowerInvariant();
            }
        }

        private XElement IdentityXml
        {
            get
            {
                // Built once and reused for every Connect. It names the item, marks the type as
                // "File", and points at FullName as a URI.
                if (_identityXml == null)
                {
                    _identityXml = new XElement(XNames.DomainModel.IdentityXName,
                                                new XAttribute(XNames.DomainModel.NameAttributeXName, Name),
                                                new XAttribute(XNames.DomainModel.TypeAttributeXName, "File"),
                                                new XAttribute(XNames.DomainModel.URIAttributeXName, FullName.ToUri().ToString()));
                }
                return _identityXml;
            }
        }

        #endregion
        #endregion

        #region NHStuff
        /// <summary>
        /// Format and ContainerType hold enum values as ints. SoundFormat and SoundContainerType
        /// cast them back.
        /// </summary>
        public virtual int Format { get; set; }
        public virtual int Size { get; set; }
        public virtual int ContainerType { get; set; }
        private ICollection<InspectionItemGroup> _inspectionItemGroups;
        public virtual ICollection<InspectionItemGroup> InspectionItemGroups
        {
            get
            {
                // Created lazily with the fixup handler attached, so adds and removes through this
                // property update the groups.
                if (_inspectionItemGroups == null)
                {
                    FixupCollection<InspectionItemGroup> collection = new FixupCollection<InspectionItemGroup>();
                    collection.CollectionChanged += FixupInspectionItemGroups;
                    _inspectionItemGroups = collection;
                }
                return _inspectionItemGroups;
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the handler moves from the
                // old FixupCollection to the new one. A collection of any other type gets no
                // handler and does not sync the groups.
                if (!Object.ReferenceEquals(_inspectionItemGroups, value))
                {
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

        /// <summary>
        /// Keeps the other side of the many-to-many link in step: added groups gain this item and
        /// removed groups lose it. The Contains checks mean a repeat for the same group changes
        /// nothing.
        /// </summary>
        private void FixupInspectionItemGroups(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (InspectionItemGroup related in e.NewItems)
                {
                    if (!related.SoundDataItems.Contains(this))
                    {
                        related.SoundDataItems.Add(this);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (InspectionItemGroup related in e.OldItems)
                {
                    if (related.SoundDataItems.Contains(this))
                    {
                        related.SoundDataItems.Remove(this);
                    }
                }
            }
        }
        #endregion
    }
}
