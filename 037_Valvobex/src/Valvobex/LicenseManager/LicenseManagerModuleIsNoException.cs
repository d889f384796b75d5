/*
 * Adds nothing to LicenseManagerException beyond its type, which lets catch blocks tell this
 * failure apart from the others.
 */
using System;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	[Serializable]
	public class LicenseManagerModuleIsNoException : LicenseManagerException
	{
		public LicenseManagerModuleIsNoException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LicenseManagerModuleIsNoException(string message)
			: base(message)
		{
		}

		public LicenseManagerModuleIsNoException()
		{
		}
	}
}
