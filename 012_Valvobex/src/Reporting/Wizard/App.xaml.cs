/*
 * Starts the report wizard application and routes it by command line: some arguments run one
 * maintenance task and exit, others open a rapid or external report window, and the rest start a
 * multi-screen wizard. The wizard's screens share one WizardScreensState. When a screen view model
 * sets IsDone, OnScreenViewModelPropertyChanged passes it to OnScreenDone, which calls
 * PreviousScreen, NextScreen or ShutdownWizard. Those swap the current view model through
 * SwitchScreenViewModel and hook it again through ShowScreen. Creating the wizard starts one
 * background license check, and StartWizard waits for a running check before it shows the login.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine.Extraction;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Login;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.UI.Views;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Wizard.Helpers;
using Valvobex.Reporting.Wizard.ViewModels;

namespace Valvobex.Reporting.Wizard
{
	using System.Diagnostics;

	using Valvobex.Atlas.DocXEngine.Io;
	using Valvobex.Atlas.DocXEngine.Maintenance;
	using Valvobex.Reporting.Common.Helpers;
	using Valvobex.Reporting.Common.Models;
	using System.Windows;
	using System;
	using Valvobex.Atlas.Localization;
	using Valvobex.Atlas.Wpf;
	using Valvobex.Reporting.Common.ViewModels;
	using System.Globalization;
	using System.Reflection;
	using System.Threading;
	using Valvobex.Atlas.Wpf.Common.Threading;
	using Valvobex.Login;
	using Valvobex.Reporting.Common.UI.Views;

	public partial class App
	{
		/// <summary>
		/// Sets the app name, resource assembly and UI assembly fallback before base.OnStartup, so
		/// they are in place before any Startup handler runs. The culture comes from the wizard's
		/// static settings, and an unknown culture name makes the CultureInfo constructor throw
		/// here.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			IOHelpers.AppName = IOHelpers.ValvobexReportStudioStr;
			ResourcesProvider.Assembly = typeof(SelectFilesControl).Assembly;
			UIAssemblies.FallBackAction = () => UIAssemblies.LoadFromTypes(typeof(WizardWindowBase), typeof(SelectFilesControl));

			// replace a tool language with selected one
			var assembly = Assembly.GetAssembly(typeof(AtlasLocalization));
			LanguageManager.AddResourceAssembly(assembly);
			LanguageManager.Culture = new CultureInfo(StateWizardViewModel.StaticSettings.Language);

			// Subscribing before base.OnStartup means exceptions raised on the UI dispatcher by
			// startup handlers are also caught.
			Current.DispatcherUnhandledException += AppDispatcherUnhandledException;
			base.OnStartup(e);
		}

		/// <summary>
		/// Logs the exception and shows an error notification with its type name and message.
		/// Handled is set even when Exception is null, so the application keeps running instead of
		/// terminating.
		/// </summary>
		private void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			if (e.Exception != null)
			{
				Log.Exception(e.Exception);
				NotificationsViewModel.Add(string.Format(LT.T("Wizard_UnhandledExceptionX"), e.Exception.GetType().Name + ": " + e.Exception.Message), NotificationType.Error);
			}

			e.Handled = true;
		}

		/// <summary>
		/// args[0] is the executable path, so the verb or file path is args[1]. A rapid report
		/// detected from the arguments takes precedence over any verb, and with no extra argument
		/// the wizard starts with external extracting on. Example: "app.exe merge C:\a.docx"
		/// reaches DoMerge with "C:\a.docx".
		/// </summary>
		private void App_OnStartup(object sender, StartupEventArgs e)
		{
			var args = Environment.GetCommandLineArgs();
			int argsCount = args.Count();
			var rapidReport = RapidReportData.FromCommandLine(args);

			if (rapidReport.IsRapidReport)
			{
				new RapidReportViewModel().Show();
			}
			else if (argsCount >= 2)
			{
				// Verb matches are exact and case-sensitive, so "State" falls through to the
				// file-path or unknown-parameter branch.
				if (args[1] == "toolsreport")
				{
					new ExternalReportViewModel().Show();
				}
				else if (args[1] == "collectsupport")
				{
					// Maintenance verbs do their work synchronously on the UI thread, then exit
					// with code 0 without showing any window.
					SupportHelpers.CreateSupportPackage();
					Application.Current.Shutdown(0);
				}
				else if (args[1] == "ensuretemplates")
				{
					TemplateHelpers.EnsureDocXTemplates();
					Application.Current.Shutdown(0);
				}
				else if (args[1] == "showbusy")
				{
					ShowBusyWindow();
				}
				else if (args[1] == "state")
				{
					StartWizard();
				}
				else if (args[1] == "qwerty" || args[1] == "externalstate")
				{
					// The "state" branch and this one start the wizard the same way, because
					// externalExtracting already defaults to true.
					StartWizard(true);
				}
				else if (args[1] == "merge" && args.Length >= 3)
				{
					// The length check above guarantees index 2 exists, so docxPath is the third
					// argument as given.
					var docxPath = args.ElementAtOrDefault(2);
					DoMerge(docxPath);
				}
				else if (args[1] == typeof(ExternalStateExtractor).Name && argsCount >= 3)
				{
					ExternalStateExtractor.ExtractProcess(args[2]);
					Application.Current.Shutdown(0);
				}
				else if (args[1].Contains("VALVOBEX_CreateTemplatesResource"))
				{
					TemplateHelpers.CompressDocXTemplates();
					Application.Current.Shutdown(0);
				}
				else if (args[1] != null && args[1].Length > 1 && File.Exists(args[1].Replace("\"", "").Trim()))
				{
					var path = args[1].Replace("\"", "").Trim();
					string ext = Path.GetExtension(path).ToLowerInvariant();

					if (string.Equals(ext, ".rss") || string.Equals(ext, ".docx"))
					{
						// .rss and .docx files open as a saved session; .dotx files are passed as
						// a template to analyse.
						StartWizard(true, null, path);
					}
					else if (string.Equals(ext, ".dotx"))
					{
						StartWizard(true, path, null);
					}
					else
					{
						Log.Message("Unknown file type provided (" + args[1] + "), shutting wizard down...");
						Application.Current.Shutdown(0);
					}
				}
				else
				{
					// Unknown verbs are logged and the application exits with code 0, the same
					// code as a successful task.
					Log.Message("Unknown command line parameter (" + args[1] + "), shutting wizard down...");
					Application.Current.Shutdown(0);
				}
			}
			else
			{
				StartWizard();
			}
		}

		private void ShowBusyWindow(string message = null)
		{
			// Only shows the working window; the message argument is not passed on.
			new WorkingViewModel().ResolveWindow().Show();
		}

		/// <summary>
		/// Builds the screen state and wizard view model (which also starts the license check),
		/// then runs afterLogon, either at once or after a successful login. In afterLogon, a
		/// session path wins when both paths are given. With neither path, NextScreen runs with
		/// keepWizard so the wizard just created is kept rather than replaced.
		/// </summary>
		private void StartWizard(bool externalExtracting = true, string templatePath = null, string sessionPath = null)
		{
			var wizardScreenState = new WizardScreensState();
			var wizardVM = CreateWizard(wizardScreenState, externalExtracting);

			Action afterLogon = () =>
				{
					if (templatePath == null && sessionPath == null)
					{
						NextScreen(wizardScreenState, true);
					}
					else if (!string.IsNullOrWhiteSpace(sessionPath))
					{
						LoadSession(wizardScreenState, sessionPath);
					}
					else if (!string.IsNullOrWhiteSpace(templatePath))
					{
						LoadTemplate(wizardScreenState, templatePath);
					}
				};

			// The login path runs when the saved settings are not logged in or recorded a login
			// error. It logs out first, then polls every 100 ms until the background license check
			// no longer marks itself as running.
			if (!wizardVM.Settings.IsLoggedIn || wizardVM.Settings.IsLogInError)
			{
				LoginManager.Logout();

				// make sure only one license check in mono time
				while (true)
				{
					lock (licenseLocker)
					{
						if (!isLicenseBeingChecked)
						{
							break;
						}
					}

					Thread.Sleep(100);
				}
				
				// isLoginProcessed lets only the first LoginChanged event act; the handler stays
				// subscribed, but later events return at once.
				bool isLoginProcessed = false;
				LoginManager.LoginTheme = LoginThemes.SFO;
				LoginManager.LoginChanged += (o, e) =>
					{
						if (isLoginProcessed)
						{
							return;
						}
						isLoginProcessed = true;
						Valvobex.Atlas.Wpf.Common.Threading.Run.BlockingDispatched(() =>
						{
							// Neither logged in nor in error means the login was abandoned, so the
							// app exits. A login error still opens the wizard, with IsLogInError
							// recorded.
							if (!e.IsLoggedIn && !e.LogInError)
							{
								Application.Current.Shutdown();
								return;
							}

							var firstName = e.FirstName ?? "";
							var lastName = e.LastName ?? "";
							// Null name parts become empty, so a first name "Ann" with no last
							// name gives "Ann" after Trim.
							wizardVM.Settings.UserName = (firstName + " " + lastName).Trim();
							wizardVM.Settings.IsLoggedIn = e.IsLoggedIn;
							wizardVM.Settings.IsLogInError = e.LogInError;
							afterLogon();
						});
					};

				LoginManager.Check();
			}
			else
			{
				afterLogon();
			}
		}

		/// <summary>
		/// Guards isLicenseBeingChecked, which the background check sets and clears and StartWizard
		/// reads while it waits.
		/// </summary>
		static readonly object licenseLocker = new object();
		static bool isLicenseBeingChecked;

		/// <summary>
		/// When a wizard view model already exists, it is detached from the screen state and its
		/// load delegate, and its demo and licensed flags carry over. Otherwise the flags come from
		/// wizardLicense, which stays Invalid until the first check finishes, so both start false.
		/// Demo counts as licensed.
		/// </summary>
		internal static StateWizardViewModel CreateWizard(WizardScreensState screenState, bool useExternalExtracting = true)
		{
			var isDemoMode = false;
			var isLicensed = false;

			if (screenState.WizardViewModel != null)
			{
				screenState.WizardViewModel.WizardScreenState = null;
				screenState.WizardViewModel.LoadSessionImplementation = null;
				isDemoMode = screenState.WizardViewModel.IsDemoMode;
				isLicensed = screenState.WizardViewModel.IsLicensed;
			}
			else
			{
				isDemoMode = wizardLicense == Valvobex.LicenseCheck.Checker.LicenseResult.Demo;
				isLicensed = wizardLicense == Valvobex.LicenseCheck.Checker.LicenseResult.Demo || wizardLicense == Valvobex.LicenseCheck.Checker.LicenseResult.Valid;
			}

			var wizardVM = new StateWizardViewModel()
				{
					UseExternalExtracting = useExternalExtracting,
					IsInWizardMode = true,
					WizardScreenState = screenState,
					LoadSessionImplementation = () => LoadSession(screenState),
					IsDemoMode = isDemoMode,
					IsLicensed = isLicensed
				};
			screenState.WizardViewModel = wizardVM;

			// CheckLicense does nothing after the first call unless forced, so recreating the
			// wizard between screens does not start another check.
			CheckLicense(screenState);
			return wizardVM;
		}
		static bool wasLicenseChecked;
		/// <summary>
		/// Holds the last license result; Invalid until a background check stores its answer.
		/// </summary>
		static Valvobex.LicenseCheck.Checker.LicenseResult wizardLicense = Valvobex.LicenseCheck.Checker.LicenseResult.Invalid;
		/// <summary>
		/// wasLicenseChecked is set before the background work starts, so calls made while a check
		/// runs do not start a second one. The result goes to the static field, then is applied on
		/// the dispatcher to whichever wizard view model the screen state holds at that moment.
		/// </summary>
		internal static void CheckLicense(WizardScreensState screenState, bool force = false)
		{
			if (!wasLicenseChecked || force)
			{
				wasLicenseChecked = true;
				Valvobex.Atlas.Wpf.Common.Threading.Run.Background(() =>
					{
						lock (licenseLocker)
						{
							isLicenseBeingChecked = true;
						}

						wizardLicense = Valvobex.LicenseCheck.Checker.GetLicense(int.MaxValue, null);
						lock (licenseLocker)
						{
							isLicenseBeingChecked = false;
						}

						Valvobex.Atlas.Wpf.Common.Threading.Run.Dispatched(() =>
							{
								var wizardVM = screenState.WizardViewModel;
								wizardVM.IsDemoMode = wizardLicense == Valvobex.LicenseCheck.Checker.LicenseResult.Demo;
								wizardVM.IsLicensed = wizardLicense == Valvobex.LicenseCheck.Checker.LicenseResult.Demo || wizardLicense == Valvobex.LicenseCheck.Checker.LicenseResult.Valid;
							});
					});
			}
		}

		static ICommand showLicenseInfoCommand;
		public static ICommand ShowLicenseInfoCommand
		{
			get
			{
				// Built lazily on the first get and cached, so every later get returns the same
				// command instance.
				return showLicenseInfoCommand ?? (showLicenseInfoCommand = new DelegateCommand(Valvobex.LicenseCheck.Checker.ShowLicenseViewer));
			}
		}

		public static ICommand CheckLicenseCommand
		{
			get
			{
				// A new command is built on each get, unlike the cached commands below. It can run
				// only while a wizard exists that is unlicensed or in demo mode; a menu item asks
				// before its parameter (the screen state) is bound, and gets false then.
				return new DelegateCommand<WizardScreensState>(
					x => CheckLicense(x, true),
					x => x != null && x.WizardViewModel != null && (!x.WizardViewModel.IsLicensed || x.WizardViewModel.IsDemoMode));
			}
		}

		static ICommand valvobexStoreCommand;
		public static ICommand ValvobexStoreCommand
		{
			get
			{
				return valvobexStoreCommand ?? (valvobexStoreCommand = new DelegateCommand(ValvobexStore));
			}
		}
		/// <summary>
		/// Opens the store page through the shell's default handler.
		/// </summary>
		static void ValvobexStore()
		{
			Process.Start("http://support.vendor.example/store");
		}

		static ICommand valvobexSupportCenterCommand;
		public static ICommand ValvobexSupportCenterCommand
		{
			get
			{
				return valvobexSupportCenterCommand ?? (valvobexSupportCenterCommand = new DelegateCommand(ValvobexSupportCenter));
			}
		}
		public static void ValvobexSupportCenter()
		{
			// Shows the support center view as a modal dialog, so the call returns only when that
			// view closes.
			View<ValvobexSupportCenterView>.Modal();
		}

		static ICommand checkForUpdateCommand;
		public static ICommand CheckForUpdateCommand
		{
			get
			{
				return checkForUpdateCommand ?? (checkForUpdateCommand = new DelegateCommand(CheckForUpdate));
			}
		}
		/// <summary>
		/// A failure in opening the update dialog is only logged; nothing is shown to the user.
		/// </summary>
		static void CheckForUpdate()
		{
			Log.Message("Checking for update");
			try
			{
				var vm = new SoftwareUpdateViewModel();
				vm.Title = LT.T("Common_CheckForUpdate_Title");
				vm.ResolveDialog();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		static ICommand valvobexAboutCommand;
		public static ICommand ValvobexAboutCommand
		{
			get
			{
				return valvobexAboutCommand ?? (valvobexAboutCommand = new DelegateCommand(About));
			}
		}
		public static void About()
		{
			try
			{
				var vm = new AboutViewModel();
				vm.Title = LT.T("Dialog_About_Report_Studio");
				// The product name is the app name that OnStartup set.
				vm.ProductName = IOHelpers.AppName;
				vm.ResolveDialog();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		static ICommand onlineDocumentationCommand;
		public static ICommand OnlineDocumentationCommand
		{
			get
			{
				return onlineDocumentationCommand ?? (onlineDocumentationCommand = new DelegateCommand(OnlineDocumentation));
			}
		}
		static void OnlineDocumentation()
		{
			try
			{
				var file = DocumentationHelpers.OnlineDocumentationPath();
				Process.Start(file);
			}
			catch (Exception exception)
			{
				Log.Exception(exception, "OnlineDocumentation");
			}
		}

		static ICommand offlineDocumentationCommand;
		public static ICommand OfflineDocumentationCommand
		{
			get
			{
				return offlineDocumentationCommand ?? (offlineDocumentationCommand = new DelegateCommand(OfflineDocumentation));
			}
		}
		/// <summary>
		/// Does nothing when no offline documentation path is found; failures from the helper or
		/// the shell are only logged.
		/// </summary>
		static void OfflineDocumentation()
		{
			try
			{
				var file = DocumentationHelpers.OfflineDocumentationPath();
				if (!string.IsNullOrEmpty(file))
				{
					Process.Start(file);
				}
			}
			catch (Exception exception)
			{
				Log.Exception(exception, "OfflineDocumentation");
			}
		}

		/// <summary>
		/// Acts only while the wizard is still on DefineWork; on any other screen the template is
		/// ignored. The screen is switched and shown before AnalyseTemplate, so the window exists
		/// while the analysis runs.
		/// </summary>
		internal static void LoadTemplate(WizardScreensState screenState, string templateFilePath)
		{
			switch (screenState.CurrentScreen)
			{
				case WizardScreens.DefineWork:
					{
						if (screenState.WizardViewModel == null)
						{
							CreateWizard(screenState);
						}
						SwitchScreenViewModel(screenState, screenState.WizardViewModel, WizardScreens.ConfigurePlaceholders);
						ShowScreen(screenState);
						screenState.WizardViewModel.AnalyseTemplate(templateFilePath);
						break;
					}
			}
		}

		/// <summary>
		/// A null path is passed straight to the view model's LoadSession, which is what the
		/// LoadSessionImplementation delegate does. A failed load on DefineWork shuts the wizard
		/// down; on SelectTemplate it leaves that screen open. On any other screen, only the
		/// session load happens.
		/// </summary>
		internal static void LoadSession(WizardScreensState screenState, string reportSessionFilePath = null)
		{
			if (screenState.WizardViewModel == null)
			{
				CreateWizard(screenState);
			}
			var success = screenState.WizardViewModel.LoadSession(reportSessionFilePath);
			var showScreen = false;
			switch (screenState.CurrentScreen)
			{
				case WizardScreens.DefineWork:
					if (success)
					{
						SwitchScreenViewModel(screenState, screenState.WizardViewModel, WizardScreens.ConfigurePlaceholders);
						showScreen = true;
					}
					else
					{
						ShutdownWizard();
					}
					break;
				case WizardScreens.SelectTemplate:
					if (success)
					{
						var currentViewModel = screenState.CurrentViewModel as SelectTemplateViewModel;
						if (currentViewModel != null)
						{
							// The handler is removed before IsDone is set, so setting it does not
							// reach OnScreenDone and NextScreen while this method switches screens
							// itself.
							currentViewModel.PropertyChanged -= OnScreenViewModelPropertyChanged;
							currentViewModel.IsDone = true;
						}

						SwitchScreenViewModel(screenState, screenState.WizardViewModel, WizardScreens.ConfigurePlaceholders);
						showScreen = true;
					}
					break;
			}

			if (showScreen)
			{
				ShowScreen(screenState);
			}
		}

		/// <summary>
		/// Going back is possible only from ConfigurePlaceholders. Settings are stored before
		/// CreateWizard replaces and detaches the current view model, and the new one keeps its
		/// extracting mode and license flags.
		/// </summary>
		internal static void PreviousScreen(WizardScreensState screenState)
		{
			var showScreen = false;
			switch (screenState.CurrentScreen)
			{
				case WizardScreens.ConfigurePlaceholders:
					screenState.WizardViewModel.StoreSettings();
					CreateWizard(screenState, screenState.WizardViewModel.UseExternalExtracting);
					TemplateHelpers.EnsureDocXTemplates();
					SwitchScreenViewModel(screenState, new WizardSelectTemplateViewModel(screenState.WizardViewModel), WizardScreens.SelectTemplate);
					showScreen = true;
					break;
				case WizardScreens.DefineWork:
					break;
				case WizardScreens.SelectTemplate:
					break;
			}

			if (showScreen)
			{
				ShowScreen(screenState);
			}
		}

		/// <summary>
		/// Moves the wizard forward by one screen: DefineWork leads to SelectTemplate, and
		/// SelectTemplate leads to ConfigurePlaceholders. On ConfigurePlaceholders, the app closes
		/// only when CloseWhenGenerated is set.
		/// </summary>
		internal static void NextScreen(WizardScreensState screenState, bool keepWizard = false)
		{
			var showScreen = false;
			Action delayedAction = null;

			switch (screenState.CurrentScreen)
			{
				case WizardScreens.DefineWork:
					if (!keepWizard)
					{
						CreateWizard(screenState, screenState.WizardViewModel.UseExternalExtracting);
					}

					TemplateHelpers.EnsureDocXTemplates();
					UpdateHelper.CopyUpdateFileToProgramData();
					SwitchScreenViewModel(screenState, new WizardSelectTemplateViewModel(screenState.WizardViewModel), WizardScreens.SelectTemplate);
					showScreen = true;
					break;
				case WizardScreens.SelectTemplate:
					var currentVM = (SelectTemplateViewModel)screenState.CurrentViewModel;

					// The wizard shuts down unless OK was chosen and the browsed file, or failing
					// that the selected template's file, exists.
					if (!currentVM.OkSelected || (!File.Exists(currentVM.BrowsedPath) && (currentVM.Selected == null || !File.Exists(currentVM.Selected.DocumentPath))))
					{
						ShutdownWizard();
					}
					else
					{
						// The browsed path is preferred. With BrowsedPath null and a selected
						// template whose file exists, that template's DocumentPath is used.
						var templatePath = currentVM.BrowsedPath ?? currentVM.Selected.DocumentPath;
						SwitchScreenViewModel(screenState, screenState.WizardViewModel, WizardScreens.ConfigurePlaceholders);
						showScreen = true;
						// Analysis is deferred until after ShowScreen, so the placeholders screen
						// is hooked and visible before analysis starts.
						delayedAction = () => screenState.WizardViewModel.AnalyseTemplate(templatePath);
					}
					break;
				case WizardScreens.ConfigurePlaceholders:
					if (screenState.WizardViewModel != null && screenState.WizardViewModel.Settings != null)
					{
						var closeWhenGenerated = screenState.WizardViewModel.Settings.CloseWhenGenerated;
						if (closeWhenGenerated)
						{
							ShutdownWizard();
						}
					}
					break;
			}

			if (showScreen)
			{
				ShowScreen(screenState);
			}

			if (delayedAction != null)
			{
				delayedAction();
			}
		}

		/// <summary>
		/// Unhooks the old view model and clears its link to the state. The done and request flags
		/// are reset because the wizard view model is reused across screens, and a stale
		/// NextRequested would otherwise carry over. Hooking the new view model is left to
		/// ShowScreen.
		/// </summary>
		private static void SwitchScreenViewModel(WizardScreensState screenState, ScreenViewModel newViewModel, WizardScreens newScreen)
		{
			if (screenState.CurrentViewModel != null)
			{
				screenState.CurrentViewModel.PropertyChanged -= OnScreenViewModelPropertyChanged;
				screenState.CurrentViewModel.WizardScreenState = null;
			}

			newViewModel.IsDone = false;
			newViewModel.PreviousRequested = false;
			newViewModel.NextRequested = false;
			screenState.CurrentViewModel = newViewModel;
			newViewModel.WizardScreenState = screenState;
			screenState.CurrentScreen = newScreen;
		}

		/// <summary>
		/// Subscribes the current screen to IsDone changes. The window is created only once with
		/// the shared state as its DataContext, so later calls only add the subscription.
		/// </summary>
		private static void ShowScreen(WizardScreensState screenState)
		{
			var currentVM = screenState.CurrentViewModel;
			currentVM.PropertyChanged += OnScreenViewModelPropertyChanged;

			if (window == null)
			{
				window = new WizardWindow
					{
						DataContext = screenState,
					};
				window.Show();
			}
		}

		private static void OnScreenViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only IsDone changes matter. The name comes from an expression, so it follows a
			// rename of the property.
			if (!string.Equals(e.PropertyName, StaticReflection.GetMemberName<Valvobex.Atlas.Wpf.UI.ViewModels.BaseDialogViewModel>(x => x.IsDone)))
			{
				return;
			}

			var screenViewModel = sender as ScreenViewModel;
			if (screenViewModel != null && screenViewModel.IsDone)
			{
				// Unsubscribing first means each screen is handled at most once, even if IsDone is
				// raised again.
				screenViewModel.PropertyChanged -= OnScreenViewModelPropertyChanged;
				OnScreenDone(screenViewModel);
			}
		}

		/// <summary>
		/// A back request wins over a forward request; a screen done with neither, such as a
		/// cancel, closes the wizard.
		/// </summary>
		private static void OnScreenDone(ScreenViewModel screenViewModel)
		{
			if (screenViewModel.PreviousRequested)
			{
				PreviousScreen(screenViewModel.WizardScreenState);
			}
			else if (screenViewModel.NextRequested)
			{
				NextScreen(screenViewModel.WizardScreenState);
			}
			else
			{
				ShutdownWizard();
			}
		}

		static bool isShuttingDown;
		static WizardWindow window;

		/// <summary>
		/// The flag makes Shutdown run once even when several screens or handlers ask for it.
		/// </summary>
		private static void ShutdownWizard()
		{
			if (isShuttingDown)
			{
				return;
			}

			isShuttingDown = true;
			Application.Current.Shutdown(0);
		}

		/// <summary>
		/// Merges only when the file exists and is not locked, and exits with code 0 in both cases.
		/// </summary>
		void DoMerge(string docxPath)
		{
			var logHead = GetType().Name + ": DoMerge: ";
			var exists = PackageHelpers.CheckIfExistsAndNotLocked(logHead, docxPath, false);
			if (exists)
			{
				Merger.MergeDocX(docxPath, null);
			}

			Application.Current.Shutdown(0);
		}
	}
}
