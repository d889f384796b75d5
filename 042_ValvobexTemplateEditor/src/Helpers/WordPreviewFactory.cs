using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Template.Editor.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Word = Microsoft.Office.Interop.Word;
namespace Valvobex.Template.Editor.Helpers
{
	/// <summary>
	/// Builds and refreshes template previews through the Word add-in; every step logs to the
	/// preview log file and the shared log.
	/// </summary>
	public static class WordPreviewFactory
	{
		/// <summary>
		/// Creates a DocumentPreviewModel without starting the generation process.
		/// </summary>
		/// <param name="filePath">Path to the template/document file.</param>
		/// <returns>A template preview with no actual files contained, an easy starting point to create all previews or update an existing preview.</returns>
		public static DocumentPreviewModel Create(string filePath)
		{
			// A missing file yields null rather than a model, so callers must check before use.
			var fileInfo = new FileInfo(filePath);
			if (!fileInfo.Exists)
				return null;

			DateTime lastDocTime = fileInfo.LastWriteTimeUtc;
			bool isTemplate = filePath.EndsWith(".dotx", StringComparison.InvariantCultureIgnoreCase);

			// DocumentHash starts as a fresh GUID so it never equals a real file hash, forcing the
			// first content comparison to fail.
			var result = new DocumentPreviewModel
			{
				PreviewId = IdHelpers.GenerateNewGuid(),
				DocumentPath = filePath,
				IsTemplate = isTemplate,
				LastDocumentTime = lastDocTime,
				LastPreviewTime = DateTime.MinValue,
				DocumentHash = IdHelpers.GenerateNewGuid(),
			};

			return result;
		} // func

		/// <summary>
		/// Opens the target document in Word.
		/// </summary>
		/// <param name="preview"></param>
		/// <param name="wasOpenElseWhere"></param>
		/// <returns></returns>
		private static Word.Document PreviewOpenDocument(DocumentPreviewModel preview, ref bool wasOpenElseWhere)
		{
			// Set before anything else so the caller sees false on every failure path, including
			// exceptions.
			wasOpenElseWhere = false;

			try
			{
				var app = Globals.ThisAddIn.Application;
				// Reusing a document already open in Word avoids a second open; the caller must
				// then leave it open.
				foreach (Word.Document document in app.Documents)
				{
					if (string.Equals(document.FullName, preview.DocumentPath, StringComparison.InvariantCultureIgnoreCase))
					{
						wasOpenElseWhere = true;
						return document;
					}
				} // loop

				// Checked only after the open-documents scan, since a file Word already holds
				// would look locked.
				if (IOHelpers.IsFileLocked(preview.DocumentPath))
					return null;

				PrvLog("\tOpening...");
				Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(preview.DocumentPath,
					ConfirmConversions: false, ReadOnly: true, AddToRecentFiles: false, Visible: false, NoEncodingDialog: true);

				return doc;
			}
			catch (Exception xx)
			{
				PrvExc(xx);
			}

			return null;
		} // func

		private static string PreviewFindDocumentId(Word.Document doc)
		{
			string docId = doc.GetId();
			PrvLog("\tDocument ID: " + docId);
			return docId;
		} // proc

		private static void PreviewFindCategories(DocumentPreviewModel preview, Word.Document doc)
		{
			try
			{
				PrvLog("\tLooking the template categories variable...");
				// The variable holds category names separated by '|'; a template without it keeps
				// its current categories unchanged.
				var variable = doc.Variables.Cast<Word.Variable>().Where (x => x.Name == "VALVOBEX_TEMPLATE_CATEGORIES").FirstOrDefault();
				if (variable != null)
				{ 
					// this adds new, cleanup follows
					var currCategories = variable.Value.Split('|');
					// Adds first and prunes afterwards so categories already present keep their
					// place in the list.
					foreach (var categoryName in currCategories)
					{
						if (!preview.Categories.Contains(categoryName))
							preview.Categories.Add(categoryName);
					} // loop
					// retire old categories
					var garbage = preview.Categories.Where(x => !currCategories.Contains(x)).ToList();
					foreach (var old in garbage)
						preview.Categories.Remove(old);
				} // if

				PrvLog($"\tFound {preview.Categories.Count} categories for the template");
			}
			catch (Exception xx)
			{
				PrvExc(xx);
			}
		} // proc

