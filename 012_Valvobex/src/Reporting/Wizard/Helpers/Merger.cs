/*
 * Applies the pending file merges recorded in a DOCX report to its package parts, then clears the
 * records of the merges that succeeded. MergeDocX reads the merges through a DocXContainer, writes
 * or deletes parts through a System.IO.Packaging Package, removes matching document variables
 * through a DocXContext, and marks the affected image files in the report state as plain files.
 * Each of these opens the same file, and each is released or closed before the next one opens it.
 * The result is true only when no merge is left pending.
 */
namespace Valvobex.Reporting.Wizard.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using Valvobex.Atlas.DocXEngine.Containers;
    using Valvobex.Atlas.DocXEngine.Helpers;
    using Valvobex.Atlas.DocXEngine.Io;
    using Valvobex.Atlas.DocXEngine.Maintenance;
    using Valvobex.Atlas.DocXEngine.ReportStates;
    using Valvobex.Atlas.DocXEngine.Targets.DocX;
    using Newtonsoft.Json;

    /// <summary>
    /// A data merger.
    /// </summary>
    public static class Merger
    {
        /// <summary>
        /// Merges the data.
        /// </summary>
        /// <param name="docxPath">The DOCX path.</param>
        /// <param name="onProgress">The delegate to execute on progress.</param>
        /// <returns>True if succesful, false otherwise.</returns>
        public static bool MergeDocX(string docxPath, Action<int, int> onProgress = null)
        {
            try
            {
                string logSource = typeof(Merger).Name + ": MergeDocX: ";
                // A missing or locked file ends the call with false before anything is read or
                // changed.
                if (!PackageHelpers.CheckIfExistsAndNotLocked(logSource, docxPath, false))
                {
                    return false;
                }

                DocXContainer cont = new DocXContainer(docxPath);

                // ToList copies the merges before Cleanup releases the container; the same file is
                // then opened again as a Package below.
                List<FileMerge> orgFileMerges = cont.FileMerges.ToList();
                int merges = orgFileMerges.Count;

                cont.Cleanup();
                cont = null;

                // A report with no pending merges counts as success without opening the package.
                if (merges == 0)
                {
                    return true;
                }

                // Merges are grouped by the FileState.Id they target, so all changes to one stored
                // file are applied together; for example, an AddFile and a later DeleteFile on the
                // same id run in time order and leave the part deleted.
                Dictionary<string, List<FileMerge>> processMerges = new Dictionary<string, List<FileMerge>>();
                foreach (FileMerge merge in orgFileMerges)
                {
                    string key = merge.FileState.Id;
                    List<FileMerge> idMerges = null;
                    if (!processMerges.TryGetValue(key, out idMerges))
                    {
                        idMerges = new List<FileMerge>();
                        processMerges[key] = idMerges;
                    }

                    idMerges.Add(merge);
                }

                using (Package package = Package.Open(docxPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    JsonSerializer js = JsonHelper.CreateSerializer();

                    int mergeCount = 0;
                    List<FileMerge> rem = new List<FileMerge>();
                    List<FileMerge> done = new List<FileMerge>();
                    foreach (var kvp in processMerges)
                    {
                        string id = kvp.Key;
                        // Sorting by DateTime means the last recorded change to an id is the one
                        // left in the package.
                        var orderedMerges = kvp.Value.OrderBy(x => x.DateTime).ToList();
                        foreach (var m in orderedMerges)
                        {
                            bool isDone = false;

                            switch (m.MergeType)
                            {
                                case FileMergeType.AddFile:
                                case FileMergeType.ReplaceFile:
                                    bool isFileStateOk = false;
                                    using (MemoryStream stream = new MemoryStream())
                                    {
                                        using (StreamWriter sw = new StreamWriter(stream))
                                        {
                                            // The FileState is stored as JSON in a part named by
                                            // the id plus '_FS', next to the data part named by
                                            // the id itself; the merge counts as done only if both
                                            // stores succeed.
                                            js.Serialize(sw, m.FileState);
                                            sw.Flush();
                                            stream.Seek(0, SeekOrigin.Begin);

                                            isFileStateOk = PackageHelpers.StoreOne(package, stream, id + "_FS", logSource, docxPath);
                                        }
                                    }

                                    bool storeResult = false;
                                    using (MemoryStream stream = new MemoryStream(m.GetDataBytes()))
                                    {
                                        storeResult = PackageHelpers.StoreOne(package, stream, id, logSource, docxPath);
                                    }

                                    isDone = (storeResult && isFileStateOk);
                                    break;
                                case FileMergeType.DeleteFile:
                                    // Merge types other than AddFile, ReplaceFile and DeleteFile are never
                                    // done, so they stay pending.
                                    isDone = PackageHelpers.DeleteOne(package, id, logSource, docxPath);
                                    break;
                            }

                            // Progress counts every merge, done or not, so with 3 merges the
                            // callback receives (1,3), (2,3) and (3,3).
                            mergeCount += 1;

                            if (onProgress != null)
                            {
                                onProgress(mergeCount, merges);
                            }

                            if (isDone)
                            {
                                done.Add(m);
                            }
                            else
                            {
                                // Failed merges and unhandled merge types go to rem; their
                                // document variables are not removed below, and any entry here
                                // makes the method return false.
                                rem.Add(m);
                            }
                        }
                    }

                    package.Close();

                    processMerges.Clear();
                    processMerges = null;

                    // The package is closed just above, before DocXContext opens the same file to
                    // edit its document variables.
                    DocXContext ctx = new DocXContext(docxPath, true, false);
                    ctx.Load();

                    Dictionary<string, FileMerge> doneF = new Dictionary<string, FileMerge>();
                    foreach (var d in done)
                    {
                        // The variable key is built from the merge's own Id, while doneF is keyed
                        // by the lower-cased FileState.Id it targets, so the report-state lookup
                        // below matches file ids regardless of case.
                        string mergeKey = string.Format(DocXContainer.FileMergeWithId, d.Id);
                        var foundVars = ctx.FindDocumentVariables(mergeKey);
                        foreach (var kvp in foundVars)
                        {
                            ctx.RemoveDocumentVariable(kvp.Key);
                        }

                        doneF[d.FileState.Id.ToLowerInvariant()] = d;
                    }

                    // Commit writes the variable removals and Release frees the file before a new
                    // DocXContainer reads it.
                    ctx.Commit();
                    ctx.Release();

                    bool fsChanged = false;
                    cont = new DocXContainer(docxPath);
                    ReportState rs = ReportState.FromContainer(cont);
                    if (rs != null)
                    {
                        foreach (var rsec in rs.Sections)
                        {
                            foreach (var g in rsec.Groups)
                            {
                                foreach (var i in g.Images)
                                {
                                    // Every file of every image in every group and section is
                                    // checked; a file whose id matches a done merge gets Kind
                                    // File.
                                    var groupImageFiles = i.GetFiles(true);
                                    foreach (var gif in groupImageFiles)
                                    {
                                        var gifKey = gif.Id.ToLowerInvariant();
                                        if (doneF.ContainsKey(gifKey))
                                        {
                                            gif.Kind = FileStateKind.File;
                                            fsChanged = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // fsChanged can only become true inside the rs null check, so rs is not null
                    // here; the report state is saved only when a file kind changed.
                    if (fsChanged)
                    {
                        rs.Save(FileStateKind.File);
                    }

                    // Store runs even when no file kind changed, and Cleanup then releases the
                    // container.
                    cont.Store(null, null);
                    cont.Cleanup();
                    cont = null;

                    // there are no remaining file merges
                    return rem.Count == 0;
                }
            }
            catch (Exception e)
            {
                // An exception at any step is logged and returns false, whatever was already
                // changed before it.
                Log.Exception(e, null);
                return false;
            }
        }
    }
}
