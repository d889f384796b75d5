/*
 * A disposable license service contract: license file data, registration and activation checks,
 * and typed license and configuration lookups by key.
 */
using System;

namespace Valvobex.LicenseManager
{
	public interface ILicenseManager : IDisposable
	{
		int LicenseFileID { get; }

		int MainRemainingDays { get; }

		void ShowLicenseViewer();

		bool IsCustomerRegistered();

		bool IsActivated();

		T CheckLicense<T>(string key, params object[] args);

		T GetConfigValue<T>(string key, params object[] args);
	}
}
