/*
 * Runs whole-document operations on DocX files through a document context obtained from
 * TargetsFactory. Flatten works only on a copy: it copies the source over the target, then loads,
 * flattens, commits and releases the target, and finally clears the target's package through a
 * separate container. Cleanup by path loads a context and passes it to the context overload, which
 * drops document variables whose keys match no content control id. Every method logs and swallows
 * exceptions, so callers see failure only as a false return or, for Flatten, not at all.
 */
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.Targets;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System.IO;
using System.Linq;
using System;

namespace Valvobex.Atlas.DocXEngine
{
    public class ReportProcessing
    {
        /// <summary>
        /// NOTE: This cannot be a source filePath, as it gets deleted. 
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="targetFilePath"></param>
        public static void Flatten(string sourceFilePath, string targetFilePath)
        {
            // Any exception, including a failed copy or load, is logged and swallowed; Flatten
            // returns nothing, so callers can't tell success from failure.
            try
            {
                // A missing source returns silently and leaves any existing target untouched.
                if (!File.Exists(sourceFilePath))
                    return;

                // An existing target is overwritten, and every later step changes only this copy.
                File.Copy(sourceFilePath, targetFilePath, true);

                var docCtx = TargetsFactory.CreateFormat<IDocContext>("DocX", targetFilePath, true, true);
                docCtx.Load();

                docCtx.Flatten(); //XML processing
                
                docCtx.Commit(); //zip out the XML
                docCtx.Release();
                
                //CLEANUP Images inserted but not used. 
                var pc = new PackageContainerAlt(targetFilePath);

                // The package container is created only after Commit and Release, so it opens the
                // file as the context last wrote it.
                pc.Clear();

            }
            catch (Exception ex)
            { Log.Exception(ex); }
        }

        /// <summary>
        /// Returns false when the file is missing or anything throws; otherwise it returns whatever
        /// the context overload returns.
        /// </summary>
        public static bool Cleanup(string filePath)
        {
            try
            {
                var fi = new FileInfo(filePath);
                if (!fi.Exists)
                    return false;


                var docCtx = TargetsFactory.CreateFormat<IDocContext>("DocX", filePath, true, false);
                docCtx.Load();

                var rv = Cleanup(docCtx);
                // Changes are written back only when the variable pass succeeded; the context is
                // released in both cases.
                if (rv)
                    docCtx.Commit();
                docCtx.Release();
                return rv;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes variables that are not bound to any content controls
        /// </summary>
        /// <param name="docCtx"></param>
        /// <returns></returns>
        public static bool Cleanup(IDocContext docCtx)
        {
            try
            {
                // Word ids of every content control. A document variable is kept only if its key
                // equals one of these ids, ignoring case.
                var cCsWids = docCtx.GetAllContentControlsQuery().Select(x => x.GetWordId()).ToList();
                var docVars = docCtx.FindDocumentVariables(null);

                var imageFields = new System.Collections.Generic.List<ImageField>();
                var removeKeys = new System.Collections.Generic.List<string>();
                foreach (var docVar in docVars)
                {
                    // Variables whose value yields no field are skipped and never removed.
                    var field = FieldFactory.CreateFromWordId(docVar.Value);
                    if (field != null)
                    {
                        field.RefId = docVar.Key;
                        var image = field as ImageField;
                        if (image != null)
                            imageFields.Add(image);

                        // Example: with content control ids "A" and "b" and field variables "a"
                        // and "c", only "c" is queued, because "a" matches "A" when case is
                        // ignored.
                        if (!cCsWids.Any(x => string.Equals(docVar.Key, x, System.StringComparison.InvariantCultureIgnoreCase)))
                            removeKeys.Add(docVar.Key);
                    }
                }

                // Removal runs only after the loop over docVars has finished.
                foreach (var key in removeKeys)
                {
                    docCtx.RemoveDocumentVariable(key);
                }

                Log.Message("Cleanup: Removed " + removeKeys.Count + " document variables. ");

                if (docVars.ContainsKey("VALVOBEX_REPORTSTATE"))
                {
                    Log.Message("TODO: Cleanup uneeded files");
                }

                // True means the pass ran without an exception, even when nothing was removed.
                return true;

            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return false;
            }
        }
    }
}
