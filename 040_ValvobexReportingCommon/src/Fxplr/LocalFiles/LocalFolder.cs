/*
 * Presents a local directory as a node in a browsable hierarchy, wrapping a DirectoryInfo and
 * exposing its children as LocalFolder and LocalFile objects. PopulateChildren lists subfolders
 * first and then files in the same call, hands each new child to a callback, marks the node
 * populated, raises a change and runs an optional continuation. A static list shared by every
 * instance remembers folders whose subfolder listing was refused, so later populations skip them.
 * The parent is either given by the creator or resolved lazily from the file system.
 */
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Fxplr.Structures.Implementations;

namespace Valvobex.Reporting.Common.Fxplr.LocalFiles
{
	public class LocalFolder : IOObjectBase, IFolder
	{
		/// <summary>
		/// Process-wide and shared by all instances; entries are added only when listing subfolders
		/// throws UnauthorizedAccessException, and nothing here removes them.
		/// </summary>
		internal static List<string> UnauthorizedDirectories = new List<string> ();
		private DirectoryInfo directoryInfo;
		private LocalFolder parent;
		private List<IIOObject> children = new List<IIOObject> ();

		/// <summary>
		/// Parse gives no parent, so the new folder's Id is its Name when isRoot is set, otherwise
		/// its full path.
		/// </summary>
		public static LocalFolder Parse (string path, bool isRoot = false)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo (path);
			return new LocalFolder (directoryInfo, null, isRoot);
		}

		public LocalFolder (DirectoryInfo directoryInfo, LocalFolder parent = null, bool isRoot = false) {
			this.directoryInfo = directoryInfo;
			this.parent = parent;
			if (directoryInfo != null) {
				Name = directoryInfo.Name;
			}
			IsRoot = isRoot;
			if (directoryInfo != null) {
				FullPath = directoryInfo.FullName;
			}

			// Ids chain from the nearest root: a root built on "D:\Data\Reports" gets Id
			// "Reports", its child "Q1" gets "Reports\Q1", and a grandchild "A" gets
			// "Reports\Q1\A"; the separator is added only when the parent Id doesn't already end
			// with one, as for a drive root whose Name is "C:\".
			if (isRoot && directoryInfo != null) {
				Id = directoryInfo.Name;
			}
			else if (parent != null && directoryInfo != null && !string.IsNullOrWhiteSpace (parent.Id)) {
				var sb = new System.Text.StringBuilder ();
				sb.Append (parent.Id);
				if (parent.Id.Last () != Path.DirectorySeparatorChar) sb.Append (Path.DirectorySeparatorChar);
				sb.Append (directoryInfo.Name);
				Id = sb.ToString ();
			}
			else {
				// Reached for a non-root folder with no parent or a parent without an Id,
				// including folders built by Parse or by the Parent getter.
				Id = FullPath;
			}
		}

		public bool IsRoot { get; protected set; }

		public override bool CanRead
		{
			get {
				return false;
			}
		}

		public override bool CanWrite
		{
			get {
				return false;
			}
		}

		public override DateTime Created
		{
			get {
				return directoryInfo.CreationTime;
			}
		}

		public override DateTime Modified
		{
			get {
				return directoryInfo.LastWriteTime;
			}
		}

		public override bool Exists
		{
			get {
				return directoryInfo.Exists;
			}
		}

		/// <summary>
		/// Lazily creates the parent once and caches it; that parent has no parent and isRoot
		/// false, so its Id is its full path. When the directory has no existing parent, null is
		/// returned and the lookup repeats on the next call.
		/// </summary>
		public override IIOObject Parent { 
			get {
				if (parent == null) {
					System.IO.DirectoryInfo parentDirectoryInfo = directoryInfo.Parent;
					if (parentDirectoryInfo != null && parentDirectoryInfo.Exists) {
						parent = new LocalFolder (parentDirectoryInfo);
					}
				}
				return parent;
			}
		}

		public override bool MayHaveChildren
		{
			get {
				return true;
			}
		}

