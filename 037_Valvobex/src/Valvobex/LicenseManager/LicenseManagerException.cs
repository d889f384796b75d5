/*
 * Base of the license manager's exceptions. It is thrown directly for failed or missing config
 * lookups and for unsupported result types.
 */
using System;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	[Serializable]
	public class LicenseManagerException : ApplicationException
	{
		public LicenseManagerException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LicenseManagerException(string message)
			: base(message)
		{
		}

		public LicenseManagerException()
		{
		}
	}
}
