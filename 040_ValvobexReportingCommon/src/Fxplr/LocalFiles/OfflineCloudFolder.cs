/*
 * Finds the local sync folder of one of four cloud storage clients on Windows. GetOfflineCloudPath
 * dispatches on the vendor, and each locator tries its sources in a fixed order, such as client
 * config files, the registry, default folders under the user profile or the shell's known-folder
 * API. It returns the first source that yields a path. Every locator catches and logs any
 * exception and then returns null, so callers get either a path or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Microsoft.Win32;

namespace Valvobex.Reporting.Common.Fxplr.LocalFiles
{
	/// <summary>
	/// Holds only static members and keeps no state between calls.
	/// </summary>
	class OfflineCloudFolder
	{
		/// <summary>
		/// On success the shell allocates the returned string, and the caller must release it with
		/// FreeCoTaskMem, as GetKnownFolderPath does.
		/// </summary>
		[DllImport ("shell32.dll", EntryPoint = "SHGetKnownFolderPath")]
		private static extern int SHGetKnownFolderPath (
		     [MarshalAs (UnmanagedType.LPStruct)] Guid rfid,
		     uint dwFlags,
		     IntPtr hToken,
		     out IntPtr pszPath
		 );
		
		/// <summary>
		/// Any enum value without a case returns null.
		/// </summary>
		public static string GetOfflineCloudPath(OfflineCloudFolders vendor)
		{
			switch (vendor)
			{
				case OfflineCloudFolders.OneDrive:
					return GetOneDriveFolder();
				case OfflineCloudFolders.DropBox:
					return GetDropBoxFolder();
				case OfflineCloudFolders.BoxSync:
					return GetBoxFolder();
				case OfflineCloudFolders.GoogleDrive:
					return GetGoogleDriveFolder();
				default:
					return null;
			}
		}
		
		/// <summary>
		/// Checks the client's config database first, then two default folders under the user
		/// profile; the first existing directory wins.
		/// </summary>
		private static string GetGoogleDriveFolder()
		{
			try
			{
				// 1. Try config file
			    string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			    string configFile = Path.Combine(localAppData,
			        @"Google",
			        @"Drive",
			        @"user_default",
			        @"sync_config.db");
			
			    if (File.Exists(configFile))
			    {
			        try
			        {
			            // This three-character sequence is taken as the end marker of each path
			            // value in the config text.
			            string unit = new string(new char[] { (char)30, (char)3, (char)4 });
			            // The file is read as ASCII text, so any non-ASCII byte becomes '?', and
			            // the search below runs on that text.
			            string content = File.ReadAllText(configFile, System.Text.Encoding.ASCII);
			            int index = 0;
			            List<string> paths = new List<string>();
			
			            while (true)
			            {
			                // For text such as `local_sync_root_pathvalue\\?\D:\Sync` followed by
			                // the end marker, the label is found, and the path "D:\Sync" is cut
			                // out between the label's end and the marker, leaving out the "\\?\"
			                // prefix.
			                int labelIndex = content.IndexOf(@"local_sync_root_pathvalue\\?\", index);
			                if (labelIndex < 0) break;
			                // Advancing past the label makes the loop end; a label with no marker
			                // after it adds no path.
			                index = labelIndex + @"local_sync_root_pathvalue\\?\".Length;
			                int unitIndex = content.IndexOf(unit, labelIndex);
			                if (unitIndex >= 0)
			                {
			                    int length = unitIndex - labelIndex - @"local_sync_root_pathvalue\\?\".Length;
			                    string path = content.Substring(labelIndex + @"local_sync_root_pathvalue\\?\".Length, length);
			                    paths.Add(path);
			                }
			            }
			
			            // Paths are tried in the order they appear in the file.
			            foreach (string path in paths)
			            {
			                if (Directory.Exists(path))
			                    return path;
			            }
			        }
			        catch (Exception e)
			        {
			            Log.Exception(e);
			        }
			    }
			    // 2. Common default folders (fallback)
			    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			
			    string[] fallback = {
			        Path.Combine(home, "Google Drive"),
			        Path.Combine(home, "Dysk Google") // Polish folder name
			    };
			
			    foreach (var path in fallback)
			    {
			        if (Directory.Exists(path))
			            return path;
			    }
			}
			catch (Exception e)
			{
				Log.Exception(e);
			}
			return null;
		}
		
		/// <summary>
		/// Tries the default folder under the user profile, then a machine-wide registry value.
		/// </summary>
		private static string GetBoxFolder()
		{
			try
			{
				string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			
			    string[] fallbackPaths = {
			        Path.Combine(userProfile, "Box Sync")
			    };
			
			    foreach (var path in fallbackPaths)
			    {
			        if (Directory.Exists(path))
			            return path;
			    }
			
			    // Fallback: Registry
			    var registrySyncRoot = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\BOX\BoxSync", "SyncRootFolder", null) as string;
			    if (Directory.Exists(registrySyncRoot))
			        return registrySyncRoot;
			    
		    }
			catch (Exception e)
			{
				Log.Exception(e);
			}
			
			return null;
		}

		/// <summary>
		/// Collects every path found in up to three info.json files before checking any of them,
		/// then falls back to host.db.
		/// </summary>
		private static string GetDropBoxFolder()
		{
			try
			{
				// 1. JSON info.json paths
				string[] possibleInfoPaths = new[]
				{
				    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Dropbox\info.json"),
				    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dropbox\info.json"),
				    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Dropbox\info.json")
				};
				List<string> paths = new List<string>();
				foreach (var infoPath in possibleInfoPaths)
				{
				    if (File.Exists(infoPath))
				    {
				        using (var reader = File.OpenText(infoPath))
				        {
				            while (!reader.EndOfStream)
				            {
				                var line = reader.ReadLine();
				                int index = 0;
				                while (true)
				                {
				                    // Scans each line for the "path" key, skips one character past
				                    // it, and takes the text between the next two quotes; `"path":
				                    // "D:/Sync"` yields "D:/Sync". JSON escape sequences are not
				                    // decoded.
				                    int labelIndex = line.IndexOf("\"path\"", index);
				                    if (labelIndex == -1) break;
				
				                    int quoteIndex = line.IndexOf("\"", labelIndex + "\"path\"".Length + 1);
				                    if (quoteIndex > -1)
				                    {
				                        int secondQuote = line.IndexOf("\"", quoteIndex + 1);
				                        if (secondQuote > -1)
				                        {
				                            string path = line.Substring(quoteIndex + 1, secondQuote - quoteIndex - 1);
				                            paths.Add(path);
				                            // Resuming after the closing quote lets one line give
				                            // several paths.
				                            index = secondQuote + 1;
				                            continue;
				                        }
				                    }
				                    // A key without two following quotes ends the scan of that
				                    // line.
				                    break;
				                }
				            }
				        }
				    }
				}
				foreach (var path in paths)
				{
				    if (Directory.Exists(path))
				        return path;
				}
				// 2. Fallback: host.db
				string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				string hostDbPath = Path.Combine(appData, @"Dropbox\host.db");
				if (File.Exists(hostDbPath))
				{
				    // The path must be the second line, Base64-encoded UTF-8; invalid Base64
				    // throws, and the catch below turns that into null.
				    var lines = File.ReadAllLines(hostDbPath);
				    if (lines.Length > 1)
				    {
				        var decoded = Convert.FromBase64String(lines[1]);
				        string decodedPath = System.Text.Encoding.UTF8.GetString(decoded);
				        if (Directory.Exists(decodedPath))
				            return decodedPath;
				    }
				}
			}
			catch (Exception e)
			{
				Log.Exception(e);
			}
			return null;
		}

		/// <summary>
		/// Uses the registry folder when it exists; otherwise it builds USERPROFILE\OneDrive and,
		/// when that is a reparse point, replaces it with a known-folder path. That fallback is
		/// returned without a Directory.Exists check, unlike the other locators.
		/// </summary>
		private static string GetOneDriveFolder()
		{
			try
			{
			    string oneDriveFolder = Registry.GetValue(
			        @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\SkyDrive", 
			        "UserFolder", 
			        null) as string;
			
			    if (!string.IsNullOrWhiteSpace(oneDriveFolder) && Directory.Exists(oneDriveFolder))
			        return oneDriveFolder;
			
				// Fallback 1
				String home = System.Environment.GetEnvironmentVariable("USERPROFILE");
				DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(home, "OneDrive"));
				oneDriveFolder = directoryInfo.FullName;
				
				if(directoryInfo.Attributes.HasFlag(System.IO.FileAttributes.ReparsePoint))
				{
					//#load symlink as hostfolder (fi if somone change the path)
					Guid downloadsFolder = new Guid("A52BBA46-E9E1-435f-B3D9-28DAA648C0F6");
					oneDriveFolder = GetKnownFolderPath(downloadsFolder);
				}
				return oneDriveFolder;
			}
			catch (Exception e)
			{
				Log.Exception(e);
			}
			return null;
		}
		
		/// <summary>
		/// Retrieve Special Folders
		/// </summary>
		private static string GetKnownFolderPath(Guid knownFolderId)
		{
			IntPtr pszPath = IntPtr.Zero;
			try
			{
				int hr = SHGetKnownFolderPath(knownFolderId, 0, IntPtr.Zero, out pszPath);
				if (hr >= 0) {
					return Marshal.PtrToStringAuto(pszPath);
				}
				if (hr == unchecked((int)0x80070002)) {
					return null;
				}
				return null;
			}
			finally
			{
				if (pszPath != IntPtr.Zero) {
					Marshal.FreeCoTaskMem(pszPath);
				}
			}
		}
	}
}
