// Stand-in for the native licence engine (the unmanaged LicenseHelper class that the mixed-mode
// Valvobex.LicenseManager assembly links in). It holds no key and always refuses: never activated,
// never registered, no licence file ID, no remaining days, no tag for any key, no config value.
using System;
using System.Runtime.InteropServices;

namespace Valvobex.LicenseManager
{
	internal struct LicenseHelper
	{
		private int m_refused;
	}

	internal static unsafe partial class NativeMethods
	{
		public static LicenseHelper* LicenseHelper_Create(string licenseFile, bool A_1)
		{
			LicenseHelper* licenseHelper = (LicenseHelper*)Marshal.AllocHGlobal(sizeof(LicenseHelper));
			*licenseHelper = default(LicenseHelper);
			return licenseHelper;
		}

		public static void LicenseHelper_LicenseHelper(LicenseHelper* licenseHelper)
		{
		}

		public static void delete(LicenseHelper* licenseHelper)
		{
			Marshal.FreeHGlobal((IntPtr)licenseHelper);
		}

		public static int LicenseHelper__GetLicenseFileID(LicenseHelper* licenseHelper)
		{
			return 0;
		}

		public static int LicenseHelper__GetMainRemainingDays(LicenseHelper* licenseHelper)
		{
			return 0;
		}

		public static bool LicenseHelper__IsCustomerRegistered(LicenseHelper* licenseHelper)
		{
			return false;
		}

		public static bool LicenseHelper__IsActivated(LicenseHelper* licenseHelper)
		{
			return false;
		}

		public static void LicenseHelper_SetLanguage(LicenseHelper* licenseHelper, string language)
		{
		}

		public static void LicenseHelper_ShowLicenseViewer(LicenseHelper* licenseHelper)
		{
		}

		public static string LicenseHelper__GetCameras(LicenseHelper* licenseHelper)
		{
			return null;
		}

		public static string LicenseHelper__GetApplications(LicenseHelper* licenseHelper)
		{
			return null;
		}

		/// <summary>Registration is refused: the customer stays unregistered.</summary>
		public static void LicenseHelper_RegisterCustomer(LicenseHelper* licenseHelper, string cameras, string applications)
		{
		}

		/// <summary>Refuses every key: no tag is given.</summary>
		public static bool LicenseHelper_CheckLicense(LicenseHelper* licenseHelper, string key, bool abortOnFail, ref string tag)
		{
			tag = null;
			return false;
		}

		/// <summary>Holds no config values: the call succeeds with no value.</summary>
		public static bool LicenseHelper_GetConfigValue(LicenseHelper* licenseHelper, string key, ref string val)
		{
			val = null;
			return true;
		}
	}
}
