/*
 * Checks a license manager that holds no license: its status checks answer false or zero, typed
 * checks return a type's minimum value or null, and bad input throws. Each test makes its manager
 * through Create and disposes it at the end of a using block. The registration test drives a modal
 * WinForms dialog from a timer whose ticks fire while the dialog's message loop runs, fills in the
 * form, and then expects the license check to end with an activation-aborted exception.
 */
using System;
using System.Windows.Forms;
using Valvobex.LicenseManager;
using Xunit;
using Manager = Valvobex.LicenseManager.LicenseManager;

namespace Valvobex.LicenseManager.Tests
{
	public class LicenseManagerTests
	{
		/// <summary>
		/// The GUID in "N" format is 32 hex digits with no dashes, so each call gives a different
		/// name.
		/// </summary>
		private static Manager Create()
		{
			return new Manager("ValvobexLicenseTest-" + Guid.NewGuid().ToString("N"));
		}

		[Fact]
		public void EveryCheckAnswersNotLicensed()
		{
			using (Manager manager = Create())
			{
				Assert.False(manager.IsActivated());
				Assert.False(manager.IsCustomerRegistered());
				Assert.Equal(0, manager.MainRemainingDays);
				Assert.Equal(0, manager.LicenseFileID);
				Assert.False(manager.CheckLicense<bool>("AB1234"));
				manager.ShowLicenseViewer();
			}
		}

		[Fact]
		public void ParameterlessManagerHasItsLock()
		{
			using (Manager manager = new Manager())
			{
				Assert.False(manager.IsActivated());
				Assert.False(manager.CheckLicense<bool>("AB1234"));
			}
		}

		[Fact]
		public void NoTagReadsAsTheCodeSays()
		{
			using (Manager manager = Create())
			{
				// For "AB1234" the numeric types read as their MinValue and string reads as null.
				// DateTime is not handled and throws, and the one-character code "A" throws
				// ArgumentOutOfRangeException where the six-character code does not.
				Assert.Equal(int.MinValue, manager.CheckLicense<int>("AB1234"));
				Assert.Equal(long.MinValue, manager.CheckLicense<long>("AB1234"));
				Assert.Equal(double.MinValue, manager.CheckLicense<double>("AB1234"));
				Assert.Null(manager.CheckLicense<string>("AB1234"));
				Assert.Equal("Unsupported type.", Assert.Throws<LicenseManagerException>(() => manager.CheckLicense<DateTime>("AB1234")).Message);
				Assert.Throws<ArgumentOutOfRangeException>(() => manager.CheckLicense<bool>("A"));
			}
		}

		[Fact]
		public void MissingConfigValueFallsBackToTheBareKey()
		{
			using (Manager manager = Create())
			{
				// The message names only the key "Timeout"; the default 5 and the 1.5 passed after
				// it do not appear in it.
				LicenseManagerException ex = Assert.Throws<LicenseManagerException>(() => manager.GetConfigValue<int>("Timeout", 5, 1.5));
				Assert.Equal("Config value 'Timeout' does not exist.", ex.Message);
			}
		}

		[Fact]
		public void RegistrationKeyAsksForRegistrationThenAborts()
		{
			bool rejectedBadEmail = false;
			bool acceptedForm = false;
			// A Windows Forms timer ticks on the UI thread, so its handler runs while the modal
			// dialog pumps messages; it polls every 200 ms until the dialog is open.
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms["CustomerRegistrationDialog"];
				if (dialog == null)
				{
					return;
				}
				// Stopping first keeps later ticks from filling the form again while the button
				// clicks below run.
				timer.Stop();
				Control Find(string name) => dialog.Controls.Find(name, true)[0];
				Find("textBoxFirstName").Text = "Ada";
				Find("textBoxLastName").Text = "Lovelace";
				Find("textBoxCompany").Text = "Engines Ltd";
				((ComboBox)Find("comboBoxCountry")).SelectedIndex = 0;
				Find("textBoxEmail").Text = "ada@engines";
				((Button)Find("btnRegister")).PerformClick();
				// "ada@engines" has no dot after the @; the address counts as rejected only if the
				// dialog is still open with no result after the click.
				rejectedBadEmail = dialog.Visible && dialog.DialogResult == DialogResult.None;
				Find("textBoxEmail").Text = "ada@engines.example.org";
				((Button)Find("btnRegister")).PerformClick();
				acceptedForm = dialog.DialogResult == DialogResult.OK;
			};
			using (Manager manager = Create())
			{
				timer.Start();
				// "AB0000" opens the registration dialog; even though the form is accepted, the
				// check ends by throwing, and the customer is still not registered afterwards.
				Assert.Throws<LicenseManagerActivationAbortedException>(() => manager.CheckLicense<bool>("AB0000"));
				timer.Dispose();
				Assert.True(rejectedBadEmail);
				Assert.True(acceptedForm);
				Assert.False(manager.IsCustomerRegistered());
			}
		}
	}
}