		private static void PreviewFindPageNumber(DocumentPreviewModel preview, Word.Document doc)
		{
			try
			{
				var variable = doc.Variables.Cast<Word.Variable>().Where (x => x.Name == "VALVOBEX_PREVIEW_PAGE_NUMBER").FirstOrDefault();
				if (variable != null)
				{
					var pageNumber = 0;
					// A value that does not parse leaves PreviewPageNumber at whatever it was
					// before.
					var success = int.TryParse(variable.Value, out pageNumber);
					if (success)
					{ 
						preview.PreviewPageNumber = pageNumber;
						PrvLog($"\tFound number of preview page to display: {pageNumber}");
					}
				} // if
			}
			catch (Exception xx)
			{
				PrvExc(xx);
			}
		} // func

		private static void PreviewCreateFolder(DocumentPreviewModel preview, FileInfo docInfo, string previewId)
		{
			var shortFileName = Path.GetFileNameWithoutExtension(docInfo.Name);
			// Underscores become spaces for the display name; the folder itself is keyed by
			// previewId, not by the file name.
			shortFileName = shortFileName.Replace('_', ' ');
			preview.DocumentName = shortFileName;
			PrvLog("\tShort file name: " + shortFileName);

			preview.PreviewFolder = Path.Combine(IOHelpers.GetReportingDataPath(), "TemplatePreviews", previewId);
			PrvLog("\tCreating preview folder...");
			Directory.CreateDirectory(preview.PreviewFolder);
		} // proc

		/// <summary>
		/// Converts the document to XPS.
		/// </summary>
		/// <param name="preview"></param>
		/// <param name="doc"></param>
		/// <returns>The XPS path, or null on failure.</returns>
		private static string PreviewCreateXps(DocumentPreviewModel preview, Word.Document doc)
		{
			PrvLog("\tConverting to XPS...");
			var xpsPath = doc.ToXPS(Path.Combine(preview.PreviewFolder, "pv.xps"));
			if (!File.Exists(xpsPath))
				return null;

			// ConvertToXps can take some extra time to complete, producing a file with 0 bytes for a while
			// (and meanwhile the file may be locked as well)
			var ok = false;
			// Polls every 200 ms for up to one minute until the XPS is non-empty and no longer
			// locked.
			var end = DateTime.UtcNow.AddMinutes(1);
			while (end > DateTime.UtcNow)
			{
				var xpsInfo = new FileInfo(xpsPath);

				// also double check the file
				if (xpsInfo.Length > 0 && !IOHelpers.IsFileLocked(xpsPath))
				{ 
					ok = true;
					break;
				} // if
				Thread.Sleep(200);
			} // loop
			
			if (!ok)
			{
				PrvLog("Failed to generate an XPS preview for document: " + preview.DocumentPath);
				return null;
			} // if

			PrvLog("\tXPS done!");
			return xpsPath;
		} // func

		/// <summary>
		/// Closes the word document.
		/// </summary>
		/// <param name="doc"></param>
		private static void PreviewCloseDoc(Word.Document doc)
		{
			try
			{
				PrvLog("\tClosing the document...");
				doc.CloseEx(false);
			}
			catch (Exception xx)
			{
				PrvExc(xx);
			}
		} // proc

		private static List<string> PreviewGenerateBitmaps(string sourceXpsPath)
		{
			// The XPS-to-PNG conversion runs on a separate STA thread and this call blocks until
			// it signals completion.
			AutoResetEvent areEnded = new AutoResetEvent(false);
			List<string> bitmapPaths = new List<string>();

			PrvLog("\tRequesting STA thread start...");

			Run.BackgroundSTA(() => 
			{
				try
				{
					PrvLog("\tCreating bitmaps on STA thread...");
					bitmapPaths.AddRange(XpsHelpers.SaveXpsToPngs(sourceXpsPath));
				}
				catch (Exception xx)
				{
					PrvExc(xx);
				}
				// Set outside the try so the waiting caller is released even when the conversion
				// throws.
				areEnded.Set();
			});

			areEnded.WaitOne();
			PrvLog("\t" + (bitmapPaths.Count > 0 ? "Bitmaps generation finished" : "Failed to generate bitmaps") );

			return bitmapPaths;
		} // func

