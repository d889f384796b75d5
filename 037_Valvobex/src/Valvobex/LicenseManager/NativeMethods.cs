/*
 * Turns any value into text with the invariant culture, independent of the machine's locale.
 */
using System;
using System.Globalization;

namespace Valvobex.LicenseManager
{
	internal static partial class NativeMethods
	{
		public static string ConvertToString(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
