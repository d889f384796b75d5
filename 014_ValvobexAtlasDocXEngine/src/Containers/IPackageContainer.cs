using System;
using System.IO;
using Valvobex.Atlas.DocXEngine.Helpers;

using Valvobex.Atlas.DocXEngine.ReportStates;

namespace Valvobex.Atlas.DocXEngine.Containers
{
    /// <summary>
    /// A container based on a DocumentFormat.OpenXML.Packaging.ChunkedPackage
    /// 
    /// The Atlas container implements AlternativeFormatImportParts chunks for its
    /// merge functionality.
    /// 
    /// 1. Add a file to the container based on its filepath or stream.
    /// 2. Ensure that a file is on disk to be able to use it.
    /// 3. Get a state object (based on file id) to work with the object.
    /// 4. Read the contents of the file either as a stream or write it to a target stream which can be a memory stream by specifying the stream.
    /// 5. Write a stream to the target file.
    /// 6. Remove a file from the archive.
    ///
    /// This works on top of the underlying ChunkedPackage imlementation and the
    /// implementation of XmlPatches is equivalent.
    /// 
    /// The Store method stores the package at a given path.
    /// </summary>
    public interface IPackageContainer
    {
        string Id { get; }

        /// <summary>
        /// Adds a file to the container either by file path or from a stream
        /// </summary>
        /// <param name="sourceFilePath">File to add. <see cref="String.Empty"/> can be used to create a memory backed new part</param>
        /// <param name="newFileId">When specified this Id will be used for the new container entry</param>
        /// <returns>Id</returns>
        FileState Add(string sourceFilePath, string newFileId = null);

        /// <summary>
        /// Adds a file to the container either by file path or from a stream.
        /// 
        /// Presumes that <see cref="FileState.Kind"/> is <see cref="FileStateKind.Default"/>, eg. not Merge.
        /// </summary>
        /// <param name="newFileId">When specified this Id will be used for the new container entry</param>
        /// <returns>Id</returns>
        FileState Add(FileInfo fileInfo, Stream sourceStream, string newFileId = null);

        /// <summary>
        /// Copy the contents of the given part inside the container to a new file in the temporary directory or at
        /// the optional given targetpath, opening the file for read permissions
        /// </summary>
        /// <param name="fileId">Id of a part inside the container</param>
        /// <param name="targetPath">(Optional) path of the file to create instead of a file inside the temporary directory</param>
        /// <returns>The path of the created file on disk</returns>
        string CopyToFile(string fileId, string targetPath = null);

        /// <summary>
        /// Checks if a part that's supposed to exist at <see cref="FileState.Path"/> exists,
        /// otherwise exports the file and <see cref="FileState.Path"/> points to that exported file.
        /// </summary>
        /// <param name="forceWrite">Force writing of part, even if state suggests that it is up-to-date.</param>
        void EnsureOnDisk(FileState fileState, bool forceWrite = false);

        /// <summary>
        /// Copy the contents of the target stream inside the container to the given stream
        /// </summary>
        FileState Read(string fileId, Stream targetStream = null);

        /// <summary>
        /// Type1: Replace or add the entire contents of a given file in the container.
        /// Type4: Store stram to disk if requested.
        /// </summary>
        bool Write(FileState file, Stream sourceStream);

        /// <summary>
        /// Remove a file or
        /// Type2: mark it for removal.
        /// </summary>
        bool Remove(FileState file);

        /// <summary>
        /// Store the container to the given path and write all underlying files
        /// 
        /// Type3: Evaluate byte ranges and store Type3 chunks for in-html-file-merges.
        /// </summary>
        /// <param name="targetPackagePath">The path of the new package to store. If left empty it will be written to the underlying source package.</param>
        /// <param name="progressReport">Callback when storing is progessing</param>
        bool Store(string targetPackagePath = null, Action progressReport = null);

        /// <summary>
        /// Cleanup internal references.
        ///
        /// Does not perform Store().
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Event that is fired when reading or adding new <see cref="FileState"/>s to inform listeners
        /// that this object is being read from structural part.
        /// </summary>
        event EventHandler<FileStateCreatingEventArgs> CreatingFileState;
    }

    /// <summary>
    /// A container that also tracks pending merge chunks per file.
    /// </summary>
    public interface IPackageContainerWithMerges : IPackageContainer
    {
        /// <summary>
        /// When includingXmlMerges is false, XmlPatch merges are ignored when checking.
        /// </summary>
        bool HasMerges(string fileId, bool includingXmlMerges = true);

        /// <summary>
        /// Returns the Xml of the given Xml file for quick reading or other processing locally.
        /// </summary>
        System.Xml.Linq.XElement GetXml(string fileId);
    }
}
