/*
 * Exception for a license check that had to pass but was refused. The private CheckLicense in
 * LicenseManager throws it, with the key in its message.
 */
using System;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	[Serializable]
	public class LicenseManagerActivationAbortedException : LicenseManagerException
	{
		public LicenseManagerActivationAbortedException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LicenseManagerActivationAbortedException(string message)
			: base(message)
		{
		}

		public LicenseManagerActivationAbortedException()
		{
		}
	}
}