		/// <summary>
		/// Opens the target document in MS Word, converts it to XPS, renders the pages in the XPS as PNG images and updates
		/// the preview so the UI could show it.
		/// </summary>
		/// <param name="preview"></param>
		/// <param name="ignoreIfLocked"></param>
		public static bool GeneratePreview(DocumentPreviewModel preview, bool ignoreIfLocked = false)
		{
			var doc = new FileInfo(preview.DocumentPath);
			if (!doc.Exists)
				return false;

			if (!ignoreIfLocked)
			{
				// wait 15 secs for the file to unlock
				int t = 15000;
				// Waits up to about 16 seconds, checking once per second, before declaring the
				// file in use.
				while (t >= 0 && IOHelpers.IsFileLocked(preview.DocumentPath))
				{
					Thread.Sleep(1000);
					t = t - 1000;
				}

				if (IOHelpers.IsFileLocked(preview.DocumentPath))
				{ 
					string reason = "The file '" + Path.GetFileName(preview.DocumentPath) + "' is in use, cannot generate preview.";
					PrvLog ("!!!");
					PrvLog (reason + "; full path: " + preview.DocumentPath);
					PrvLog ("DocumentPreviewModel.DocumentName = " + preview.DocumentName);
					// The lock reason replaces DocumentName so the UI shows it in place of the
					// template name.
					preview.DocumentName = reason;
					preview.IsLocked = true;
					return false;
				}
			} // if

			PrvLog("Preview generation for: " + doc.Name);
			preview.IsLocked = false;
			bool wasAlreadyOpen = false;
			var wordDoc = PreviewOpenDocument(preview, ref wasAlreadyOpen);
			if (wordDoc == null)
				return false;

			// Categories and page number are read before the try block; their own failures are
			// logged and do not stop generation.
			PreviewFindCategories(preview, wordDoc);
			PreviewFindPageNumber(preview, wordDoc);
			string xpsPath = string.Empty;
			try
			{
				var docId = PreviewFindDocumentId(wordDoc);
				preview.DocId = docId;
				PreviewCreateFolder(preview, doc, preview.PreviewId);
				xpsPath = PreviewCreateXps(preview, wordDoc);

				// Only documents this method opened get closed, so a user's open document stays
				// open.
				if (!wasAlreadyOpen)
					PreviewCloseDoc(wordDoc);

				if (string.IsNullOrEmpty(xpsPath))
					return false;
			}
			catch (Exception xx)
			{
				PrvExc(xx);
				return false;
			}

			// compute the doc file hash, we will use this to check if change on doc details
			// but since the file may be opened in another app, use this
			if (!IOHelpers.IsFileLocked(preview.DocumentPath))
				preview.DocumentHash = IOHelpers.CalculateHash(preview.DocumentPath);

			// Runs after the document is closed, so Word is no longer busy with it while pages
			// render.
			var pagePaths = PreviewGenerateBitmaps(xpsPath);
			if (pagePaths.Count == 0)
				return false;

			// Model updates happen on the UI thread because bound collections such as PagePaths
			// are changed here.
			Run.BlockingDispatched(() =>
			{
				// hope it gets done before the UI refresh cycle
				// if OK moves times on and discovers the xps is dated in the future -
				// we don't want to try to re-open docs all the time if they're already open
				preview.LastPreviewTime = DateTime.UtcNow + TimeSpan.FromSeconds(10);
				preview.XpsPath = xpsPath;
				preview.PagePaths.Clear();
				for (int i = 0; i < pagePaths.Count; i++)
				{
					// Page numbers are 1-based and follow the order of the returned paths.
					preview.PagePaths.Add(new PagePreviewModel { Path = pagePaths[i], PageNumber = i + 1 });
				}
				preview.IsPreviewGenerated = true;
			});

			PrvLog("\tPreview generated!");
			PrvLog("");

			return true;
		} // func


