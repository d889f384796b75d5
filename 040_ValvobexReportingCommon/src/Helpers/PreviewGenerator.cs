/*
 * Scans the configured templates folder for .dotx files and builds, for each one, an XPS export
 * plus one PNG image per page, keeping the paths, categories, preview page number, document ID and
 * content hash in the stored template settings. Update lets one caller at a time in the process
 * through, using a static flag checked under a lock. UpdatePriv then holds a named mutex while it
 * walks the templates, reuses previews whose files still exist and whose content hash still
 * matches, and rebuilds the rest through GeneratePreview. GeneratePreview opens the document,
 * reads its variables, releases it, converts it to XPS with Spire.Doc and renders the bitmaps on a
 * background STA thread. TemplateHelpers makes sure default templates exist by writing a
 * TemplatePath registry value and unpacking bundled templates from a resource package, and it can
 * pack chosen .dotx files into such a package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.IO;
using System.IO.Packaging;

using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.Targets.DocX;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Reporting.Common.Interfaces;
using Valvobex.Reporting.Common.Models;
using Microsoft.Win32;
using Spire.Doc;
using FileFormat = Spire.Doc.FileFormat;

namespace Valvobex.Reporting.Common.Helpers
{
	internal class SpirePreviewGenerator : ITemplatePreviewGenerator
	{
		/// <summary>
		/// Null until the first read of IsAvailable.
		/// </summary>
		private bool? isAvailable;
		/// <summary>
		/// Static, so it is shared by every instance and blocks concurrent Update calls anywhere in
		/// the process; it is read and written only while locker is held.
		/// </summary>
		private static bool isUpdating;
		private static readonly object locker = new object();

		public bool? IsAvailable
		{
			get
			{
				// Only this getter assigns the field, so after the first read it always returns
				// true.
				if (!isAvailable.HasValue)
				{
					isAvailable = true;
				}
				return isAvailable.Value;
			}
		}

		/// <summary>
		/// Returns null for a missing file. LastPreviewTime starts at MinValue, so it is earlier
		/// than any write time. DocumentHash starts as a new GUID, and GeneratePreview overwrites
		/// it with the computed file hash.
		/// </summary>
		private static DocumentPreviewModel Create(string filePath)
		{
			var fileInfo = new FileInfo(filePath);
			if (!fileInfo.Exists)
			{
				return null;
			}

			var templateLastWriteTime = fileInfo.LastWriteTimeUtc;

			var isDotX = filePath.EndsWith(".dotx", StringComparison.InvariantCultureIgnoreCase);

			var preview = new DocumentPreviewModel
			{
				PreviewId = IdHelpers.GenerateNewGuid(),
				DocumentPath = filePath,
				IsTemplate = isDotX,
				LastDocumentTime = templateLastWriteTime,
				LastPreviewTime = DateTime.MinValue,
				DocumentHash = IdHelpers.GenerateNewGuid(),
			};
			return preview;
		}

		/// <summary>
		/// Each pass takes the lock and claims isUpdating if it is free, then breaks out. Otherwise
		/// it sleeps 100 ms before the finally releases the lock and the next pass begins.
		/// </summary>
		public bool Update()
		{
			while (true)
			{
				var lockFree = false;
				try
				{
					// Monitor.Enter sets lockFree to true only when the lock is actually acquired,
					// so the finally exits only a lock this thread holds.
					Monitor.Enter(locker, ref lockFree);
					if (!isUpdating)
					{
						isUpdating = true;
						break;
					}

					Thread.Sleep(100);
				}
				finally
				{
					if (lockFree)
						Monitor.Exit(locker);
				}
			}

			bool ret;
			try
			{
				ret = UpdatePriv();
			}
			finally
			{
				// The flag is cleared in a finally, so an exception from UpdatePriv does not leave
				// later callers spinning forever.
				var cleanupFree = false;
				try
				{
					Monitor.Enter(locker, ref cleanupFree);
					isUpdating = false;
				}
				finally
				{
					if (cleanupFree)
						Monitor.Exit(locker);
				}
			}

			return ret;
		}

		/// <summary>
		/// onOneReady is called for each preview that is still current or was just rebuilt; Update
		/// passes no callback.
		/// </summary>
		private bool UpdatePriv
			(Action<DocumentPreviewModel> onOneReady = null)
		{
			// UsE mUtEx
			using (var interProcessMutexLock = new InterProcessMutexLock("VALVOBEX_TemplatePreviewMutex"))
			{
				// Every preview is read from and added to these settings, which are written back
				// once at the end.
				var settings = TemplateSettings.GetCurrent();

				var templateFolder = settings.TemplatesPath;
				if (!Directory.Exists(templateFolder))
				{
					Log.Message("The templates directory does not exist! (Path: " + templateFolder + ")");
					// Returns before the settings are stored, so nothing from this run is saved.
					return false;
				}

				// Find all templates in the templates folder.
				var templateFilePaths = Directory.EnumerateFiles(settings.TemplatesPath, "*.dotx")
												   .ToList();

				Log.Message("Template preview generation started, checking " + templateFilePaths.Count + " templates.");

				// Loop templates and preview those that need it (i.e. templates created/modified since 
				// last time the preview was generated).
				foreach (var filePath in templateFilePaths)
				{
					var fileInfo = new FileInfo(filePath);
					if (!fileInfo.Exists)
						continue;
					// Names starting with "~$" are Office owner files that sit beside open
					// documents; they are not templates.
					if (fileInfo.Name.StartsWith("~$"))
						continue;

					// See if we already have a preview instance of this template.
					var preview = settings.TemplatePreviews.Where(x => x.DocumentPath == filePath).FirstOrDefault();
					if (preview == null)
					{
						preview = Create(filePath);
						settings.TemplatePreviews.Add(preview);
					}

					// A preview is reused only if the XPS file and every page image still exist.
					// If the template was written after LastPreviewTime and is not locked, its
					// hash is compared. An equal hash moves LastPreviewTime to now, so later runs
					// skip hashing. A locked file is treated as current. Example: previewed at
					// 10:00, re-saved unchanged at 10:05, so the hash matches and only the time is
					// updated.
					if (preview.IsPreviewGenerated)
					{
						if (preview.PagePaths.All(x => File.Exists(x.Path)) && File.Exists(preview.XpsPath))
						{
							var previewIsUpToDate = true;
							if (preview.LastPreviewTime < fileInfo.LastWriteTimeUtc && !Valvobex.Atlas.DocXEngine.Io.IOHelpers.IsFileLocked(preview.DocumentPath))
							{
								var hash = Valvobex.Atlas.DocXEngine.Io.IOHelpers.CalculateHash(preview.DocumentPath);
								if (!string.Equals(hash, preview.DocumentHash))
								{
									previewIsUpToDate = false;
								}
								else
								{
									preview.LastPreviewTime = DateTime.UtcNow;
								}
							}

							if (previewIsUpToDate)
							{
								onOneReady?.Invoke(preview);
								continue;
							}
						}
					}

					// Template file has been modified, generate a new preview.
					var success = GeneratePreview(preview);
					if (!success)
					{
						PrvLog("Failed to generate preview for: " + filePath);
						PrvLog("");
					}
					else
					{
						onOneReady?.Invoke(preview);
					}
				}

				// Stores new records too, including those whose generation failed, so they are
				// found by path next time.
				TemplateSettings.Store(settings);
			}

			// Returns true even when single previews failed; false is returned only for a missing
			// templates folder.
			return true;
		}

		#region Preview helper methods

		private static void PrvLog(string message)
		{
			Log.Message(message);
		}

		private static void PrvExc(Exception x)
		{
			Log.Exception(x);
		}

		/// <summary>
		/// Returns null when the file is locked or loading throws; the exception is logged, not
		/// rethrown.
		/// </summary>
		private static DocXContext PreviewOpenDocument
			(DocumentPreviewModel preview)
		{
			try
			{
				if (IOHelpers.IsFileLocked(preview.DocumentPath))
				{
					return null;
				}

				PrvLog("\tOpening...");
				var doc = new DocXContext(preview.DocumentPath);
				doc.Load();
				return doc;
			}
			catch (Exception x)
			{
				PrvExc(x);
			}

			return null;
		}

		private static void PreviewFindCategories
			(DocumentPreviewModel preview, DocXContext doc)
		{
			try
			{
				PrvLog("\tLooking the template categories variable...");
				// Find any categories defined on this template.
				var variables = doc.FindDocumentVariables("VALVOBEX_TEMPLATE_CATEGORIES");
				// The value is a '|'-separated list. For example, "Reports|Letters" adds both
				// names and removes any earlier category not in the list. If the variable is
				// absent, the categories are left as they were.
				if ((variables != null) &&
				   (variables.Count > 0))
				{
					var templateCatValue = string.Empty;
					if (variables.TryGetValue("VALVOBEX_TEMPLATE_CATEGORIES", out templateCatValue))
					{
						var categories = templateCatValue.Split(new char[] { '|' });
						foreach (var c in categories)
						{
							if (!preview.Categories.Contains(c))
								preview.Categories.Add(c);
						}

						// Remove the categories that are no longer available.
						var toRemove = preview.Categories.Where(x => !categories.Contains(x)).ToList();
						foreach (var r in toRemove)
						{
							preview.Categories.Remove(r);
						}
					}
				}
				PrvLog("\tFound " + preview.Categories.Count +
							  " categories for the template");
			}
			catch (Exception x)
			{
				PrvExc(x);
			}
		}

		private static void PreviewFindPageNumber
			(DocumentPreviewModel preview, DocXContext doc)
		{
			try
			{
				// Find the preview page number defined on this template.
				var variables = doc.FindDocumentVariables("VALVOBEX_PREVIEW_PAGE_NUMBER");
				if ((variables != null) && (variables.Count > 0))
				{
					var templateCatValue = string.Empty;
					if (variables.TryGetValue("VALVOBEX_PREVIEW_PAGE_NUMBER", out templateCatValue))
					{
						var pageNumber = 0;
						// A value that is not an integer leaves PreviewPageNumber unchanged.
						if (int.TryParse(templateCatValue, out pageNumber))
						{
							preview.PreviewPageNumber = pageNumber;
							PrvLog("\tFound number of preview page to display: " + pageNumber);
						}
					}
				}
			}
			catch (Exception x)
			{
				PrvExc(x);
			}
		}

		private static string PreviewFindDocumentId
			(DocXContext doc)
		{
			// Get some info for this document
			var docId = doc.FindDocumentVariable("VALVOBEX_DOCUMENT_ID");
			// With no usable ID, a new GUID is set as the document variable on the open context
			// and returned.
			if (string.IsNullOrWhiteSpace(docId))
			{
				docId = Guid.NewGuid().ToString();
				doc.SetDocumentVariable("VALVOBEX_DOCUMENT_ID", docId);
				Log.Debug("Created new document ID: " + docId);
				return docId;
			}
			PrvLog("\tDocument ID: " + docId);
			return docId;
		}

		private static void PreviewCreateFolder
			(DocumentPreviewModel preview, FileInfo docInfo, string previewId)
		{
			// For example, "Monthly_Report.dotx" gives the display name "Monthly Report".
			var shortFileName = Path.GetFileNameWithoutExtension(docInfo.Name);
			shortFileName = shortFileName.Replace("_", " ");
			preview.DocumentName = shortFileName;

			PrvLog("\tShort file name: " + shortFileName);
			// The folder is keyed by PreviewId, not by file name, so templates with the same name
			// never share a folder.
			preview.PreviewFolder = Path.Combine(IOHelpers.GetReportingDataPath(), "TemplatePreviews", previewId);
			PrvLog("\tCreating preview folder...");
			Directory.CreateDirectory(preview.PreviewFolder);
		}

		private static string PreviewCreateXps
			(DocumentPreviewModel preview, string filePath)
		{
			// We need to export to XPS, for this we require Spire.Doc
			PrvLog("\tConverting to XPS...");

			try
			{
				// Spire.Doc opens the file again from its path; the fixed name pv.xps replaces any
				// earlier export in the same folder.
				var doc = new Spire.Doc.Document(filePath);
				var outFile = Path.Combine(preview.PreviewFolder, "pv.xps");
				doc.SaveToFile(outFile, FileFormat.XPS);
				doc.Close();
				// The existence check catches a save that reported no error but wrote nothing;
				// either failure returns null.
				if (!File.Exists(outFile))
				{
					PrvLog("Failed to generate an XPS preview for document: " + preview.DocumentPath);
					return null;
				}
				PrvLog("\tXPS done!");
				return outFile;
			}
			catch (Exception x)
			{
				PrvLog("Failed to generate an XPS preview for document: " + preview.DocumentPath);
				PrvExc(x);
				return null;
			}
		}

		private static void PreviewCloseDoc(DocXContext doc)
		{
			try
			{
				PrvLog("\tClosing the document...");
				doc.Release();
			}
			catch (Exception x)
			{
				PrvExc(x);
			}
		}

		/// <summary>
		/// Returns false at any failed step, leaving IsPreviewGenerated and the old page paths as
		/// they were. The only caller passes the default ignoreIfLocked of false.
		/// </summary>
		private static bool GeneratePreview
			(DocumentPreviewModel preview, bool ignoreIfLocked = false)
		{
			var docInfo = new FileInfo(preview.DocumentPath);
			if (!docInfo.Exists)
				return false;

			if (!ignoreIfLocked)
			{
				// Try to wait out locks in a short while.
				var maxTime = 15000;
				while (maxTime >= 0)
				{
					if (IOHelpers.IsFileLocked(preview.DocumentPath))
					{
						Thread.Sleep(1000);
						maxTime -= 1000;
					}
					else break;
				}

				if (IOHelpers.IsFileLocked(preview.DocumentPath))
				{
					var log = "The file '" + Path.GetFileName(preview.DocumentPath) + "' is in use, cannot generate preview.";
					PrvLog("!!!");
					PrvLog(log + "; full path: " + preview.DocumentPath);
					PrvLog("DocumentPreviewModel.DocumentName = " + preview.DocumentName);
					// DocumentName is overwritten with the "in use" message, and IsLocked is set
					// for the caller to see.
					preview.DocumentName = log;

					preview.IsLocked = true;
					return false;
				}
			}

			PrvLog("Preview generation for: " + docInfo.Name);
			preview.IsLocked = false;

			// -  Open Template Document

			var doc = PreviewOpenDocument(preview);
			if (doc == null)
				return false;

			PreviewFindCategories(preview, doc);

			PreviewFindPageNumber(preview, doc);

			var xpsPath = string.Empty;
			try
			{
				var docId = PreviewFindDocumentId(doc);
				preview.DocId = docId;

				// The folder must exist before PreviewCreateXps writes pv.xps into it.
				PreviewCreateFolder(preview, docInfo, preview.PreviewId);

				// - Release Document (close template and reclaim memory)
				PreviewCloseDoc(doc);

				xpsPath = PreviewCreateXps(preview, preview.DocumentPath);
				if (string.IsNullOrEmpty(xpsPath))
				{
					return false;
				}
			}
			catch (Exception x)
			{
				PrvExc(x);
				return false;
			}

			// - Generate bitmaps

			// Compute hash of document. Make sure it's done before generating the bitmaps, since generating could take a while.
			if (!IOHelpers.IsFileLocked(preview.DocumentPath))
			{
				preview.DocumentHash = Valvobex.Atlas.DocXEngine.Io.IOHelpers.CalculateHash(preview.DocumentPath);
			}

			var bitmapPaths = PreviewGenerateBitmaps(xpsPath);
			if (bitmapPaths.Count == 0)
			{
				return false;
			}

			// LastPreviewTime is set 10 seconds ahead, so writes to the template within that
			// window do not count as newer in UpdatePriv's check. Page numbers are 1-based, in the
			// order the bitmaps were returned.
			Run.BlockingDispatched(() =>
			{
				preview.LastPreviewTime = DateTime.UtcNow + TimeSpan.FromSeconds(10);
				preview.XpsPath = xpsPath;
				preview.PagePaths.Clear();
				for (var i = 0; i < bitmapPaths.Count; i++)
				{
					preview.PagePaths.Add(new PagePreviewModel() { Path = bitmapPaths[i], PageNumber = i + 1 });
				}
				preview.IsPreviewGenerated = true;
			});

			PrvLog("\tPreview generated!");
			PrvLog("");
			return true;
		}

		/// <summary>
		/// Renders the XPS pages to PNG files through Run.BackgroundSTA while this thread blocks on
		/// the event. Set comes after the catch, so it fires even when rendering throws; otherwise
		/// WaitOne would wait forever. An empty list means failure.
		/// </summary>
		private static List<string> PreviewGenerateBitmaps(string sourceXpsPath)
		{
			var manualEvent = new AutoResetEvent(false);
			var bitmapPaths = new List<string>();

			PrvLog("\tRequesting STA thread start...");
			Run.BackgroundSTA(() =>
			{
				try
				{
					PrvLog("\tCreating bitmaps on STA thread...");
					bitmapPaths.AddRange(XpsHelpers.SaveXpsToPngs(sourceXpsPath));
				}
				catch (Exception x)
				{
					PrvExc(x);
				}

				manualEvent.Set();
			});

			manualEvent.WaitOne();

			PrvLog("\t" + (bitmapPaths.Count > 0 ? "Bitmaps generation finished" : "Failed to generate bitmaps"));
			return bitmapPaths;
		}

		#endregion
	}

    public static class TemplateHelpers
    {
        #region Biz
        
        /// <summary>
        /// Returns false only when an exception escapes; a missing registry value or an empty
        /// template folder is repaired rather than reported.
        /// </summary>
        public static bool EnsureDocXTemplates()
        {
            try
            {
                var docxtemplateKey = RegistryHelpers.GetTemplateDefaultRegKey();
                if (!RegistryHelpers.ExistInRegistry(docxtemplateKey, "TemplatePath"))
                {
                    CreateRegKeyDefaultTemplatePath();
                }

                // If we don't have any templates, extract the default ones.
                string templatePath = IOHelpers.GetDefaultTemplatesPath();
                // Templates are extracted when the folder is missing or holds no .dotx file;
                // existing templates are left alone otherwise.
                if (!System.IO.Directory.Exists(templatePath))
                {
                    ExtractDocXTemplates();
                }
                else
                {
                    var docXTemplateFolder = new System.IO.DirectoryInfo(templatePath);
                    var files = docXTemplateFolder.GetFiles("*.dotx");
                    if (files.Length == 0)
                    {
                        ExtractDocXTemplates();
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                Log.Exception(x);
            }

            return false;
        }

        /// <summary>
        /// Writes TemplatePath under the current user's SOFTWARE key, creating the two subkeys when
        /// missing. In a 64-bit process it repeats the write in the 32-bit registry view. Failures
        /// are logged with their stack trace and not rethrown.
        /// </summary>
        static void CreateRegKeyDefaultTemplatePath()
        {
            var templates = Valvobex.Atlas.DocXEngine.Io.IOHelpers.GetDefaultTemplatesPath();
            Log.Message("No templates found. Will extract templates to: " + templates);

            try
            {
                Log.Message("Set Registry value HKCU\\SOFTWARE\\VALVOBEX Systems\\VALVOBEX Report Studio:TemplatePath to " + templates);
                RegistryKey regKeyCurUser = Registry.CurrentUser;
                // Opened writable (true), because subkeys may be created under it.
                regKeyCurUser = regKeyCurUser.OpenSubKey("SOFTWARE", true);
                var regKeyValvobexSystems = regKeyCurUser.OpenSubKey(IOHelpers.ValvobexSystemsStr, true);
                if (regKeyValvobexSystems == null)
                {
                    regKeyValvobexSystems = regKeyCurUser.CreateSubKey(IOHelpers.ValvobexSystemsStr);
                }
                var regKeyValvobexReportStudio = regKeyValvobexSystems.OpenSubKey(IOHelpers.ValvobexReportStudioStr, true);
                if (regKeyValvobexReportStudio == null)
                {
                    regKeyValvobexReportStudio = regKeyValvobexSystems.CreateSubKey(IOHelpers.ValvobexReportStudioStr);
                }
                regKeyValvobexReportStudio.SetValue("TemplatePath", templates, RegistryValueKind.String);
                Log.Message("Registry value set.");
				regKeyCurUser.Close();
				regKeyValvobexSystems.Close();
				regKeyValvobexReportStudio.Close();

				if (Environment.Is64BitProcess)
				{
					// Because we're 64-bit and Report Studio is still 32-bit, we need to write to the 32-bit hive too.
					Log.Message(
						"32-bit hive for 64-bit VALVOBEX Report Studio: Set Registry value HKCU\\SOFTWARE\\VALVOBEX Systems\\VALVOBEX Report Studio:TemplatePath to " + templates);
					var regKeyBase = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
					regKeyBase = regKeyBase.OpenSubKey("SOFTWARE", true);
					var regKeyValvobexSystems32Sub = regKeyBase.OpenSubKey(IOHelpers.ValvobexSystemsStr, true);
					if (regKeyValvobexSystems32Sub == null)
					{
						regKeyValvobexSystems32Sub = regKeyBase.CreateSubKey(IOHelpers.ValvobexSystemsStr);
					}
					var regKeyValvobexReportStudio32 = regKeyValvobexSystems32Sub.OpenSubKey(IOHelpers.ValvobexReportStudioStr, true);
					if (regKeyValvobexReportStudio32 == null)
					{
						regKeyValvobexReportStudio32 = regKeyValvobexSystems32Sub.CreateSubKey(IOHelpers.ValvobexReportStudioStr);
					}
					regKeyValvobexReportStudio32.SetValue("TemplatePath", templates, RegistryValueKind.String);
					Log.Message("32-bit hive for 64-bit VALVOBEX Report Studio: Registry value set.");

					regKeyBase.Close();
					regKeyValvobexSystems32Sub.Close();
					regKeyValvobexReportStudio32.Close();
				}
            }
            catch (Exception x)
            {
                var error = "Failed to create registry key." + Environment.NewLine + "Error message: " + x.Message + "\n\n" + x.StackTrace;
                Log.Message(error);
            }
        }

        /// <summary>
        /// Lets the user pick templates and packs them into ToolsDocXTemplates.zip on the desktop.
        /// This is the same package format ExtractDocXTemplates reads from the resource of that
        /// name. Cancelling the dialog returns without creating anything.
        /// </summary>
        public static void CompressDocXTemplates()
        {
            var ofd = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = true,
                Title = "Select DotX templates to compress",
                InitialDirectory = IOHelpers.GetDefaultTemplatesPath()
            };

            var result = ofd.ShowDialog() == true ? ofd.FileNames : null;
            if (result == null)
            {
                return;
            }

            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var zipPath = System.IO.Path.Combine(desktop, "ToolsDocXTemplates.zip");

            // FileMode.Create replaces any existing package at that path.
            using (var package = System.IO.Packaging.Package.Open(zipPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                foreach (var filePath in result)
                {
                    var fileName = System.IO.Path.GetFileName(filePath);
                    // Each part is named after the file name alone. Two chosen files with the same
                    // name in different folders produce the same part URI, and CreatePart throws
                    // on the second.
                    var partUri = System.IO.Packaging.PackUriHelper.CreatePartUri(new Uri(fileName, UriKind.RelativeOrAbsolute));
                    var part = package.CreatePart(partUri, "FILE/DOTX");
                    using (var packageStream = part.GetStream(System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                    using (var inFileStream = System.IO.File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        inFileStream.CopyTo(packageStream);
                    }
                }
            }

            MessageBox.Show("Templates packaged to: \n" + zipPath);
        }

        static void ExtractDocXTemplates()
        {
            var templatePath = IOHelpers.GetDefaultTemplatesPath();
            if (!System.IO.Directory.Exists(templatePath))
            {
                System.IO.Directory.CreateDirectory(templatePath);
            }

            // The resource is expected to be a byte array holding a package built by
            // CompressDocXTemplates; the cast throws if it is another type.
            byte[] zipResourceBytes = (byte[])ResourcesProvider.GetManager().GetObject("ToolsDocXTemplates");
            using (var ms = new System.IO.MemoryStream(zipResourceBytes))
            using (var package = (ZipPackage)Package.Open(ms))
            {
                var partCollection = package.GetParts();
                foreach (var part in partCollection)
                {
                    // Part URIs are escaped, for example a space becomes %20, so they are
                    // unescaped back to the original file name.
                    var partName = System.Uri.UnescapeDataString(System.IO.Path.GetFileName(part.Uri.ToString()));
                    var outPath = System.IO.Path.Combine(templatePath, partName);
                    Log.Message("Extracted template: " + partName);
                    // File.Create overwrites a template of the same name already in the folder.
                    using (var outFile = System.IO.File.Create(outPath))
                    using (var entryStream = part.GetStream(System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        entryStream.CopyTo(outFile);
                    }
                }
            }
        }

        #endregion

    }
}
