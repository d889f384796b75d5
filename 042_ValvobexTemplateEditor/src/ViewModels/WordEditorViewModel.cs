/*
 * Adapts the shared image editor to images embedded in a Word document. It loads an image by id
 * from the document's package, steps through the document's image fields in order, and writes
 * edits back into the report state. LoadFromImageId sets lastImageId, which navigation, the
 * display name and Save all read, so it must run before them. Units come from the document
 * variables that UnitsViewModel manages. Save updates the report image while a temporary handler
 * marks newly created file states as Updated, stores thermal edits as XML for files whose state
 * was not already Updated, and then invokes AfterSave.
 */
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Reporting.Common.ViewModels.Editing;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Word;
using Valvobex.Template.Editor.ControlFlow;
using System.Xml.Linq;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Extraction;

namespace Valvobex.Template.Editor.ViewModels
{
  public class WordEditorViewModel : ClientEditorViewModel
  {
    //=========================================================================
    #region Declarations

    private DocumentViewModel docVM;
    /// <summary>
    /// Id of the image currently loaded. LoadFromImageId sets it, and navigation, display naming
    /// and saving use it to find the image again.
    /// </summary>
    private string lastImageId;
    /// <summary>
    /// Filled on first access through ImageFields and not rebuilt afterwards. Navigation therefore
    /// keeps the field list as it was at that moment.
    /// </summary>
    private List<FieldWithContentControl> imageFields;

    #endregion

    //=========================================================================
    #region Startup

    public WordEditorViewModel(DocumentViewModel docVM)
    {
      this.docVM = docVM;
      IsCropEnabled = false;
      IsPreviewsSwitchingEnabled = false;
    }

    #endregion

    //=========================================================================
    #region Properties

    public Action<string /*save imageid*/> AfterSave { get; set; }

    #endregion

    //=========================================================================
    #region Loading

    internal ImageBase LoadFromImageId(string imageId)
    {
      // Stored before any lookup, so it holds the requested id even when null is returned because
      // no report state or image was found.
      lastImageId = imageId;
      
      var rs = docVM.Container.GetReportState(false);
      if (rs == null)
        return null;

      var groupAndImage = rs.FindImage(lastImageId);
      if (groupAndImage == null)
        return null;

      ImageBase image = null;
      var fileState = groupAndImage.ImageState.Full;
      using (var stream = new MemoryStream())
      {
        // The first read runs with ReadDirectlyFromPackage forced to true, and the caller's
        // setting is restored afterwards. If that read returns null, the file is read again into
        // the same stream under the restored setting.
        bool saved = docVM.Container.ReadDirectlyFromPackage;
        docVM.Container.ReadDirectlyFromPackage = true;
        var container = (PackageContainerAlt)docVM.Container;
        var result = container.Read(fileState.Id, stream);
        docVM.Container.ReadDirectlyFromPackage = saved;
        if (result == null)
          container.Read(fileState.Id, stream);
        // Rewinds the stream so the image loader starts at the first copied byte.
        stream.Seek(0, SeekOrigin.Begin);

        // A stored FileSize of 0 is replaced by the stream length. Both timestamps are converted
        // from UTC to local time.
        var fileMetaData = new Valvobex.Atlas.Image.FileMetaData
        {
          CreatedDate = TimeZone.CurrentTimeZone.ToLocalTime(fileState.CreationTimeUtc),
          ModifiedDate = TimeZone.CurrentTimeZone.ToLocalTime(fileState.LastWriteTimeUtc),
          FileName = groupAndImage.ImageState.Full.OriginalPath,
          FileSize = groupAndImage.ImageState.Full.FileSize == 0 ? stream.Length : groupAndImage.ImageState.Full.FileSize
        };

        // Images whose type is Photo are loaded with isIPX set. The callback applies stored XML
        // changes to the freshly loaded image.
        image = LoadImageFromStream(stream, isIPX: groupAndImage.ImageState.ImageType == ReportState.ContentParsing.Photo, metaData: fileMetaData, (loadedImage) => 
        { 
          ApplyToImage(docVM.Container, fileState, loadedImage);
        });
      }

      // Refreshes the 1-based position for the image just loaded.
      UpdateItemIndex();
      return image;
    }

