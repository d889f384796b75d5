/*
 * Base view model for image editor dialogs. It loads an image from a file or stream into
 * EditedImage, applying optional unit overrides to thermal images, and saves it back out through
 * CommonSave. It also adds, replaces, refreshes and removes images inside a report's package
 * container, merging the extra image states that extraction yields into the image's group.
 * Subclasses supply navigation, saving and several hooks. EditedImage and lastImageFilePath are
 * managed together so that replacing the image disposes the old one and reports its file as
 * released. The constructor subscribes to file change messages, and Cleanup, which Ok and Cancel
 * call, unsubscribes and disposes the image.
 */
namespace Valvobex.Reporting.Common.ViewModels.Editing
{
	#region Using Directives

	using Valvobex.Atlas.DocXEngine.Containers;
	using Valvobex.Atlas.DocXEngine.Extraction;
	using Valvobex.Atlas.DocXEngine.Helpers;
	using Valvobex.Atlas.DocXEngine.Io;
	using Valvobex.Atlas.DocXEngine.Maintenance;
	using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
	using Valvobex.Atlas.DocXEngine.ReportStates;
	using Valvobex.Atlas.Image;
	using Valvobex.Atlas.Wpf;
	using Valvobex.Atlas.Wpf.Common.Commands;
	using Valvobex.Atlas.Wpf.Common.Extensions;
	using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
	using Valvobex.Atlas.Wpf.Common.Messaging;
	using Valvobex.Atlas.Wpf.Controls;
	using Valvobex.Atlas.Wpf.Themes;
	using Valvobex.Atlas.Wpf.UI;
	using Valvobex.Atlas.Wpf.UI.Helpers;
	using Valvobex.Atlas.Wpf.UI.Interfaces;
	using Valvobex.Atlas.Wpf.UI.ViewModels;
	using Valvobex.Reporting.Common.Extensions;
	using Valvobex.Reporting.Common.Helpers;
	using Valvobex.Reporting.Common.Interfaces;
	using Valvobex.Reporting.Common.Models;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Timers;
	using System.Windows;
	using System.Windows.Input;

	#endregion

	public abstract class ClientEditorViewModel : BaseDialogViewModel, IOverlayRequester
	{
		#region Properties

		public ClientEditorViewModel()
		{
			// The token is kept so Cleanup can unsubscribe this instance; without that the
			// messenger keeps delivering to a closed editor.
			fileChangeToken = Messenger.Instance.Subscribe<FileChangeRequestedMessage>(FileChangeRequested);
		}

		private TinyMessenger.AtlasMessageSubscriptionToken fileChangeToken;
		void FileChangeRequested(FileChangeRequestedMessage m)
		{
			var sender = m.Sender;
			var comp = EditedImage;
		}

		/// <summary>
		/// Owned by this view model: the setter disposes whatever image it replaces, so callers
		/// must not keep using an image after assigning a new one.
		/// </summary>
		private IDisposable editedImage;
		public IDisposable EditedImage
		{
			get
			{
				return editedImage;
			}
			set
			{
				if (editedImage == value)
				{
					return;
				}

				if (editedImage != null)
				{
					editedImage.Dispose();
					editedImage = null;

					// lastImageFilePath is only non-null when the image came from
					// LoadImageFromFile, so stream-loaded images never trigger
					// OnImageFileReleased.
					if (!string.IsNullOrWhiteSpace(lastImageFilePath))
					{
						OnImageFileReleased(lastImageFilePath);
						lastImageFilePath = null;
					}
				}

				editedImage = value;
				OnPropertyChanged(() => EditedImage);
			}
		}

		/// <summary>
		/// Set by both loaders from their useVisual argument before EditedImage is assigned.
		/// </summary>
		private bool showVisualComponent = false;
		public bool ShowVisualComponent
		{
			get
			{
				return showVisualComponent;
			}
			set
			{
				if (showVisualComponent == value)
				{
					return;
				}
				showVisualComponent = value;

				OnPropertyChanged(() => ShowVisualComponent);
			}
		}

