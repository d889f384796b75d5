/*
 * Wraps a package container so that, when opened as locked, changes are kept as merges in document
 * variables of a document context instead of in the package file. Reads look at the merge list
 * before falling back to the files extracted from the package. Writes and removals on a locked
 * container record ReplaceFile or DeleteFile merges. The merge list is loaded lazily from the
 * context on first access. Each later create or delete is written back at once through its own
 * Load, change, Commit, Release cycle on a fresh context from CreateContext. Store does nothing
 * while locked, so merges are the only changes that persist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.Targets;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.Containers
{
    /// <summary>
    /// Subclasses supply CreateContext; every merge operation gets a new context from it rather
    /// than keeping one open.
    /// </summary>
    public abstract class DocContextPackageContainer<TDocContext> : PackageContainer
       where TDocContext:IDocContext
    {
        /// <summary>
        /// Common prefix of every merge variable; ReadAllMerges searches the context with it to
        /// find all stored merges.
        /// </summary>
        public static readonly string FileMergeConst = "VALVOBEX_MERGE";
        /// <summary>
        /// Variables are named VALVOBEX_MERGE_&lt;mergeId&gt;_INFO for the serialized merge and
        /// VALVOBEX_MERGE_&lt;mergeId&gt;_PAGE-&lt;n&gt; for its data pages.
        /// </summary>
        public static readonly string FileMergeWithId = FileMergeConst + "_{0}";
        /// <summary>
        /// Takes the merge id as {0} and the suffix, INFO or PAGE-&lt;n&gt;, as {1}; for merge id
        /// abc and page 2 it gives VALVOBEX_MERGE_abc_PAGE-2.
        /// </summary>
        public static readonly string FileMergeFull = FileMergeWithId + "_{1}";

        
        private const string InfoPart = "INFO";
        private const string PagePart = "PAGE-";

        /// <summary>
        /// Set only in the constructor; when true, the package is read only through a temporary
        /// copy and every Write goes to a merge.
        /// </summary>
        private bool isLocked;

        public abstract TDocContext CreateContext();

        public DocContextPackageContainer(string packagePath, bool isLocked)
            : base(packagePath)
        {
            this.isLocked = isLocked;
        }        

        /// <summary>
        /// When locked, extraction runs on a temporary copy, so the base extraction opens the copy
        /// rather than the original path.
        /// </summary>
        protected override bool ExtractAll(string actualPackagePath = null)
        {
            if (actualPackagePath == null)
            {
                actualPackagePath = packagePath;
            }

            // No path at all counts as an empty package and succeeds, which lets CheckReady mark
            // the container ready.
            if (actualPackagePath == null)
            {
                return true;
            }

            string finalPackagePath = actualPackagePath;

            if (isLocked)
            {
                var ext = Path.GetExtension(actualPackagePath);

                // The copy keeps the original extension, e.g. a .docx package is copied to a temp
                // path ending in .docx.
                finalPackagePath = IOHelpers.GetTempFilePath() + ext;

                try
                {
                    File.Copy(actualPackagePath, finalPackagePath);
                }
                catch (Exception exception)
                {
                    Log.Exception(exception, null);
                    // A failed copy reports extraction failure, so CheckReady stays false and the
                    // caller's Read or Write returns null or false.
                    return false;
                }
            }
            
            var result = base.ExtractAll(finalPackagePath);

            if (isLocked)
            {
                try
                {
                    // The copy is removed whatever the extraction result; failing to delete it is
                    // only logged and does not change the returned value.
                    File.Delete(finalPackagePath);
                }
                catch (Exception exception)
                {
                     Log.Exception(exception, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike Write, this looks at merges whether or not the container is locked, and its first
        /// call loads them from the document.
        /// </summary>
        public override FileState Read(string id, Stream targetStream = null)
        {
            if (!CheckReady())
            {
                return null;
            }

            // The newest merge for an id, by DateTime, takes precedence over the extracted file.
            // For a DeleteFile merge no bytes are written and the file is reported as missing.
            var merge = FileMerges.Where(x => string.Equals(x.FileState.Id, id)).OrderByDescending(x => x.DateTime).FirstOrDefault();

            if (merge != null && merge.MergeType == FileMergeType.DeleteFile)
            {
                return null;
            }

            if (merge != null)
            {                
                if (targetStream != null)
                {
                    // GetDataBytes joins all decoded pages, so the whole file is held in memory
                    // before it is copied out.
                    using (var memoryStream = new MemoryStream(merge.GetDataBytes()))
                    {
                        memoryStream.CopyTo(targetStream);
                    }
                }

                // The FileState stored in the merge is returned, not the one in the extracted
                // files.
                return merge.FileState;
            }

            return base.Read(id, targetStream);
        }

        public override bool Write(FileState file, Stream sourceStream)
        {
            if (!CheckReady())
            {
                return false;
            }
            // While locked the temp folder is left untouched; the data goes into a merge and the
            // write is reported as successful.
            if (isLocked)
            {
                CreateMerge(file, FileMergeType.ReplaceFile, sourceStream);
                return true;
            }

            return base.Write(file, sourceStream);
        }

        public override bool Remove(FileState file)
        {
            // A locked removal records a DeleteFile merge so later Reads report the file as
            // missing, and the base call still deletes the extracted copy.
            if (isLocked)
            {
                CreateMerge(file, FileMergeType.DeleteFile);
            }

            return base.Remove(file);
        }

        public override bool Store(string targetPackagePath = null, Action progressReport = null)
        {
            // Locked containers never write the package; their changes live only as merges in the
            // document context.
            if (isLocked)
            {
                return true;
            }

            return base.Store(targetPackagePath, progressReport);
        }

        #region merges
        
        /// <summary>
        /// The first access creates the list and fills it from the document; later accesses return
        /// the same list, which CreateMerge and DeleteMerge edit in step with the stored variables.
        /// </summary>
        public List<FileMerge> FileMerges
        {
            get
            {
                if (fileMerges == null)
                {
                    fileMerges = new List<FileMerge>();
                    ReadAllMerges();

                    AreMergesRead = true;
                }

                return fileMerges;
            }
        }

        /// <summary>
        /// Becomes true once FileMerges has loaded the list; this class never sets it back to
        /// false.
        /// </summary>
        public bool AreMergesRead { get; set; }

        private List<FileMerge> fileMerges;

        /// <summary>
        /// Records a change to one file as a merge, adds it to FileMerges and writes it to the
        /// document at once. A null fileState is ignored. For AddFile and ReplaceFile the stream,
        /// if given, is copied fully into memory and split into pages. DeleteFile keeps no data and
        /// does not remove earlier merges for the same id, which is why Read picks the newest.
        /// </summary>
        public void CreateMerge(FileState fileState, FileMergeType mergeType, Stream dataStream = null)
        {
            if (fileState == null)
            {
                return;
            }

            // Each merge gets a fresh id, so its variables never collide with those of the merge
            // it replaces.
            var fileMerge = new FileMerge()
            {
                Id = IdHelpers.GenerateNewGuid(),
                FileState = fileState,
                DateTime = DateTime.UtcNow                
            };

            switch (mergeType)
            {
                case FileMergeType.AddFile:
                case FileMergeType.ReplaceFile:
                    {
                        // Only one merge per file id is kept: the earlier one is dropped from
                        // memory and the document. A file first added and then replaced stays an AddFile, and a
                        // replace with no earlier merge becomes an add.
                        var prevMerge = FileMerges.Where(x => x.FileState.Id == fileState.Id).FirstOrDefault();

                        if (prevMerge != null)
                        {
                            if (prevMerge.MergeType == FileMergeType.AddFile)
                            {
                                mergeType = FileMergeType.AddFile;
                            }

                            DeleteMerge(prevMerge.Id);
                        }
                        else if (prevMerge == null && mergeType == FileMergeType.ReplaceFile)
                        {
                            // if no file with this id was replaced, then change the mode to "add"
                            mergeType = FileMergeType.AddFile;
                        }
                    }

                    // Without a stream the merge is stored with no pages, and Read then writes
                    // nothing to its target stream for it.
                    if (dataStream != null)
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            dataStream.CopyTo(memoryStream);
                            fileMerge.SetDataBytes(memoryStream.ToArray());
                        }
                    }
                    break;

                case FileMergeType.DeleteFile:
                    break;

                default:
                    // Unknown merge types throw before anything is added to the list or stored.
                    throw new ArgumentOutOfRangeException("mergeType");
            }

            // Set after the switch because the AddFile/ReplaceFile branch may have turned
            // ReplaceFile into AddFile.
            fileMerge.MergeType = mergeType;

            FileMerges.Add(fileMerge);

            // Writes the INFO variable and one variable per data page through a new context.
            StoreMerge(fileMerge);
        }

        /// <summary>
        /// Read all merge that exists on the same docx context as document variables.
        /// </summary>
        private void ReadAllMerges()
        {
            fileMerges.Clear();

            var context = CreateContext();
            context.Load();

            // Only INFO variables name merges; page variables share the prefix, so they are
            // filtered out here and fetched per merge below.
            var variables = context.FindDocumentVariables(FileMergeConst).Where(x => x.Key.EndsWith(InfoPart)).ToList();

            var serializer = JsonHelper.CreateSerializer();

            foreach (var variable in variables)
            {
                FileMerge fileMerge = null;

                // INFO values are Base64 of the JSON text, the form StoreMerge writes.
                using (var ms = new MemoryStream(Convert.FromBase64String(variable.Value)))
                using (var reader = new StreamReader(ms))
                {
                    // DataPages is left out of the JSON, so a deserialized merge starts with no
                    // pages and gets them from the PAGE variables.
                    fileMerge = (FileMerge)serializer.Deserialize(reader, typeof(FileMerge));
                }

                if (fileMerge != null)
                {
                    int i = 0;
                    // Pages are read in order PAGE-0, PAGE-1 and so on; the first missing or blank
                    // one ends the sequence.
                    while (true)
                    {
                        var variableName = string.Format(FileMergeFull, fileMerge.Id, PagePart + i);
                        var variableValue = context.FindDocumentVariable(variableName);

                        if (variableValue == null || string.IsNullOrWhiteSpace(variableValue))
                        {
                            break;
                        }

                        fileMerge.DataPages.Add(variableValue);
                        i++;
                    }

                    fileMerges.Add(fileMerge);
                }
            }

            // The context is committed and released even though only reads were made, the same
            // closing order as the other merge operations.
            context.Commit();
            context.Release();
        }

        /// <summary>
        /// Removes a merge by id from both the document and the in-memory list.
        /// </summary>
        private void DeleteMerge(string mergeId)
        {
            var context = CreateContext();
            context.Load();

            // The prefix VALVOBEX_MERGE_<mergeId> matches both the _INFO variable and all the page
            // variables of this merge.
            var variableNamePrefix = string.Format(FileMergeWithId, mergeId);

            var variables = context.FindDocumentVariables(variableNamePrefix);

            foreach (var variable in variables)
            {
                context.RemoveDocumentVariable(variable.Key);
            }

            var prevMerge = FileMerges.Where(x => x.Id == mergeId).FirstOrDefault();

            if (prevMerge != null)
            {
                // The list entry goes too so FileMerges matches the document; an id not in the
                // list removes nothing there.
                FileMerges.Remove(prevMerge);
            }

            context.Commit();
            context.Release();
        }

        /// <summary>
        /// Writes one merge: its JSON as Base64 under INFO, then each page unchanged under
        /// PAGE-&lt;index&gt;, e.g. a merge with two pages produces three variables.
        /// </summary>
        private void StoreMerge(FileMerge merge)
        {
            var context = CreateContext();
            context.Load();

            var serializer = JsonHelper.CreateSerializer();

            var infoName = string.Format(FileMergeFull, merge.Id, InfoPart);

            using (var ms = new MemoryStream())
            {
                using (var writer = new StreamWriter(ms))
                {
                    serializer.Serialize(writer, merge);
                    // Flushing before reading the buffer is needed, otherwise text still held by
                    // the writer would be missing from ms.ToArray().
                    writer.Flush();

                    var variableValue = Convert.ToBase64String(ms.ToArray());

                    context.SetDocumentVariable(infoName, variableValue);
                }
            }

            for (int i = 0; i < merge.DataPages.Count; i++)
            {
                var variableName = string.Format(FileMergeFull, merge.Id, PagePart + i);
                var variableValue = merge.DataPages[i];

                context.SetDocumentVariable(variableName, variableValue);
            }

            context.Commit();
            context.Release();
        }

        #endregion
    }
}