    /// <summary>
    /// Reapplies stored changes only to thermal images, and only in a container that supports
    /// merges. Even then, the stored XML is applied only when HasMerges reports none for the file.
    /// </summary>
    protected override void ApplyToImage(IPackageContainer container, FileState fileState, ImageBase imageBase)
    {
      if(container is IPackageContainerWithMerges packageWithMerges)
      {
        if (imageBase is ThermalImage thermalImage)
        {
          bool hasMerges = packageWithMerges.HasMerges(fileState.Id, false);
          if (!hasMerges)
          {
            XElement changes = packageWithMerges.GetXml(fileState.Id);
            if (changes != null)
            {
              AtlasInternalHelpers.ApplyImageChanges(thermalImage, changes);
            }
          }
        }
      }
    }

    /// <summary>
    /// Both unit overrides return null when the document holds no valid stored unit.
    /// </summary>
    public override DistanceUnit? OverrideDistanceUnit()
    {
      return UnitsViewModel.GetDocumentDistanceUnit(docVM);
    }

    public override TemperatureUnit? OverrideTemperatureUnit()
    {
      return UnitsViewModel.GetDocumentTemperatureUnit(docVM);
    }

    /// <summary>
    /// Prefers the file name from the image's proxy, when the proxy exposes IImageFileInfo, over
    /// the name the base class derives from the loaded path.
    /// </summary>
    protected override string ProvideDisplayFileName(string loadedImageFullPath)
    {
      var rs = docVM.Container.GetReportState(false);
      if (rs != null)
      {
        var groupAndImage = rs.FindImage(lastImageId);
        if (groupAndImage != null)
        {
          var imageFileInfo = GroupAndImageState.FindProxy(groupAndImage) as IImageFileInfo;
          if (imageFileInfo != null)
            return imageFileInfo.FileName;
        }
      }

      return base.ProvideDisplayFileName(loadedImageFullPath);
    }

    /// <summary>
    /// Deletes the released file. A failure is logged and not rethrown.
    /// </summary>
    protected override void OnImageFileReleased(string imageFilePath)
    {
      try
      {
        File.Delete(imageFilePath);
      }
      catch (Exception e)
      {
        Log.Exception(e);
      }
    }

    #endregion

    //=========================================================================
    #region Navigation

    List<FieldWithContentControl> ImageFields
    {
      get 
      { 
        if(imageFields == null)
          imageFields = docVM.GetImageFields().ToList();
        return imageFields;
      }
    }

    /// <summary>
    /// Counts fields from 1 until the current id matches. For example, a match on the second of
    /// three fields gives ItemIndex 2. With no match, ItemIndex keeps its previous value.
    /// </summary>
    protected override void UpdateItemIndex()
    {
      int symbolIndex = 0;
      var imgFields = ImageFields;
      foreach (var field in imgFields)
      {
        symbolIndex++;
        if (string.Equals(this.lastImageId, field.ImageField.UniqueId))
        {
          ItemIndex = symbolIndex;
          break;
        }
      }
    }

    protected override void UpdateItemCount()
    {
      ItemCount = ImageFields.Count();
    }

    /// <summary>
    /// Loads the field that follows the current one. If the current image is the last field or is
    /// not found, nothing is loaded.
    /// </summary>
    protected override void Next()
    {
      FieldWithContentControl foundImgField = null;
      var imgFields = ImageFields;
      foreach (var field in imgFields)
      {
        if (foundImgField != null)
        {
          LoadFromImageId(field.ImageField.UniqueId);
          return;
        }
        if (foundImgField == null && string.Equals(this.lastImageId, field.ImageField.UniqueId))
          foundImgField = field;
      }
    }

    /// <summary>
    /// Loads the field that precedes the current one. For the first field, previousImgField is
    /// still null, so the match is skipped and nothing is loaded.
    /// </summary>
    protected override void Previous()
    {
      FieldWithContentControl previousImgField = null;
      var imgFields = ImageFields;
      foreach (var field in imgFields)
      {
        if (string.Equals(this.lastImageId, field.ImageField.UniqueId))
        {
          if (previousImgField == null)
            continue;
          LoadFromImageId(previousImgField.ImageField.UniqueId);
          return;
        }
        previousImgField = field;
      }
    }

    #endregion

    //=========================================================================
    #region Saving

    protected override void UpdateImageInReport(ReportState report, string imageId, Boolean writeImageBytes = false)
    {
      // Always passes true for writeImageBytes, whatever the caller requested.
      base.UpdateImageInReport(report, imageId, true);
    }
    