		private string displayFileName = null;
		public string DisplayFileName
		{
			get
			{
				return displayFileName;
			}
			set
			{
				// Case-insensitive, so changing only the letter case of the name keeps the old
				// value and raises no notification.
				if (string.Equals(displayFileName, value, StringComparison.InvariantCultureIgnoreCase))
				{
					return;
				}

				displayFileName = value;
				OnPropertyChanged(() => DisplayFileName);
			}
		}

		public bool UseExternalExtracting { get; set; }

		/// <summary>
		/// Both unit hooks return null here, meaning the loaded thermal image keeps its own units;
		/// a subclass returns a value to force one.
		/// </summary>
		public virtual TemperatureUnit? OverrideTemperatureUnit()
		{
			return null;
		}

		public virtual DistanceUnit? OverrideDistanceUnit()
		{
			return null;
		}

		protected virtual void ApplyToImage(IPackageContainer container, FileState fileState, ImageBase imageBase)
		{
		}

		/// <summary>
		/// Loads without touching view model state: the callback runs first, then unit overrides
		/// are applied to thermal images only. Any exception is logged and turned into a null
		/// result.
		/// </summary>
		private ImageBase LoadImageFromStreamPriv(Stream stream, FileMetaData fileMetaData = null, Action<ImageBase> onImageLoaded = null)
		{
			try
			{
				var image = stream.LoadFromStream(fileMetaData);
				if (image == null)
				{
					return null;
				}

				// notify caller, for example caller could modify overlay
				if (onImageLoaded != null)
				{
					onImageLoaded(image);
				}

				var ib = image as ThermalImage;
				if (ib != null)
				{
					var ov = OverrideTemperatureUnit();
					if (ov != null)
					{
						ib.TemperatureUnit = ov.Value;
					}

					var dv = OverrideDistanceUnit();
					if (dv != null)
					{
						ib.DistanceUnit = dv.Value;
					}
				}

				return image;
			}
			catch (Exception x)
			{
				Log.Exception(x);
			}

			return null;
		}

		/// <summary>
		/// On success it switches EditedImage to the new image, which disposes and releases the
		/// previous one. DisplayFileName changes only when metadata is given, otherwise the old
		/// name stays. Failures return null and leave the current image untouched.
		/// </summary>
		public ImageBase LoadImageFromStream(Stream stream, bool useVisual = false, FileMetaData fileMetaData = null, Action<ImageBase> onImageLoaded = null)
		{
			try
			{
				var image = LoadImageFromStreamPriv(stream, fileMetaData, onImageLoaded);
				if (image == null)
				{
					return null;
				}

				ShowVisualComponent = useVisual;
				EditedImage = image;
				if (fileMetaData != null)
				{
					DisplayFileName = ProvideDisplayFileName(fileMetaData.FileName);
				}

				// No file backs a stream-loaded image, so there is nothing to report as released
				// when it is later replaced.
				lastImageFilePath = null;
				return image;
			}
			catch (Exception x)
			{
				Log.Exception(x);
			}

			return null;
		}

		/// <summary>
		/// Mirrors LoadImageFromStreamPriv, with the callback before the unit overrides, but also
		/// records the file path. Errors are logged and leave the current image in place.
		/// </summary>
		public void LoadImageFromFile(string filePath, bool useVisual = false, Action<ImageBase> onImageLoaded = null)
		{
			try
			{
				var image = filePath.LoadFromFile();
				if (image == null)
				{
					return;
				}

				// notify caller, for example caller could modify overlay
				if (onImageLoaded != null)
				{
					onImageLoaded(image);
				}

				var ib = image as ThermalImage;
				if (ib != null)
				{
					var ov = OverrideTemperatureUnit();
					if (ov != null)
					{
						ib.TemperatureUnit = ov.Value;
					}
					var dv = OverrideDistanceUnit();
					if (dv != null)
					{
						ib.DistanceUnit = dv.Value;
					}
				}

				ShowVisualComponent = useVisual;
				EditedImage = image;
				DisplayFileName = ProvideDisplayFileName(filePath);
				// Must come after the EditedImage assignment: the setter releases the previous
				// path first, and setting it earlier would report the new file as released.
				lastImageFilePath = filePath;
			}
			catch (Exception x)
			{
				Log.Exception(x);
			}
		}

