/*
 * Wraps a native license helper behind a lock: each public member holds a MonitorHelper on
 * m_mutex, calls one NativeMethods function with the helper pointer, and returns its result.
 * License checks and config lookups yield text tags that FormatResult turns into long, int,
 * double, string or bool. Config lookups join the arguments into a pipe-separated key and fall
 * back to shorter prefixes when no value is stored. Init creates the helper and Destroy frees it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	public sealed partial class LicenseManager : ILicenseManager
	{
		/// <summary>
		/// Owned native helper: Init sets it and Destroy frees it and resets it to null. It stays
		/// null when the parameterless constructor is used.
		/// </summary>
		private unsafe LicenseHelper* m_licenseHelper;

		private Mutex m_mutex;

		public unsafe int LicenseFileID
		{
			get
			{
				int result;
				using (new MonitorHelper(this.m_mutex))
				{
					result = NativeMethods.LicenseHelper__GetLicenseFileID(this.m_licenseHelper);
				}
				return result;
			}
		}

		public unsafe int MainRemainingDays
		{
			get
			{
				int result;
				using (new MonitorHelper(this.m_mutex))
				{
					result = NativeMethods.LicenseHelper__GetMainRemainingDays(this.m_licenseHelper);
				}
				return result;
			}
		}

		public LicenseManager(string licenseFile)
		{
			this.Init(licenseFile, true);
		}

		public LicenseManager()
		{
			this.m_mutex = MonitorHelper.CreateMutexW();
		}

		private unsafe void Init(string licenseFile, [MarshalAs(UnmanagedType.U1)] bool A_1)
		{
			// The mutex is named after the license file, so every LicenseManager for the same file
			// shares one lock.
			this.m_mutex = MonitorHelper.CreateMutexW(licenseFile);
			this.m_licenseHelper = NativeMethods.LicenseHelper_Create(licenseFile, A_1);
		}

		private unsafe void SetLanguage()
		{
			// Passes the two-letter UI culture code, for example "de", so the viewer uses the
			// user's language.
			NativeMethods.LicenseHelper_SetLanguage(this.m_licenseHelper, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
		}

		public unsafe void ShowLicenseViewer()
		{
			using (new MonitorHelper(this.m_mutex))
			{
				try
				{
					this.SetLanguage();
					NativeMethods.LicenseHelper_ShowLicenseViewer(this.m_licenseHelper);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.Print(ex.ToString());
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsCustomerRegistered()
		{
			bool result;
			using (new MonitorHelper(this.m_mutex))
			{
				result = NativeMethods.LicenseHelper__IsCustomerRegistered(this.m_licenseHelper);
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsActivated()
		{
			bool result;
			using (new MonitorHelper(this.m_mutex))
			{
				result = NativeMethods.LicenseHelper__IsActivated(this.m_licenseHelper);
			}
			return result;
		}

		public T CheckLicense<T>(string key, params object[] args)
		{
			T text;
			using (new MonitorHelper(this.m_mutex))
			{
				bool abortOnFail = false;
				// Substring(2) drops the first two characters, so "AB0000" matches and "AB00001"
				// does not; a key shorter than two characters throws.
				bool flag2 = key.Substring(2) == "0000";
				if (flag2)
				{
					abortOnFail = true;
					// The mutex is reentrant for its owning thread, so this nested lock inside the
					// outer using does not block, and each using releases once.
					if (!this.IsCustomerRegistered())
					{
						this.RegisterCustomer();
					}
				}
				string tagValue = this.CheckLicense(key, abortOnFail);
				text = this.FormatResult<T>(tagValue);
			}
			return text;
		}

		/// <summary>
		/// Asks the engine for the key's tag. A refused key gives no tag; with abortOnFail it aborts.
		/// </summary>
		private unsafe string CheckLicense(string key, [MarshalAs(UnmanagedType.U1)] bool abortOnFail)
		{
			string tag = null;
			// The native call fills tag by reference. Without abortOnFail a false result is
			// ignored, and tag is returned as the call left it.
			if (!NativeMethods.LicenseHelper_CheckLicense(this.m_licenseHelper, key, abortOnFail, ref tag) && abortOnFail)
			{
				throw new LicenseManagerActivationAbortedException($"License '{key}' is not activated.");
			}
			return tag;
		}

		private unsafe void RegisterCustomer()
		{
			using (CustomerRegistrationDialog dialog = new CustomerRegistrationDialog())
			{
				dialog.Cameras = NativeMethods.LicenseHelper__GetCameras(this.m_licenseHelper);
				dialog.Applications = NativeMethods.LicenseHelper__GetApplications(this.m_licenseHelper);
				// Only an OK result sends the chosen cameras and applications to the helper; if
				// the user cancels, nothing is sent.
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					NativeMethods.LicenseHelper_RegisterCustomer(this.m_licenseHelper, dialog.SelectedCameras, dialog.SelectedApplications);
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool HelperGetConfigValue(string key, ref string val)
		{
			return NativeMethods.LicenseHelper_GetConfigValue(this.m_licenseHelper, key, ref val);
		}

		public T GetConfigValue<T>(string key, params object[] args)
		{
			T result;
			using (new MonitorHelper(this.m_mutex))
			{
				string config = this.GetConcatenatedString(key, args);
				string tagValue = this.InternalGetConfigValue(config);
				result = this.FormatResult<T>(tagValue);
			}
			return result;
		}

		private void DisposeManaged()
		{
			this.Destroy();
			GC.SuppressFinalize(this);
		}

		private void DisposeUnmanaged()
		{
			this.Destroy();
		}

		private unsafe void Destroy()
		{
			LicenseHelper* licenseHelper = this.m_licenseHelper;
			// After the native destructor and delete the pointer is reset to null, so a second
			// call skips the native cleanup.
			if (licenseHelper != null)
			{
				LicenseHelper* licenseHelper2 = licenseHelper;
				NativeMethods.LicenseHelper_LicenseHelper(licenseHelper2);
				NativeMethods.delete(licenseHelper2);
				this.m_licenseHelper = null;
			}
		}

		private T FormatResult<T>(string tagValue)
		{
			// A failed parse returns the type's MinValue, or false for bool. Numbers use the
			// invariant culture, so "1.5" parses as 1.5 under any locale.
			if (typeof(T) == typeof(long))
			{
				if (long.TryParse(tagValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out long result))
				{
					return (T)(object)result;
				}
				return (T)(object)long.MinValue;
			}
			if (typeof(T) == typeof(int))
			{
				if (int.TryParse(tagValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int result2))
				{
					return (T)(object)result2;
				}
				return (T)(object)int.MinValue;
			}
			if (typeof(T) == typeof(double))
			{
				if (double.TryParse(tagValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double result3))
				{
					return (T)(object)result3;
				}
				return (T)(object)double.MinValue;
			}
			if (typeof(T) == typeof(string))
			{
				return (T)(object)tagValue;
			}
			if (typeof(T) == typeof(bool))
			{
				if (bool.TryParse(tagValue, out bool result4))
				{
					return (T)(object)result4;
				}
				return (T)(object)false;
			}
			throw new LicenseManagerException("Unsupported type.");
		}

		private string InternalGetConfigValue(string key)
		{
			string val = null;
			if (this.HelperGetConfigValue(key, ref val))
			{
				if (val != null)
				{
					return val;
				}
				// A key that exists but has no value is retried without its last segment:
				// "Speed|3|x" tries "Speed|3", then "Speed", and only then throws.
				int num = key.LastIndexOf("|");
				if (num > 0 && num < key.Length)
				{
					key = key.Substring(0, num);
					return this.InternalGetConfigValue(key);
				}
				throw new LicenseManagerException($"Config value '{key}' does not exist.");
			}
			// A failed lookup throws, with whatever val holds as the message.
			throw new LicenseManagerException(val);
		}

		private string GetConcatenatedString(string key, object[] args)
		{
			if (args.Length > 0)
			{
				// Each argument goes through NativeMethods.ConvertToString and is appended after a
				// pipe; key "Speed" with args that convert to "3" and "x" gives "Speed|3|x".
				string[] array = Array.ConvertAll(args, new Converter<object, string>(NativeMethods.ConvertToString));
				return key + "|" + string.Join("|", array);
			}
			return key;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				this.Destroy();
				GC.SuppressFinalize(this);
				return;
			}
			this.Destroy();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