		public override void PopulateChildren (Action<IHierarchical> childCreated, Action continueWith) {
			IsPopulating = true;
			IsPopulated = false;
			this.children.Clear ();
			bool unauthorized = false;
			// An exact, case-sensitive match on FullName, unlike the case-insensitive
			// IsUnauthorized.
			if (UnauthorizedDirectories.Contains (this.directoryInfo.FullName)) unauthorized = true;

			// Only the subfolder step can clear this, and clearing it skips the file step.
			bool deviceReady = true;

			// Children folders
			if (!unauthorized) {
				if (deviceReady) {
					try {
						DirectoryInfo[] childFolderInfos = this.directoryInfo.GetDirectories ();
						foreach (DirectoryInfo childFolderInfo in childFolderInfos) {
							LocalFolder localFolder = new LocalFolder (childFolderInfo, this);
							this.children.Add (localFolder);
							if (childCreated != null) {
								childCreated (localFolder);
							}
						}
					}
					catch (UnauthorizedAccessException e) {
						Log.Message (this.directoryInfo.FullName + ": GetDirectories(): Unauthorized (" + e.Message + ")");
						// Recording the path makes every later PopulateChildren on this path skip
						// both steps, and setting the flag skips the file step in this call.
						UnauthorizedDirectories.Add (this.directoryInfo.FullName);
						NotificationsViewModel.Add (
							string.Format (LocText.GetString ("Explorer_FolderXUnauthorized"), this.directoryInfo.Name),
							NotificationType.Warning,
							LocText.GetString ("Wizard_WindowTitle"),
							5);
						unauthorized = true;
					}
					catch (Exception e) {
						int hresult = e.GetHResult ();
						// For this one HResult the error is only logged and the file step is
						// skipped, with no notification; any other error is logged and files are
						// still listed.
						if (hresult == -2147024875) {
							Log.Message (this.directoryInfo.FullName + ": " + e.Message);
							deviceReady = false;
						}
						else {
							Log.Message (this.directoryInfo.FullName + ": GetDirectories(): " + e.Message);
							Log.Exception (e);
						}
					}
				}
			}

			// Children files
			if (!unauthorized) {
				if (deviceReady) {
					try {
						FileInfo[] fileInfos = this.directoryInfo.GetFiles ();
						foreach (FileInfo fileInfo in fileInfos) {
							LocalFile localFile = new LocalFile (fileInfo, this);
							this.children.Add (localFile);
							if (childCreated != null) {
								childCreated (localFile);
							}
						}
					}
					catch (UnauthorizedAccessException e) {
						Log.Message (this.directoryInfo.FullName + ": GetFiles(): Unauthorized (" + e.Message + ")");
						NotificationsViewModel.Add (
							string.Format (LocText.GetString ("Explorer_FolderXUnauthorized"), this.directoryInfo.Name),
							NotificationType.Warning,
							LocText.GetString ("Wizard_WindowTitle"),
							5);
					}
					catch (Exception e) {
						int hresult = e.GetHResult ();
						if (hresult == -2147024875) {
							Log.Message (this.directoryInfo.FullName + ": " + e.Message);
							NotificationsViewModel.Add (
								string.Format (LocText.GetString ("Explorer_DeviceXNotReady"), this.directoryInfo.Name),
								NotificationType.Warning,
								LocText.GetString ("Wizard_WindowTitle"),
								5);
						}
						else {
							Log.Message (this.directoryInfo.FullName + ": GetFiles(): " + e.Message);
							Log.Exception (e);
						}
					}
				}
			}

			// Set even after a failure, so the node reads as populated with whatever children were
			// added before the error, possibly none.
			IsPopulating = false;
			IsPopulated = true;
			RaiseChanged ();

			if (continueWith != null) {
				continueWith ();
			}
		}

		/// <summary>
		/// Exposes the live list, which the next PopulateChildren clears and refills.
		/// </summary>
		public override IEnumerable<IIOObject> Children
		{
			get {
				return this.children;
			}
		}

		/// <summary>
		/// Reading Parent here may create and cache the parent; the clone starts with no children
		/// and recomputes its Id.
		/// </summary>
		public override object Clone()
		{
			return new LocalFolder (this.directoryInfo, Parent as LocalFolder, this.IsRoot);
		}

		public static bool IsUnauthorized (string folderPath) {
			return UnauthorizedDirectories.Any (x => string.Equals (folderPath, x, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Returns false here; subclasses may override it.
		/// </summary>
		public virtual bool PopulateAutomatically
		{
			get { return false; }
		}
	}
}