		/// <summary>
		/// Default display name is the file name part, e.g. C:\img\a.jpg gives a.jpg.
		/// </summary>
		protected virtual string ProvideDisplayFileName(string loadedImageFullPath)
		{
			return Path.GetFileName(loadedImageFullPath);
		}

		protected virtual void OnImageFileReleased(string imageFilePath)
		{
		}

		protected abstract void UpdateItemIndex();

		protected abstract void UpdateItemCount();

		protected abstract void Next();

		protected abstract void Previous();

		protected abstract bool Save(string filePath = null, bool saveAs = false);

		private int itemIndex;
		public int ItemIndex
		{
			get
			{
				return itemIndex;
			}
			set
			{
				if (itemIndex == value)
				{
					return;
				}

				itemIndex = value;
				OnPropertyChanged(() => ItemIndex);
			}
		}

		/// <summary>
		/// -1 means not yet computed; the first read calls UpdateItemCount, which is expected to
		/// assign ItemCount.
		/// </summary>
		private int itemCount = -1;
		public int ItemCount
		{
			get
			{
				// if not initialized, do it now...
				if (itemCount == -1)
				{
					// main initializer... 
					UpdateItemCount();
				}

				return itemCount;
			}
			set
			{
				if (itemCount == value)
				{
					return;
				}

				itemCount = value;
				OnPropertyChanged(() => ItemCount);
			}
		}

		private ICommand nextCommand;
		/// <summary>
		/// Created once and cached. It is enabled while ItemIndex is below ItemCount, e.g. with 5
		/// items at index 1 through 4, and the ListenOn calls tie it to both properties.
		/// </summary>
		public ICommand NextCommand
		{
			get
			{
				return nextCommand
					   ?? (nextCommand = new DelegateCommand(Next, () =>
											{
												return ItemIndex < ItemCount;
											}
					).ListenOn(this, x => x.ItemCount)
						.ListenOn(this, x => x.ItemIndex));
			}
		}

		private ICommand previousCommand;
		/// <summary>
		/// Enabled only above index 1, so indexes here are treated as starting at 1.
		/// </summary>
		public ICommand PreviousCommand
		{
			get
			{
				return previousCommand
					   ?? (previousCommand = new DelegateCommand(Previous, () =>
										{
											return ItemIndex > 1;
										}
					).ListenOn(this, x => x.ItemCount)
					.ListenOn(this, x => x.ItemIndex));
			}
		}

		/// <summary>
		/// Chooses the sequence or the single image filter by asking whether EditedImage is a
		/// sequence.
		/// </summary>
		protected virtual string ProvideSaveAsPath()
		{
			var isSequence = false;
			if (EditedImage.IsSequence())
			{
				isSequence = true;
			}

			return BrowseHelpers.SaveDialog(isSequence ? LT.T("BrowseDialogs_Sequence") : LT.T("BrowseDialogs_Image"), isSequence ? ExtensionHelpers.SequenceExtensions : ExtensionHelpers.ImageExtensions);
		}

		/// <summary>
		/// A blank path from the dialog counts as cancelled and returns false without calling Save.
		/// </summary>
		protected virtual bool SaveAs()
		{
			var file = ProvideSaveAsPath();
			if (string.IsNullOrWhiteSpace(file))
			{
				return false;
			}

			return Save(file, true);
		}

		private Func<bool> saveAction;
		private bool PrivSave()
		{
			return Save(null, false);
		}

		/// <summary>
		/// Cached so the same delegate instance is handed out on every read; it calls Save with no
		/// path and saveAs false.
		/// </summary>
		public Func<bool> SaveAction
		{
			get
			{
				return saveAction ?? (saveAction = PrivSave);
			}
		}

		/// <summary>
		/// Cached like SaveAction; it runs this class's Cancel, including the pending changes
		/// prompt.
		/// </summary>
		public Action CancelAction
		{
			get
			{
				return cancelAction ?? (cancelAction = Cancel);
			}
		}

