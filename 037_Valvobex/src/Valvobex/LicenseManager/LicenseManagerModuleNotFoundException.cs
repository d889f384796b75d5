/*
 * Carries only a message and an optional inner exception, as its base does; its type alone tells
 * it apart in catch clauses.
 */
using System;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	[Serializable]
	public class LicenseManagerModuleNotFoundException : LicenseManagerException
	{
		public LicenseManagerModuleNotFoundException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LicenseManagerModuleNotFoundException(string message)
			: base(message)
		{
		}

		public LicenseManagerModuleNotFoundException()
		{
		}
	}
}
