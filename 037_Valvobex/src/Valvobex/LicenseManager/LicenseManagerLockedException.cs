/*
 * Subclass of LicenseManagerException that adds no members, so only its type sets it apart when it
 * is caught.
 */
using System;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	[Serializable]
	public class LicenseManagerLockedException : LicenseManagerException
	{
		public LicenseManagerLockedException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LicenseManagerLockedException(string message)
			: base(message)
		{
		}

		public LicenseManagerLockedException()
		{
		}
	}
}