		private Action cancelAction;
		/// <summary>
		/// Returns false only when the user picks Cancel. Save runs the save and continues whatever
		/// the save returns. Any other button, such as Don't save, continues without saving.
		/// </summary>
		protected bool CheckPendingChanges()
		{
			if (HasPendingChanges)
			{
				var result = PromptShouldSaveChanges();
				// Cancel
				if (result == AtlasDialog.DialogButton.Cancel)
				{
					return false;
				}
				// Save
				if (result == AtlasDialog.DialogButton.Ok)
				{
					PrivSave();
				}
			}
			return true;
		}

		/// <summary>
		/// Undoes the constructor's subscription and disposes the edited image. Ok and Cancel both
		/// call it after the base handling.
		/// </summary>
		public virtual void Cleanup()
		{
			Messenger.Instance.Unsubscribe<FileChangeRequestedMessage>(fileChangeToken);
			fileChangeToken.Dispose();
			if (EditedImage != null)
			{
				EditedImage.Dispose();
				EditedImage = null;
			}
		}

		/// <summary>
		/// If the pending changes prompt is cancelled, it returns before base.Cancel, so the dialog
		/// stays open and nothing is cleaned up.
		/// </summary>
		protected override void Cancel()
		{
			if (!CheckPendingChanges())
			{
				return;
			}

			base.Cancel();
			Cleanup();
		}

		/// <summary>
		/// Ok runs no pending changes check; it closes and cleans up directly.
		/// </summary>
		protected override void Ok()
		{
			base.Ok();
			Cleanup();
		}

		/// <summary>
		/// Path of the file behind EditedImage, set only by LoadImageFromFile and cleared once
		/// reported as released.
		/// </summary>
		private string lastImageFilePath;

		public IOverlayProvider OverlayProvider
		{
			get;
			set;
		}

		private bool hasPendingChanges;
		public bool HasPendingChanges
		{
			get { return hasPendingChanges; }
			set
			{
				if (hasPendingChanges == value)
					return;
				hasPendingChanges = value;
				OnPropertyChanged(() => HasPendingChanges);
			}
		}

		/// <summary>
		/// Each path a successful CommonSave wrote, created on first access. Duplicates are skipped
		/// by List.Contains, which compares with case.
		/// </summary>
		private List<string> savedFilePaths;
		public List<string> SavedFilePaths
		{
			get { return savedFilePaths ?? (savedFilePaths = new List<string>()); }
		}

		/// <summary>
		/// The read-only and locked checks apply only to existing files; each shows a warning and
		/// returns false. Exceptions, including a null OverlayProvider for thermal images, are
		/// logged and give false.
		/// </summary>
		protected bool CommonSave(string filePath, bool saveAs = false)
		{
			try
			{
				var fileInfo = new FileInfo(filePath);
				if (fileInfo.Exists)
				{
					if (fileInfo.IsReadOnly)
					{
						NotificationsViewModel.Add(LT.T("Common_Save_FileReadonlyCancelled"), NotificationType.Warning);
						return false;
					}

					if (IOHelpers.IsFileLocked(filePath))
					{
						NotificationsViewModel.Add(LT.T("Common_Save_FileIsLockedCancelled"), NotificationType.Warning);
						return false;
					}
				}

				// Only thermal images get an overlay, taken from OverlayProvider, which must be
				// set. The bitmap is disposed once it has been passed to SaveToFile.
				Bitmap overlay = null;
				if (EditedImage is ThermalImage)
				{
					overlay = OverlayProvider.GetOverlay();
				}

				AtlasInternalHelpers.SaveToFile(EditedImage, filePath, overlay);
				if (overlay != null)
				{
					overlay.Dispose();
				}

				if (!SavedFilePaths.Contains(filePath))
				{
					SavedFilePaths.Add(filePath);
				}

				return true;

			}
			catch( Exception x )
			{
			  Log.Exception(x);
			}

			return false;
		}

