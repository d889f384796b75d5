/*
 * Wraps a package container so that, while locked, file writes and deletions are recorded as merge
 * records inside the document's own variables instead of in the package. Each merge is a JSON
 * record, Base64-encoded into an INFO variable, with its data in numbered PAGE variables, all
 * named from the merge prefix and merge id. Merges are loaded lazily through FileMerges on first
 * use and saved one at a time as they are created. An unlocked Store copies all of them to the
 * target. Reads prefer the newest non-XML merge of a file over the package content, and XML
 * patches are kept and read back separately through StoreXml and GetXml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Targets;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.Containers
{
  /// <summary>
  /// Subclasses supply CreateContext, which each merge operation uses in the order Load, then
  /// variable reads or writes, then Commit and Release; ReadAllMerges, DeleteMerge and StoreMerge
  /// pass null, and StoreAllMerges passes the target package path.
  /// </summary>
  public abstract class DocContextAltPackageContainer<TDocContext> : PackageContainerAlt, IPackageContainerWithMerges, IPackageContainer where TDocContext : IDocContext
  {
    public static readonly string FileMergeConst = "VALVOBEX_MERGE";
    public static readonly string FileMergeWithId = FileMergeConst + "_{0}";
    /// <summary>
    /// With merge id abc and part INFO this yields VALVOBEX_MERGE_abc_INFO; page 2 of the same
    /// merge's data is VALVOBEX_MERGE_abc_PAGE-2.
    /// </summary>
    public static readonly string FileMergeFull = FileMergeWithId + "_{1}";

    private const string InfoPart = "INFO";
    private const string PagePart = "PAGE-";
    /// <summary>
    /// When true, Write records a merge instead of writing, Remove records a delete merge before
    /// the base removal, and Store does nothing.
    /// </summary>
    private bool isLocked;

    public abstract TDocContext CreateContext(object parameter = null);

    public DocContextAltPackageContainer(string packagePath, bool isLocked)
      : base(packagePath)
    {
      this.isLocked = isLocked;
    }

    protected FileState ReadFromMerge(string id, Stream targetStream = null)
    {
      // Matches the id ignoring case and skips XML patches, which GetXml serves; of the rest, the
      // merge with the latest DateTime wins.
      FileMerge merge = FileMerges.Where(x => string.Equals(x.FileState.Id, id, StringComparison.InvariantCultureIgnoreCase))
                                  .Where(x => x.MergeType != FileMergeType.XmlPatch)
                                  .OrderByDescending(x => x.DateTime)
                                  .FirstOrDefault();
      if (merge != null)
      {
        if (targetStream != null)
        {
          using (var mergeStream = new MemoryStream(merge.GetDataBytes()))
            mergeStream.CopyTo(targetStream);
        }

        // Kind is set on the merge's own state object, which is then returned, so callers can tell
        // the content came from a merge.
        merge.FileState.Kind = FileStateKind.Merge;
        return merge.FileState;
      }

      return null;
    }

    /// <summary>
    /// Returns null when CheckReady fails; a merge of the file wins over the package, and only when
    /// none exists does the base read the package.
    /// </summary>
    public override FileState Read(string id, Stream targetStream = null)
    {
      if (!CheckReady()) return null;
      var fileState = ReadFromMerge(id, targetStream);
      if (fileState != null) return fileState;
      return base.Read(id, targetStream);
    }

    public override bool Write(FileState file, Stream sourceStream)
    {
      if (!CheckReady()) return false;
      if (isLocked)
      {
        // A locked package is not written; the content becomes a replace merge, stored as AddFile,
        // and the call reports success.
        CreateMerge(file, FileMergeType.ReplaceFile, sourceStream);
        return true;
      }

      return base.Write(file, sourceStream);
    }

    public override bool Remove(FileState file)
    {
      if (!CheckReady()) return false;
      if (isLocked)
        CreateMerge(file, FileMergeType.DeleteFile);

      // Both the locked and unlocked paths end in the base removal, and its result is returned.
      return base.Remove(file);
    }

    public override bool Store(string targetPackagePath = null, Action progressReport = null)
    {
      // While locked nothing is written here; each merge was already saved to document variables
      // when CreateMerge ran.
      if (isLocked) return true;

      var retVal = base.Store(targetPackagePath, progressReport);
      // Merges are written only after the base store succeeds, into the context for
      // targetPackagePath, so they go with the stored package.
      if (retVal)
        StoreAllMerges(targetPackagePath);

      // The base store's result is returned.
      return retVal;
    }

    private List<FileMerge> fileMerges;

    public List<FileMerge> FileMerges
    {
      get
      {
        if (fileMerges == null)
        {
          // The field is assigned before ReadAllMerges because that method clears and fills it
          // directly and would otherwise dereference null.
          fileMerges = new List<FileMerge>();
          ReadAllMerges();
          AreMergesRead = true;
        }

        return fileMerges;
      }
    }

    /// <summary>
    /// Becomes true after the first FileMerges access has loaded the merges.
    /// </summary>
    public bool AreMergesRead { get; set; }

    /// <summary>
    /// Matching ignores case; XML patches count unless includingXmlMerges is false.
    /// </summary>
    public bool HasMerges(string fileId, bool includingXmlMerges = true)
    {
      var matchingFiles = FileMerges.Where(x => string.Equals(fileId, x.FileState.Id, StringComparison.InvariantCultureIgnoreCase));
      if (!includingXmlMerges)
        matchingFiles = matchingFiles.Where(x => x.MergeType != FileMergeType.XmlPatch);

      return matchingFiles.Any();
    }

    protected void CreateMerge(FileState fileState, FileMergeType mergeType, Stream dataStream = null)
    {
      // A null state is ignored without error and nothing is stored.
      if (fileState == null)
        return;

      fileState.Kind = FileStateKind.Merge;

      var merge = new FileMerge
      {
        Id = IdHelpers.GenerateNewGuid(),
        FileState = fileState,
        DateTime = DateTime.UtcNow
      };

      // Delete existing merges of the same file.
      var possiblyConflictingMerges = FileMerges.Where(x => string.Equals(fileState.Id, x.FileState.Id, StringComparison.InvariantCultureIgnoreCase)).ToList();
      // The matches were copied with ToList because DeleteMerge removes from FileMerges, and
      // enumerating the live list while removing would throw. XML patches of the file are deleted
      // too, so afterwards the list holds only the merge created here for this file id.
      foreach (var mergeToDelete in possiblyConflictingMerges)
        DeleteMerge(mergeToDelete.Id);

      switch (mergeType)
      {
        case FileMergeType.AddFile:
        case FileMergeType.ReplaceFile:
          // ReplaceFile is recorded as AddFile; ReadFromMerge treats both alike since it only
          // excludes XmlPatch.
          mergeType = FileMergeType.AddFile;
          if (dataStream != null)
          {
            using (var memoryStream = new MemoryStream())
            {
              dataStream.CopyTo(memoryStream);
              // The source stream is buffered from its current position to its end and handed to
              // SetDataBytes; with no stream the merge carries no data.
              merge.SetDataBytes(memoryStream.ToArray());
            }
          }
          break;

        case FileMergeType.XmlPatch:
          // XML patches overwrite the Merge kind set above with Xml.
          fileState.Kind = FileStateKind.Xml;
          if (dataStream != null)
          {
            using (var memoryStream = new MemoryStream())
            {
              dataStream.CopyTo(memoryStream);
              merge.SetDataBytes(memoryStream.ToArray());
            }
          }
          break;

        case FileMergeType.DeleteFile:
          break;

        default:
          // Any other merge type throws before anything is added, though earlier merges of the
          // file were already deleted.
          throw new NotImplementedException();
      }

      merge.MergeType = mergeType;
      FileMerges.Add(merge);
      // The merge is saved to document variables immediately, not deferred to Store.
      StoreMerge(merge);
    }

    private void ReadAllMerges()
    {
      fileMerges.Clear();

      var context = CreateContext(null);
      context.Load();

      // Only the INFO variables describe merges; their data pages are fetched by name below.
      var mergeVars = context.FindDocumentVariables(FileMergeConst)
                             .Where(x => x.Key.EndsWith(InfoPart))
                             .ToList();

      var serializer = JsonHelper.CreateSerializer();
      foreach (var mergeVar in mergeVars)
      {
        FileMerge merge = null;
        // Each INFO value is Base64 text of the JSON written by StoreMerge or StoreAllMerges.
        using (var memoryStream = new MemoryStream(Convert.FromBase64String(mergeVar.Value)))
          using (var reader = new StreamReader(memoryStream))
            merge = (FileMerge)serializer.Deserialize(reader, typeof(FileMerge));

        if (merge == null)
          continue;

        // We have to read all data pages first.
        var page = 0;
        while (true)
        {
          var dataPageVar = string.Format(FileMergeFull, merge.Id, PagePart + page.ToString());
          var pageValue = context.FindDocumentVariable(dataPageVar);
          // Pages are read from 0 upward until the first missing or blank variable, so a gap ends
          // the data; pages 0, 1 and 3 yield only 0 and 1.
          if ((pageValue == null) || string.IsNullOrWhiteSpace(pageValue))
            break;

          merge.DataPages.Add(pageValue);
          page++;
        }

        fileMerges.Add(merge);
      }

      context.Commit();
      context.Release();
    }

    private void DeleteMerge(string mergeId)
    {
      var context = CreateContext(null);
      context.Load();

      // Delete variables of already existing merge.
      var existingMergeVarName = string.Format(FileMergeWithId, mergeId);
      var existingMergeVars = context.FindDocumentVariables(existingMergeVarName);
      foreach (var existingMergeVar in existingMergeVars)
        context.RemoveDocumentVariable(existingMergeVar.Key);

      var existingMergeInfo = FileMerges.Where(x => string.Equals(x.Id, mergeId, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
      // The merge is also dropped from the in-memory list so FileMerges stays in step with the
      // document.
      if (existingMergeInfo != null)
        FileMerges.Remove(existingMergeInfo);

      context.Commit();
      context.Release();
    }

    private void StoreMerge(FileMerge merge)
    {
      // Each call opens, commits and releases its own context, so one merge is persisted per call.
      var context = CreateContext(null);
      context.Load();

      var serializer = JsonHelper.CreateSerializer();
      // Store merge info first.
      var infoMergeVarName = string.Format(FileMergeFull, merge.Id, InfoPart);
      using (var memoryStream = new MemoryStream())
        using (var writer = new StreamWriter(memoryStream))
        {
          serializer.Serialize(writer, merge);
          writer.Flush();
          var serializedMerge = Convert.ToBase64String(memoryStream.GetBuffer());
          context.SetDocumentVariable(infoMergeVarName, serializedMerge);
        }

      // We have to store data array as pages due to 64k limit of document variables.
      for (var page = 0; page < merge.DataPages.Count; page++)
      {
        var dataMergeVarName = string.Format(FileMergeFull, merge.Id, PagePart + page.ToString());
        context.SetDocumentVariable(dataMergeVarName, merge.DataPages[page]);
      }

      context.Commit();
      context.Release();
    }

    private void StoreAllMerges(string targetPackagePath = null)
    {
      var context = CreateContext(targetPackagePath);
      context.Load();

      // Store all new merges.
      var serializer = JsonHelper.CreateSerializer();
      // Every merge in the list is written, including those StoreMerge already saved, using the
      // same names and encoding as StoreMerge.
      foreach (var merge in FileMerges)
      {
        // First the merge info.
        var infoMergeVarName = string.Format(FileMergeFull, merge.Id, InfoPart);
        using (var memoryStream = new MemoryStream())
          using (var writer = new StreamWriter(memoryStream))
          {
            serializer.Serialize(writer, merge);
            writer.Flush();
            var serializedMerge = Convert.ToBase64String(memoryStream.GetBuffer());
            context.SetDocumentVariable(infoMergeVarName, serializedMerge);
          }

        // Second the merge data.
        for (var page = 0; page < merge.DataPages.Count; page++)
        {
          var dataMergeVarName = string.Format(FileMergeFull, merge.Id, PagePart + page.ToString());
          context.SetDocumentVariable(dataMergeVarName, merge.DataPages[page]);
        }
      }

      context.Commit();
      context.Release();
    }

    /// <summary>
    /// Returns false when no path is available or the exists-and-not-locked check fails; otherwise
    /// true, even when no part matches.
    /// </summary>
    protected bool ExtractToStream(string fileId, Stream fileStateStream, Stream dataStream = null, string actualPackagePath = null)
    {
      if (string.IsNullOrWhiteSpace(actualPackagePath))
        actualPackagePath = PackagePath;

      if (string.IsNullOrWhiteSpace(actualPackagePath))
        return false;

      string methodName = typeof(PackageContainerAlt).Name + ": ExtractAll: ";
      if (!PackageHelpers.CheckIfExistsAndNotLocked(methodName, actualPackagePath, true))
        return false;

      // Read access with FileShare.ReadWrite lets the package be opened while other handles still
      // hold it for writing.
      using (var stream = new FileStream(actualPackagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        var package = Package.Open(stream, FileMode.Open, FileAccess.Read);
        var parts = package.GetParts()
                           .Where(x => x.ContentType == PackageHelpers.InjectionContentType)
                           .Where(x => MatchesFileId(x.Uri, fileId))
                           .ToList();
        foreach (var part in parts)
        {
          Stream targetStream = null;
          // A URI containing _FS holds the file state and goes to fileStateStream; any other match
          // is data, copied only when dataStream is given. Several matching parts append to the
          // same stream.
          if (part.Uri.ToString().Contains("_FS"))
            targetStream = fileStateStream;
          else
          {
            if (dataStream != null)
              targetStream = dataStream;
          }

          if (targetStream != null)
          {
            using (var partStream = part.GetStream())
              partStream.CopyTo(targetStream);
          }
        }

        package.Close();
      }

      return true;
    }

    public void StoreXml(FileState fileState, XElement xml)
    {
      // Saves the element as an XML patch merge, which replaces every earlier merge of that file.
      var xmlString = xml.ToString();
      // UTF-8 encoding keeps every character, and GetXml decodes with the same
      // encoding.
      var bytes = Encoding.UTF8.GetBytes(xmlString);
      using (var memoryStream = new MemoryStream(bytes))
        CreateMerge(fileState, FileMergeType.XmlPatch, memoryStream);
    }

    public XElement GetXml(string fileId)
    {
      // Takes the first XML patch for the id in list order, not the newest.
      var xmlMergeToApply = FileMerges.Where(x => x.MergeType == FileMergeType.XmlPatch)
                                                                      .Where(x => string.Equals(x.FileState.Id, fileId, StringComparison.InvariantCultureIgnoreCase))
                                                                      .FirstOrDefault();
      if (xmlMergeToApply == null)
        return null;

      var bytes = xmlMergeToApply.GetDataBytes();
      // NUL characters and surrounding whitespace are removed before parsing, since XElement.Parse
      // rejects NUL characters.
      var xmlString = Encoding.UTF8.GetString(bytes).Replace("\0", "").Trim();
      return XElement.Parse(xmlString);
    }
  }
}