    protected override bool Save(string filePath = null, bool saveAs = false)
    {
      // Only in-place saving is supported; a saveAs request throws.
      if (saveAs)
        throw new NotImplementedException("SaveAs not implemented in WordEditorViewModel");

      bool isDevMode = StartupFlow.IsDeveloperMode;
      var sw = new System.Diagnostics.Stopwatch();
      string title = "WordEditor Save: ";
      if (isDevMode)
        sw.Reset();

      sw.Start();
      var report = docVM.Container.GetReportState(false);
      if (report == null)
        return false;

      var groupAndImage = report.FindImage(lastImageId);
      if (groupAndImage == null)
        return false;
      if (isDevMode)
        sw.Stop();

      Log.Message($"{title}Report, group and image state found in: {sw.ElapsedMilliseconds} ms");

      groupAndImage.ImageState.Full.DiskPath = null;
      // An Updated kind selects the merge handler and, further on, skips storing the thermal
      // changes as XML.
      bool isFileFromMerge = groupAndImage.ImageState.Full.Kind == FileStateKind.Updated;

      if (isDevMode)
      {
        sw.Reset();
        sw.Start();
      }

      try
      {
        // The handler is attached only around the update call and removed in finally. File states
        // created by other operations on the container are therefore left unmarked.
        if(isFileFromMerge)
          report.Container.CreatingFileState += OnSavingFileFromMerge;
        else
          report.Container.CreatingFileState += OnSavingFileFromPackage;
        // Exceptions are logged and Save returns false after a failed update.
        UpdateImageInReport(report, this.lastImageId);
      }
      catch (Exception e)
      {
        Log.Exception(e);
        return false;
      }
      finally
      {
        if (isFileFromMerge)
          report.Container.CreatingFileState -= OnSavingFileFromMerge;
        else
          report.Container.CreatingFileState -= OnSavingFileFromPackage;
      }

      if (isDevMode)
        sw.Stop();

      Log.Message($"{title}Updated image in report state in: {sw.ElapsedMilliseconds} ms");

      // For files not already marked Updated, the thermal edits are stored as XML against the full
      // file state.
      if (!isFileFromMerge)
      {
        var thermalImage = this.EditedImage as ThermalImage;
        if (thermalImage != null)
        {
          if(isDevMode)
          {
            sw.Reset();
            sw.Start();
          }

          var changes = AtlasInternalHelpers.GetImageChanges(thermalImage);
          docVM.Container.StoreXml(groupAndImage.ImageState.Full, changes);

          if(isDevMode)
            sw.Stop();

          Log.Message($"{title}Stored the changes xml in: {sw.ElapsedMilliseconds} ms");
        }
      }
      
      if (isDevMode)
      {
        sw.Reset();
        sw.Start();
      }
      
      // AfterSave receives the saved image's id. It is reached only when the report update did not
      // throw.
      if (AfterSave != null)
        AfterSave(this.lastImageId);
      
      if (isDevMode)
        sw.Stop();

      Log.Message($"{title}AfterSave done in: {sw.ElapsedMilliseconds} ms");

      return true;
    }

    /// <summary>
    /// Both handlers set each file state created during the update to Updated, which matches
    /// ReportFileStateKind.
    /// </summary>
    private void OnSavingFileFromPackage(object sender, FileStateCreatingEventArgs e)
    {
      e.FileState.Kind = FileStateKind.Updated;
    }

    private void OnSavingFileFromMerge(object o, FileStateCreatingEventArgs e)
    {
      e.FileState.Kind = FileStateKind.Updated;
    }

    protected override FileStateKind ReportFileStateKind
    {
      get { return FileStateKind.Updated; }
    }

    protected override StateExtractionParameters GetExtractionParameters(GroupAndImageState groupAndImage = null)
    {
      return docVM.GetExtractionParameters(groupAndImage);
    }

    protected override void AdjustExtractedImageIDs(List<ImageState> images)
    {
      docVM.AdjustExtractedImageIDs(images);
    }

    protected override void ModifyingImage(GroupAndImageState groupAndImage)
    {
      base.ModifyingImage(groupAndImage);

      // When the document supplies a content control to update and the proxy tracks pages, the
      // proxy's page number is taken from the end of the control's range. For example, a control
      // ending on page 3 sets PageNumber to 3.
      ContentControl cc = docVM.GetCCToUpdate();
      if (cc != null)
      {
        if (groupAndImage.ImageState.Proxy.Specific is IWithPageNumber proxy)
        {
          int pageNumber = (int)cc.Range.get_Information(WdInformation.wdActiveEndAdjustedPageNumber);
          proxy.PageNumber = pageNumber;
        }
      }
    }

    #endregion
  }
}