		/// <summary>
		/// Runs only when extraction yields more than one state and the first is "IR"; the
		/// remaining states are matched to the group's images of the same type by position within
		/// that type. With no list from the caller, the files it collects are removed from the
		/// container here; a caller that passes a list removes them itself.
		/// </summary>
		private static void UpdateOrAddOtherImages(List<ImageState> extracted, GroupAndImageState groupAndImage, List<FileState> filesToRemove = null)
		{
			bool freeFilesToRemove = false;
			if (extracted.Count > 1 && extracted.First().ImageType == "IR")
			{
				if (filesToRemove == null)
				{
					filesToRemove = new List<FileState>();
					freeFilesToRemove = true;
				}

				// see if we already have other image type...
				List<ImageState> imagesToAdd = new List<ImageState>();
				foreach (var otherImgState in extracted.Skip(1))
				{
					// Position among same-type states, e.g. extracted [IR, PHOTO, PHOTO]: the
					// second PHOTO has index 1 and pairs with the group's second PHOTO image, if
					// any.
					var imagesOfSameType = extracted.Where(x => x.ImageType == otherImgState.ImageType).ToList();
					var currentImagesOfType = groupAndImage.GroupState.Images.Where(x => x.ImageType == otherImgState.ImageType).ToList();
					var indexWithOfSameType = imagesOfSameType.IndexOf(otherImgState);
					var foundExistingOfSameType = currentImagesOfType.ElementAtOrDefault(indexWithOfSameType);
					if (foundExistingOfSameType != null)
					{
						// A positional match is refreshed only when both full files share an
						// OriginalPath, ignoring case. A match with a different path is neither
						// updated nor added.
						if (foundExistingOfSameType.Full != null
							&& otherImgState.Full != null
							&& string.Equals(foundExistingOfSameType.Full.OriginalPath, otherImgState.Full.OriginalPath, StringComparison.InvariantCultureIgnoreCase))
						{
							// found same, cleanup its file and update it
							filesToRemove.AddRange(foundExistingOfSameType.GetFiles());

							// The old proxy is taken before UpdateFrom and copied onto the updated
							// one, so its settings carry over.
							var oldProxy = foundExistingOfSameType.Proxy.Specific;

							foundExistingOfSameType.UpdateFrom(otherImgState);

							oldProxy.CopyTo(foundExistingOfSameType.Proxy.Specific);
						}
					}
					else
					{
						imagesToAdd.Add(otherImgState);
					}
				}

				// add new ones
				foreach (var img in imagesToAdd)
				{
					groupAndImage.GroupState.Images.Add(img);
				}
			}

			// The container comes from the first queued file, so all queued files are assumed to
			// belong to it.
			if (freeFilesToRemove)
			{
				if (filesToRemove.Count > 0)
				{
					var container = filesToRemove.First().ParentContainer;
					foreach (var file in filesToRemove)
					{
						container.Remove(file);
					}
				}
			}
		}

		/// <summary>
		/// Starts from StateExtractionParameters.Default through CloneTyped and swaps in field
		/// wrappers for the given image when one is passed.
		/// </summary>
		protected virtual StateExtractionParameters GetExtractionParameters(GroupAndImageState groupAndImage = null)
		{
			var p = StateExtractionParameters.Default.CloneTyped();

			if (groupAndImage != null)
			{
				p.ReplaceImageFieldWrappers(groupAndImage);
			}

			return p;
		}

		protected virtual void AdjustExtractedImageIDs(List<ImageState> images)
		{
		}

