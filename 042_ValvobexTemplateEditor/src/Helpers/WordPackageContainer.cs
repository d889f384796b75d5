using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Targets.WordApi;
using Valvobex.Template.Editor.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// Implementation of the DocXGraph's <see cref="PackageContainer"/> class that provides access 
    /// to OOXML parts, which are stored in an OpenXml container (document package). This implementation
    /// works within memory, as opposed to the default <see cref="OpenXmlPackageContainer"/> implementation.
    /// </summary>
    public class WordPackageContainer : DocContextAltPackageContainer<VstoDocContext>
    {
        #region Fields
        /// <summary>
        /// Items written with any kind but Container are kept here, keyed by lower-cased id, and
        /// never reach the package file.
        /// </summary>
        private DocumentViewModel docVm;
        private Dictionary<string, InMemoryBlob> inMemoryBlobs = new Dictionary<string, InMemoryBlob>();
        /// <summary>   
        /// Here in order for the editor to assert that the controller writes all controls into memory. When
        /// this happens, the name of the DOCX will be changed temporarily to the DocId in the editor. This
        /// is in turn done in order to be able to locate a control having more than one owner. If controls have
        /// more than one owner, the control will repeat as a copy, and the engine will not be able to determine which
        /// owner the content of the control belongs to. Setting this property will circumvent this issue while maintaining
        /// the copied control a child entity of both owners
        /// </summary>
        internal bool ReadDirectlyFromPackage { get; set; } 

        /// <summary>
        /// Pairs a candidate state with its content stream so that Read can pick the newest
        /// candidate and then dispose all of them.
        /// </summary>
        private class StateStream : IDisposable
        {
            public FileState FileState { get; set; }
            public MemoryStream Stream { get; set; }
            public void Dispose()
            {
                if (Stream != null)
                {
                    Stream.Dispose();
                    Stream = null;
                }
            }
        }

        private class InMemoryBlob
        {
            public string Id { get; set; }
            public byte[] ContentBytes { get; set; }
            public FileState FileState { get; set; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="WordPackageContainer"/> class over the document's
        /// file. Word holds that file open, so the container is locked: changes are kept as merges.
        /// </summary>
        /// <param name="docVm">File with ready package.</param>
        public WordPackageContainer(DocumentViewModel docVm) : 
            base(docVm.Document.GetFullPath(), isLocked: true)
        {
            this.docVm = docVm;
        }

        /// <summary>
        /// Reads the specified content identified by its relational identity from the OpenXml file container.
        /// </summary>
        /// <param name="id">Identifier or the name of the file item to read from the container.</param>
        /// <param name="targetStream">Target stream for the content being read or null (Nothing) if the content must not be read.</param>
        /// <returns>The most recent state of the specified file item, if it is loaded from memory or the container,
        /// or null (Nothing), if the container does not have the specified item.</returns>
        public override FileState Read(string id, Stream targetStream = null)
        {
            // Returns null without looking at any source when the container is not ready.
            if (!CheckReady())
            {
                return null;
            }

            // Up to three candidates are collected, from memory, merge and the embedded item, and
            // the one with the latest FileStateTimeUtc wins.
            var allItems = new List<StateStream>();

            // Review 'memory' section
            var memoryItemKey = id.ToLowerInvariant();
            // The lookup uses the lower-cased id, so ids differing only in case share one memory
            // entry, just as in Write and Remove.
            InMemoryBlob inMemoryBlob = null;
            if (inMemoryBlobs.TryGetValue(memoryItemKey, out inMemoryBlob))
            {
                // Create MemoryStream from content bytes
                var memoryStream = new MemoryStream();
                using (var contentStream = new MemoryStream(inMemoryBlob.ContentBytes))
                {
                    contentStream.CopyTo(memoryStream);
                }

                // The stored state is re-marked as Memory every time it is read, so callers can
                // tell its source.
                inMemoryBlob.FileState.Kind = FileStateKind.Memory;
                allItems.Add(new StateStream { FileState = inMemoryBlob.FileState, Stream = memoryStream });
            }

            // Review merge section
            var mergeStateAndStream = new MemoryStream();
            var mergeState = ReadFromMerge(id, mergeStateAndStream);
            if (mergeState != null)
            {
                allItems.Add(new StateStream { FileState = mergeState, Stream = mergeStateAndStream });
            }
            else
            {
                // The merge stream is disposed here only when nothing came from merge; otherwise
                // it is disposed with the other candidates.
                mergeStateAndStream.Dispose();
            }

            // Review Plugin Settings  
            var containedStateAndStream = new MemoryStream();
            var containedStateProps = new MemoryStream();
            // The main stream holds the serialized FileState, while the props stream holds the
            // content that is returned. The item only counts when the main stream is not empty.
            if (ExtractToStream(id, containedStateAndStream, containedStateProps) && containedStateAndStream.Length > 0)
            {
                // Contained state
                FileState containedState = null;
                // ExtractToStream leaves the position at the end, so the stream is rewound before
                // it is deserialized.
                containedStateAndStream.Seek(0, SeekOrigin.Begin);
                var serializer = JsonHelper.CreateSerializer();
                using (var tr = new StreamReader(containedStateAndStream))
                {
                    containedState = (FileState) serializer.Deserialize(tr, typeof (FileState));
                }

                // A state read from the package is marked Proxy, whatever kind it was saved with.
                containedState.Kind = FileStateKind.Proxy;
                allItems.Add(new StateStream { FileState = containedState, Stream = containedStateProps });
            }
            else
            {
                containedStateProps.Dispose();
            }

            // Only the props stream is kept for the embedded item, so the state stream can always
            // be disposed here.
            containedStateAndStream.Dispose();

            if (allItems.Count == 0)
            {
                return null;
            }

            // When timestamps are equal, OrderByDescending is stable and keeps the earlier
            // candidate, so the memory entry wins over merge, and merge wins over the embedded
            // item.
            var last = allItems.OrderByDescending(x => x.FileState.FileStateTimeUtc).First();
            var result = last.FileState;

            // The chosen stream is rewound before copying because it may have been left at its end
            // while being filled.
            if (targetStream != null)
            {
                last.Stream.Seek(0, SeekOrigin.Begin);
                last.Stream.CopyTo(targetStream);
            }

            // Every candidate stream is disposed, including the one that won, so callers get only
            // the copied content and the state.
            foreach (var cs in allItems)
            {
                cs.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Writes content and attributes into the file storage container to persist them in the OpenXml file.
        /// </summary>
        /// <param name="file">The attributes of the file to write into the container.</param>
        /// <param name="sourceStream">Source stream for the content being written or <see cref="System.IO.Stream.Null"/> if the content must not be written.</param>
        /// <returns>True if attributes and the stream content have been written into the container; false, otherwise.</returns>
        public override bool Write(FileState file, Stream sourceStream)
        {
            // Only Container items go to the base class. Every other kind is held in memory and
            // reported as written.
            if (file.Kind == FileStateKind.Container)
            {
                return base.Write(file, sourceStream);
            }

            #region Handle proxies and memory
            using (var ms = new MemoryStream())
            {
                sourceStream.CopyTo(ms);
                var bytes = ms.ToArray();
                var memoryItemKey = file.Id.ToLowerInvariant();
                InMemoryBlob existingBlob;
                if (sourceStream == Stream.Null && inMemoryBlobs.TryGetValue(memoryItemKey, out existingBlob))
                {
                    bytes = existingBlob.ContentBytes;
                }
                // The caller's FileState is changed to Memory and stored by reference, so later
                // changes to that object also change the stored entry.
                file.Kind = FileStateKind.Memory;
                inMemoryBlobs[memoryItemKey] = new InMemoryBlob {ContentBytes = bytes, Id = file.Id, FileState = file};
                return true;
            }
            #endregion
        }

        /// <summary>
        /// Removes the specified content identified by its relational identity from the OpenXml file container.
        /// </summary>
        /// <param name="file">The state of the file item to remove from the container.</param>
        /// <returns>True if attributes and the stream content have been removed from the container; false, otherwise.</returns>
        public override bool Remove(FileState file)
        {
            // Memory items are removed from the dictionary only. This returns true even when the
            // id was never stored.
            if (file.Kind == FileStateKind.Memory)
            {
                var memoryItemKey = file.Id.ToLowerInvariant();
                if (inMemoryBlobs.ContainsKey(memoryItemKey))
                {
                    inMemoryBlobs.Remove(memoryItemKey);
                }
                return true;
            }
            return base.Remove(file);
        }

        /// <summary>
        /// Creates a new document context to the provide access to this document from the data field controls associated
        /// with this package container.
        /// </summary>
        /// <param name="parameter">Optional parameter to setup the document context.</param>
        /// <returns>The document context object.</returns>
        public override VstoDocContext CreateContext(Object parameter = null)
        {
            return new VstoDocContext(docVm.Document);
        }
    }
}