		/// <summary>
		/// Checks up on all preview images of Word templates in the Templates folder (as configured on the Reporting Settings).
		/// First does a quick check of file dates and time to skip too detailed checks.
		/// Creates new XPS and PNG files for templates previewed for the first time or previews which are
		/// outdated.
		/// 
		/// Creates a preview snapshot for each template file in the templates folder if it was not generated yet or if it is outdated.
		/// Stores all instances in the template settings.
		/// </summary>
		public static void FindOrCreateAll(Action<DocumentPreviewModel> onOneReady = null)
		{
			// The named mutex keeps other processes from generating previews at the same time.
			using (var mutex = new InterProcessMutexLock("VALVOBEX_TemplatePreviewMutex"))
			{ 
				var settins = Globals.ThisAddIn.Main.TemplateSettings;
				var dir = settins.TemplatesPath;
				if (!Directory.Exists(dir))
				{
					Log.Message("The templates directory does not exist! (Path: " + dir + ")");
					return;
				} // if

				var files = Directory.EnumerateFiles(settins.TemplatesPath, "*.dotx").ToList();

				Log.Message($"Template preview generation started, checking {files.Count} templates.");

				foreach (var filePath in files)
				{
					var file = new FileInfo(filePath);
					if (!file.Exists)
						continue;

					// ignore word temporary edit lock files
					if (file.Name.StartsWith("~$"))
						continue;

					// Matching uses an exact, case-sensitive path comparison.
					var preview = settins.TemplatePreviews.Where(x => x.DocumentPath == filePath).FirstOrDefault();
					if (preview == null)
					{
						preview = WordPreviewFactory.Create(filePath);
						settins.TemplatePreviews.Add(preview);
					} // if

					// A preview counts as current only if all PNGs and the XPS still exist on
					// disk.
					if (preview.IsPreviewGenerated &&
						preview.PagePaths.All(x => File.Exists(x.Path)) && // check existing PNG files as well
						File.Exists(preview.XpsPath)) // XPS too
					{ 
						bool ok = true;
						// The hash is computed only when the file is newer than the last preview;
						// a locked file skips the check and keeps the old preview.
						if (preview.LastPreviewTime < file.LastWriteTimeUtc && !IOHelpers.IsFileLocked(preview.DocumentPath))
						{
							// check the content hash
							var currHash = IOHelpers.CalculateHash(preview.DocumentPath);
							if (!string.Equals(currHash, preview.DocumentHash))
							{ 
								ok = false;
							} else
							{ 
								// An unchanged hash just moves the preview time forward, so the
								// hash is not recomputed on every run.
								preview.LastPreviewTime = DateTime.Now; // fix broken dates
							}
						}

						if (ok)
						{
							if (onOneReady != null) onOneReady(preview);
							continue;
						}
					} // if

					bool success = GeneratePreview(preview);
					if (!success)
					{
						PrvLog("Failed to generate preview for: " + filePath);
						PrvLog("");
					}
					else if (onOneReady != null)
					{
						onOneReady(preview);
					}
				} // loop

				// Settings are stored once, after every template has been processed.
				TemplateSettings.Store(settins);
			} // using
		} // proc

		// log
		private static void PrvAppend(string text)
		{
			var dir = Path.Combine(IOHelpers.GetReportingDataPath(), "TemplatePreviews");
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);

			var log = Path.Combine(dir, "PreviewGenerationLog.txt");
			// FileShare.ReadWrite lets the log be read or appended while another writer has it
			// open.
			using (var writer = new FileStream(log, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
			{
				using (var xWriter = new StreamWriter(writer))
				{
					xWriter.WriteLine(text);
				} // using
			} // using
		} // proc
		private static void PrvLog(string msg)
		{
			var now = DateTime.Now;
			// Only the time of day is logged, for example 09:05:07, with no date.
			var detail = string.Format("{0:00}:{1:00}:{2:00} {3}", now.Hour, now.Minute, now.Second, msg);
			PrvAppend(detail);
			Log.Message(detail);
		} // func

		private static void PrvExc(Exception x)
		{
			PrvLog(x.GetType() + ": " + x.Message);
			PrvLog(x.StackTrace);
			Log.Exception(x);
		}
	} // class
} // ns