		/// <summary>
		/// Returns null if there is no group, the browse is cancelled, or the file fails to load.
		/// Otherwise it stores the file in the container, extracts its states, adds the image to
		/// the group and merges extra states. Then the report is stamped with the UTC time and
		/// saved.
		/// </summary>
		public virtual ImageState AddImageToReport(ReportState report, GroupState group = null, string filePath = null)
		{
			var container = report.Container;
			if (group == null)
			{
				return null;
			}

			if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
			{
				filePath = BrowseHelpers.BrowseForImage();
				if (filePath == null)
				{
					return null;
				}
			}

			List<ImageState> extracted = null;

			GroupAndImageState groupAndImage = null;
			var fileInfo = new FileInfo(filePath);
			var id = IdHelpers.GenerateNewGuid();
			// The whole file is read before loading, as the verbatim copy for non-thermal images.
			var originalImageBytes = File.ReadAllBytes(filePath);

			bool isIr = ThermalImageFile.IsThermalImage(filePath);
			using (var image = AtlasInternalHelpers.LoadFromFile(filePath))
			{
				if (image == null)
				{
					return null;
				}

				FileState fileState = null;
				using (var ms = new MemoryStream())
				{
					// Non-thermal files are stored byte for byte, while thermal ones are re-saved
					// from the loaded image.
					if (!isIr)
					{
						ms.Write(originalImageBytes, 0, originalImageBytes.Length);
					}
					else
					{
						AtlasInternalHelpers.Save(image, ms);
					}

					ms.Seek(0, SeekOrigin.Begin);

					// The new GUID serves as both the container file id and the ImageState Id.
					fileState = container.Add(fileInfo, ms, newFileId: id);
				}

				container.EnsureOnDisk(fileState);

				var imageState = new ImageState
				{
					Id = id,
					ImageType = isIr ? "IR" : "PHOTO",
				};

				groupAndImage = new GroupAndImageState
				{
					ImageState = imageState,
					GroupState = group,
				};

				groupAndImage.ImageState.Full = fileState;

				var prms = GetExtractionParameters(groupAndImage);

				extracted = StateExtractor.Extract(image, groupAndImage.ImageState, prms);

				// group was checked at the start, so without a group nothing is added to the
				// container.
				group.Images.Add(imageState);
			}

			AdjustExtractedImageIDs(extracted);

			// The group holds the new image by now, so extra states are matched against the group
			// including it.
			UpdateOrAddOtherImages(extracted, groupAndImage);

			ModifyingImage(groupAndImage);

			report.LastChangeUtc = DateTime.UtcNow;
			report.Save(ReportFileStateKind);

			return groupAndImage.ImageState;
		}

		protected virtual FileStateKind ReportFileStateKind
		{
			get
			{
				return FileStateKind.Default;
			}
		}

		protected virtual void ModifyingImage(GroupAndImageState groupAndImage)
		{
		}

		/// <summary>
		/// Returns false if the image is not found, no usable file is chosen, the extension is not
		/// an image extension, the kind differs from the existing image, or loading fails. The new
		/// file keeps the old image Id.
		/// </summary>
		public virtual bool ReplaceImageInReport(ReportState report, string imageId, string filePath = null)
		{
			var container = report.Container;
			var groupAndImage = report.FindImage(imageId);
			if (groupAndImage == null)
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
			{
				filePath = BrowseHelpers.BrowseForImage();
				if (filePath == null)
				{
					return false;
				}
			}

			if (!ExtensionHelpers.ImageExtensions.Contains(Path.GetExtension(filePath).ToLowerInvariant()))
			{
				NotificationsViewModel.Add(LocText.GetString("Common_InvalidImageType"), NotificationType.Warning);
				return false;
			}

			// The check goes by the values, not the names: the existing image's type being "PHOTO"
			// must equal the new file not being thermal, so photos replace photos and thermal
			// images replace thermal ones.
			var existingIsthermalImage = groupAndImage.ImageState.ImageType == "PHOTO";
			var loadedIsIrImage = !ThermalImageFile.IsThermalImage(filePath);

			if (existingIsthermalImage != loadedIsIrImage)
			{
				NotificationsViewModel.Add(LocText.GetString("Common_InvalidImageType"), NotificationType.Warning);
				return false;
			}

			// True when another image in the group points at the same Full file; GetFiles then
			// receives false instead of true.
			var needToMerge = groupAndImage.GroupState.Images.Where(x => x.Full == groupAndImage.ImageState.Full).Count() > 1;

			var proxy = groupAndImage.ImageState.Proxy.Specific;

			List<ImageState> extracted = null;

			var fileInfo = new FileInfo(filePath);
			var guid = IdHelpers.GenerateNewGuid();

			byte[] orignalImageBytes = null;
			// Bytes are read only for non-thermal files and copied verbatim; thermal files are
			// re-saved from the loaded image instead.
			if (loadedIsIrImage)
			{
				orignalImageBytes = File.ReadAllBytes(filePath);
			}

			using (var image = AtlasInternalHelpers.LoadFromFile(filePath))
			{
				if (image == null)
				{
					return false;
				}

				// The old files leave the container before the new file is added under the same
				// Id.
				var filesToRemove = groupAndImage.ImageState.GetFiles(!needToMerge).ToList();
				foreach (var f in filesToRemove)
				{
					container.Remove(f);
				}

				FileState fileState = null;
				using (var ms = new MemoryStream())
				{
					if (orignalImageBytes != null)
					{
						ms.Write(orignalImageBytes, 0, orignalImageBytes.Length);
					}
					else
					{
						AtlasInternalHelpers.Save(image, ms);
					}

					ms.Seek(0, SeekOrigin.Begin);

					fileState = container.Add(fileInfo, ms, newFileId: groupAndImage.ImageState.Id);
				}

				container.EnsureOnDisk(fileState);

				groupAndImage.ImageState.Full = fileState;

				var prms = GetExtractionParameters(groupAndImage);

				extracted = StateExtractor.Extract(image, groupAndImage.ImageState, prms);
			}

			AdjustExtractedImageIDs(extracted);

			UpdateOrAddOtherImages(extracted, groupAndImage);

			// The proxy captured before the swap is copied onto the new state's proxy, keeping the
			// previous settings.
			proxy.CopyTo(groupAndImage.ImageState.Proxy.Specific);

			ModifyingImage(groupAndImage);

			report.LastChangeUtc = DateTime.UtcNow;
			report.Save(ReportFileStateKind);
			return true;
		}

		/// <summary>
		/// Re-extracts states from the in-editor EditedImage rather than from a file, then replaces
		/// the image's old files and can rewrite its Full file from EditedImage.
		/// </summary>
		protected virtual void UpdateImageInReport(ReportState report, string imageId, bool writeImageBytes = false)
		{
			var container = report.Container;
			var groupAndImage = report.FindImage(imageId);
			if (groupAndImage == null)
			{
				return;
			}

			var files = groupAndImage.ImageState.GetFiles().ToList();
			var specificProxy = groupAndImage.ImageState.Proxy.Specific;

			var prms = GetExtractionParameters(groupAndImage);

			var extracted = StateExtractor.Extract(EditedImage as ImageBase, groupAndImage.ImageState, prms);

			AdjustExtractedImageIDs(extracted);

			// The old file list is passed in, so files of matched extra images are appended to it
			// and removed in the loop below, not inside the helper.
			UpdateOrAddOtherImages(extracted, groupAndImage, files);

			specificProxy.CopyTo(groupAndImage.ImageState.Proxy.Specific);
			ModifyingImage(groupAndImage);

			foreach (var f in files)
			{
				container.Remove(f);
			}

			// When EditedImage is not an ImageBase, nothing is saved into the stream and it is
			// written empty.
			if (writeImageBytes)
			{
				using (var ms = new MemoryStream())
				{
					var imageBase = EditedImage as ImageBase;
					if (imageBase != null)
					{
						AtlasInternalHelpers.Save(imageBase, ms);
					}

					ms.Seek(0, SeekOrigin.Begin);
					container.Write(groupAndImage.ImageState.Full, ms);
				}
			}

			report.LastChangeUtc = DateTime.UtcNow;
			report.Save(ReportFileStateKind);
		}

		/// <summary>
		/// A null report or unknown id returns quietly. Files are gathered first, then the state
		/// leaves the report, then the files leave the container.
		/// </summary>
		public virtual void RemoveImage(ReportState report, string imageId)
		{
			if (report == null)
			{
				return;
			}

			var container = report.Container;
			var groupAndImage = report.FindImage(imageId);
			if (groupAndImage == null)
			{
				return;
			}

			// Same sharing test as ReplaceImageInReport: more than one group image pointing at
			// this Full file sets the GetFiles flag to false.
			var isFullFileShared = groupAndImage.GroupState.Images.Where(x => x.Full == groupAndImage.ImageState.Full).Count() > 1;

			var files = groupAndImage.ImageState.GetFiles(!isFullFileShared).ToList();
			report.RemoveImage(groupAndImage.ImageState);
			foreach (var f in files)
			{
				container.Remove(f);
			}

			report.LastChangeUtc = DateTime.UtcNow;
			report.Save(ReportFileStateKind);
		}

		/// <summary>
		/// Ok is labelled Save, Third is labelled Don't save, and Cancel cancels. The message
		/// includes DisplayFileName, and the method returns whichever button was selected.
		/// </summary>
		private AtlasDialog.DialogButton PromptShouldSaveChanges()
		{

			var dlg = new AtlasDialog(Application.Current.MainWindow)
			{
				IsOkVisible = true,
				IsCancelVisible = true,
				IsThirdVisible = true,
				OkText = LocText.GetString("Common_Save"),
				ThirdText = LocText.GetString("Common_DontSave"),
				CancelText = LocText.GetString("Common_Cancel"),
				Title = LocText.GetString("Common_UnsavedChanges_Header")
			};

			var dfile = DisplayFileName;

			var dialogMessage = new AtlasDialogMessage
			{
				IconTemplate = dlg.FindResource("WarningIconTemplate") as System.Windows.Controls.ControlTemplate,
				ProblemText = string.Format(LocText.GetString("Common_UnsavedChanges_Message"), dfile),
				IconForegroundBrush = ((ThemeBase)ThemeManager.CurrentTheme).IconBrush,
				IconBackgroundBrush = ((ThemeBase)ThemeManager.CurrentTheme).ApplicationBackgroundBrush
			};

			dlg.DialogContent = dialogMessage;
			dlg.ShowDialogAlt(true);
			return dlg.SelectedButton;
		}

		/// <summary>
		/// Fits an editor window to the owner: wide owners keep a 16:10 shape limited by height,
		/// others a 0.62 height to width shape limited by width.
		/// </summary>
		public static System.Windows.Size GetPreferedEditorWindowSize(double ownerWindowWidth, double ownerWindowHeight, double horizontalPadding, double verticalPadding)
		{
			var ownerWindowRatio = ownerWindowWidth / ownerWindowHeight;

			double neww = 0;
			double newh = 0;

			// E.g. 1920x1080 with vertical padding 100: ratio 1.78 >= 1.6, so the height is 980
			// and the width 1568. For 1280x1024 with horizontal padding 100: the width is 1180 and
			// the height 731.6. A zero owner height makes the ratio infinite, which takes this
			// branch.
			if (ownerWindowRatio >= 16.0 / 10)
			{
				newh = ownerWindowHeight - verticalPadding;

				neww = 16.0 / 10 * newh;
			}
			else
			{
				neww = ownerWindowWidth - horizontalPadding;
				newh = 0.62 * neww;
			}

			// The 320 by 200 minimums are applied separately, so clamping one side can break the
			// aspect ratio.
			if (neww < 320)
			{
				neww = 320;
			}
			if (newh < 200)
			{
				newh = 200;
			}

			return new System.Windows.Size(neww, newh);
		}

		private bool isCropEnabled = true;
		public bool IsCropEnabled
		{
			get
			{
				return isCropEnabled;
			}
			set
			{
				if (isCropEnabled == value)
				{
					return;
				}

				isCropEnabled = value;
				OnPropertyChanged(() => IsCropEnabled);
			}
		}

		private bool isPreviewSwitchingEnabled = true;
		public bool IsPreviewsSwitchingEnabled
		{
			get
			{
				return isPreviewSwitchingEnabled;
			}
			set
			{
				if (isPreviewSwitchingEnabled == value)
				{
					return;
				}

				isPreviewSwitchingEnabled = value;
				OnPropertyChanged(() => IsPreviewsSwitchingEnabled);
			}
		}

		private EditorDisplayMode displayMode;
		public EditorDisplayMode DisplayMode
		{
			get
			{
				return displayMode;
			}
			set
			{
				if (displayMode == value)
				{
					return;
				}

				displayMode = value;
				OnPropertyChanged(() => DisplayMode);
			}
		}

		private ProfileChartSettings chartSettings = null;
		public ProfileChartSettings ProfileChartSettings
		{
			get
			{
				return chartSettings;
			}
			set
			{
				if( chartSettings == value )
				{
					return;
				}

				chartSettings = value;
				OnPropertyChanged(() => ProfileChartSettings);
			}
		}
		#endregion
	}
}
