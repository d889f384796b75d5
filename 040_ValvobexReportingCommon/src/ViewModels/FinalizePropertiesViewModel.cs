/*
 * Backs two dialogs: an editor for an ordered list of label/content report properties and a pop-up
 * that shows timed notifications. FinalizePropertiesViewModel keeps the list in a lazily created
 * UserPropertiesModel and edits it through commands. It reads and writes the list as a text file
 * of "Label = Content" lines, and on Ok it checks the labels before writing choices into the
 * shared WizardSettings. NotificationsViewModel is one instance reached through Current. Add
 * queues a message, shows it on the UI dispatcher and starts a single polling loop that drops
 * expired messages and closes the window once none remain.
 */
namespace Valvobex.Reporting.Common.ViewModels
{
    using Atlas.DocXEngine;
    using Atlas.Wpf.Common.Commands;
    using Atlas.Wpf.Common.Extensions;
    using Atlas.Wpf.UI.ViewModels;
    using Valvobex.Reporting.Common.Extensions;
    using Valvobex.Reporting.Common.Helpers;
    using Valvobex.Reporting.Common.Models;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// The WizardSettings passed in is read by Reset and written by Ok, Import and Export. Only
    /// Reset and its command test it for null, so the other paths need a non-null instance.
    /// </summary>
    public class FinalizePropertiesViewModel : BaseDialogViewModel, IReportPropertiesViewModel
    {
        /// <summary>
        /// Localized file name suggested by both the open and save dialogs, used together with the
        /// .txt filter below.
        /// </summary>
        private string ReportPropertiesFile = LT.T("Report_Properties_DefaultFileName");
        private const string ReportPropertiesExtension = ".txt";

        private bool isFinalizingReport;
        private WizardSettings wizardSettings;
        private UserPropertiesModel model;
        private string okCountDown;
        private bool useAsDefault;
        private bool doNotAskAgain;
        private ICommand resetCommand;
        private ICommand importCommand;
        private ICommand exportCommand;
        private ICommand addCommand;
        private ICommand removeCommand;
        private ICommand moveUpCommand;
        private ICommand moveDownCommand;

        /// <summary>
        /// isFinalizingReport is only stored and exposed through IsFinalizingReport; it defaults to
        /// true.
        /// </summary>
        public FinalizePropertiesViewModel(WizardSettings wizardSettings, bool isFinalizingReport = true)
        {
            this.wizardSettings = wizardSettings;
            this.isFinalizingReport = isFinalizingReport;
        }

        public bool IsFinalizingReport
        {
            get
            {
                return isFinalizingReport;
            }
        }

        protected override void Ok()
        {
            // Collected properties must follow ALM rule to.
            // - Do not allow whitespace
            // - No label can be empty
            // - Keep the list of labels unique
            if (Model.Properties.Any(x => string.IsNullOrWhiteSpace(x.Label)))
            {
                NotificationsViewModel.Add(LT.T("Report_Properties_MustHaveNonEmptyLabels"), Models.NotificationType.Warning);
                return;
            }

            // validate if labels are unique?
            foreach (var entry in Model.Properties.ToList())
            {
                // Counts every label equal to this one ignoring case, the entry itself included,
                // so a count above 1 means a duplicate. For example, "Rev" and "rev" give 2, a
                // warning is shown, and base.Ok is not reached. Each entry rescans the whole list.
                var found = Model.Properties.Where(x => string.Equals(x.Label, entry.Label, StringComparison.InvariantCultureIgnoreCase)).ToList();
                if (found.Count > 1)
                {
                    NotificationsViewModel.Add(LT.T("Report_Properties_MustHaveUniqueLabels"), Models.NotificationType.Warning);
                    return;
                }
            }

            // Both flags are applied only after validation passed, so a rejected Ok leaves
            // WizardSettings untouched.
            if (DoNotAskAgain)
            {
                // Set wizardSettings do not show again
                wizardSettings.DoNotShowReportProperties = true;
            }

            if (UseAsDefault)
            {
                // The previous defaults are replaced, not merged. VALVOBEX_ReportName entries are
                // left out because Reset carries the current one over on its own. Each stored
                // entry is a clone with IsSelected cleared, so no selection state is saved.
                wizardSettings.UseDefaultReportProperties = true;

                // Save the current collected list to the defaults
                wizardSettings.DefaultProperties.Clear();
                foreach (var p in Model.Properties.Where(x => !string.Equals(x.Label, "VALVOBEX_ReportName", StringComparison.InvariantCultureIgnoreCase)))
                {
                    var np = (UserProperty)p.Clone();
                    np.IsSelected = false;
                    wizardSettings.DefaultProperties.Add(np);
                }
            }
            // Reached only when every label is non-blank and unique; the early returns above skip
            // it.
            base.Ok();
        }

        protected override void Cancel()
        {
            // A caller reading ReportProperties after Cancel sees an empty list rather than the
            // edited one.
            Model.Properties.Clear();
            base.Cancel();
        }
       
        private void Add()
        {
            // The new entry gets the localized placeholder label and is not selected. Adding two
            // without renaming one gives duplicate labels, which Ok then rejects.
            Model.Properties.Add(new UserProperty
            {
                Label = LT.T("Report_Properties_DefaultLabel"),
                Content = LT.T("Report_Properties_DefaultValue")
            });
        }

        private void Remove()
        {
            var selected = Model.Selected;

            if (selected == null) return;

            if (Model.Properties.Contains(selected))
            {
                // The index is taken before removal so the entry that slides into that slot can be
                // selected. With three items, removing index 1 selects the old third item, now at
                // index 1. Removing index 2 leaves index 2 past the end, so the first item is
                // selected instead.
                var ind = Model.Properties.IndexOf(selected);

                Model.Properties.Remove(selected);

                // Select a new entry close to current entry
                if (ind <= Model.Properties.Count - 1)
                {
                    var newSelected = Model.Properties[ind];
                    Model.Selected = newSelected;
                    return;
                }
                if (Model.Properties.Any())
                {
                    Model.Selected = Model.Properties.First();
                }
            }
        }

        private void Reset()
        {
            // With no saved defaults Reset does nothing, so the current list is kept.
            if (wizardSettings != null && wizardSettings.DefaultProperties != null && wizardSettings.DefaultProperties.Count > 0)
            {
                // The current report-name entry is remembered before Clear so it can survive the
                // reset.
                var oldReportNameTag = Model.Properties.Where(x => string.Equals(x.Label, "VALVOBEX_ReportName", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                Model.Properties.Clear();

                foreach (UserProperty oldProp in wizardSettings.DefaultProperties)
                {
                    var newProp = oldProp.CloneTyped();
                    newProp.IsSelected = false;
                    Model.Properties.Add(newProp);
                }

                var currentReportNameTag = Model.Properties.Where(x => string.Equals(x.Label, "VALVOBEX_ReportName", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                // Defaults saved by Ok never hold a report-name entry, so the old one is appended
                // at the end of the restored list.
                if ((currentReportNameTag == null) && (oldReportNameTag != null))
                {
                    Model.Properties.Add(oldReportNameTag);
                }
            }
        }

        private void Import()
        {
            // Null means the user cancelled the dialog, and nothing changes.
            var file = BrowseHelpers.BrowseForFile(ReportPropertiesFile, new[] { ReportPropertiesExtension }, wizardSettings.LastReportPropertiesBrowsingPath);

            if (file == null) return;

            // Stays true unless the whole try block completes, so any exception leads to the
            // failure message.
            var fail = true;

            var newEntries = new List<UserProperty>();

            // Try to read properties
            try
            {
                using (StreamReader reader = File.OpenText(file))
                {
                    string line;

                    // Read header which must be first line in file
                    line = reader.ReadLine();
                    // An empty file makes ReadLine return null, so Trim throws and the failure
                    // message is shown. A first line without the header skips the loop, and the
                    // import succeeds with no entries.
                    if (line.Trim().Contains("VALVOBEX Report Properties"))
                    {
                        // Read until EOF or empty line
                        while (!reader.EndOfStream)
                        {
                            // Read line, likely on format Key = Value
                            line = reader.ReadLine();
                            // Blank lines are skipped rather than ending the read, so entries
                            // after them are still imported.
                            if (!String.IsNullOrWhiteSpace(line))
                            {
                                // Split string around '=' character
                                int separationIndex = line.IndexOf('=');

                                // Okay to consume line if it contains a separator and is not on format "= Value"
                                if (separationIndex >= 1)
                                {
                                    string keyUnformatted = line.Substring(0, separationIndex);
                                    // Splits at the first '=' only. "Project = Alpha=2" gives key
                                    // "Project" and value "Alpha=2". A line with no '=' or one
                                    // that starts with '=' gives an index below 1 and is ignored.
                                    string valueUnformatted = line.Substring(separationIndex + 1);

                                    // Trim whitespace around Key and Value
                                    string key = keyUnformatted.Trim();
                                    string value = valueUnformatted.Trim();

                                    // Add to imported entries
                                    newEntries.Add(new UserProperty { Label = key, Content = value });
                                }
                            }
                        }
                    }
                }

                fail = false;
            }
            catch (Exception ex)
            {
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(ex);
            }

            // On failure nothing is merged and the browse path is not saved.
            if (fail)
            {
                _ = MessageBox.Show(LT.T("Report_Properties_FailedToReadFile"));
                return;
            }

            // Compare imported entries to current list
            foreach (var property in newEntries)
            {
                // This match is case-sensitive, unlike the checks in Ok. A file label "rev" next
                // to an existing "Rev" is appended as a new entry, and Ok will then report the
                // pair as duplicates.
                var found = Model.Properties.Where(x => string.Equals(x.Label, property.Label)).FirstOrDefault();

                if (found == null)
                {
                    // No previous entry found, add to list
                    Model.Properties.Add(property);
                }
                else
                {
                    // Prioritize new values
                    found.Content = property.Content;
                }
            }

            // Save last location
            wizardSettings.LastReportPropertiesBrowsingPath = new FileInfo(file).DirectoryName;
        }

        private void Export()
        {
            // Null means the user cancelled the save dialog.
            var file = BrowseHelpers.SaveDialog(ReportPropertiesFile, new[] { ReportPropertiesExtension }, wizardSettings.LastReportPropertiesBrowsingPath);

            if (file == null) return;

            var fail = true;

            // Try to save properties
            try
            {
                // File.Create truncates an existing file, so the export replaces it rather than
                // appending.
                using (var stream = File.Create(file))
                using (var writer = new StreamWriter(stream))
                {
                    // Write header, must be first line in file
                    writer.WriteLine("VALVOBEX Report Properties");

                    // Write entries next
                    foreach (var prop in Model.Properties)
                    {
                        // Import trims both sides and splits at the first '=', so a label
                        // containing '=' is read back split at that character.
                        writer.WriteLine($"{prop.Label} = {prop.Content}");
                    }
                }

                fail = false;
            }
            catch (Exception ex)
            {
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(ex);
            }

            if (fail)
            {
                _ = MessageBox.Show(LT.T("Report_Properties_FailedToWriteFile"));
            }
        }

        public UserPropertiesModel Model
        {
            // Created on first access, so every command and the interface members share one model
            // instance.
            get { return model ?? (model = new UserPropertiesModel()); }
        }

        #region Bindables
        public string OkCountDown
        {
            get
            {
                // Falls back to the localized OK text until a value is set.
                return okCountDown ?? (okCountDown = LT.T("Common_OK"));
            }
            set
            {
                // Raises the change notification only when the value really changes; the two bool
                // setters below do the same.
                if (string.Equals(okCountDown, value)) return;
                okCountDown = value;
                OnPropertyChanged(() => OkCountDown);
            }
        }

        public bool UseAsDefault
        {
            get { return useAsDefault; }
            set
            {
                if (useAsDefault == value) return;
                useAsDefault = value;
                OnPropertyChanged(() => UseAsDefault);
            }
        }

        public bool DoNotAskAgain
        {
            get { return doNotAskAgain; }
            set
            {
                if (doNotAskAgain == value) return;
                doNotAskAgain = value;
                OnPropertyChanged(() => DoNotAskAgain);
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                // Enabled only when the list is non-empty and saved defaults exist. ListenOn is
                // given Properties.Count, the part of this condition that changes while the dialog
                // is open.
                return resetCommand ?? (resetCommand = new DelegateCommand(Reset, () => Model.Properties.Count > 0 && wizardSettings != null && wizardSettings.DefaultProperties != null && wizardSettings.DefaultProperties.Count > 0).ListenOn(Model.Properties, x => x.Count));
            }
        }

        public ICommand ImportCommand
        {
            get { return importCommand ?? (importCommand = new DelegateCommand(Import)); }
        }

        public ICommand ExportCommand
        {
            // Disabled for an empty list, so an export always holds at least one entry after the
            // header.
            get { return exportCommand ?? (exportCommand = new DelegateCommand(Export, () => Model.Properties.Count > 0).ListenOn(Model.Properties, x => x.Count)); }
        }

        public ICommand AddCommand
        {
            get { return addCommand ?? (addCommand = new DelegateCommand(Add)); }
        }

        public ICommand RemoveCommand
        {
            // Depends on both the selection and the list size, so it listens on Count and on
            // Selected.
            get { return removeCommand ?? (removeCommand = new DelegateCommand(Remove, () => Model.Selected != null && Model.Properties.Count > 0).ListenOn(Model.Properties, x => x.Count).ListenOn(Model, x => x.Selected)); }
        }

        private void MoveUp()
        {
            // IndexOf returns -1 when nothing is selected or the selection is not in the list, and
            // the check below covers that case together with the top position.
            var selectedIndex = Model.Properties.IndexOf(Model.Selected);

            // We're already at top of list
            if (selectedIndex <= 0) return;

            Model.Properties.Move(selectedIndex, selectedIndex - 1);
        }

        public ICommand MoveUpCommand
        {
            get
            {
                // Compares the first item to the selection by reference; only selection changes
                // are listened on.
                return moveUpCommand ?? (moveUpCommand = new DelegateCommand(MoveUp, () => Model.Selected != null && Model.Properties.First() != Model.Selected).ListenOn(Model, x => x.Selected));
            }
        }

        private void MoveDown()
        {
            var selectedIndex = Model.Properties.IndexOf(Model.Selected);

            // We're already at bottom of list
            if (selectedIndex < 0 || selectedIndex == Model.Properties.Count - 1) return;

            // ObservableCollection.Move keeps the same item instance, so the selection stays on
            // the moved entry.
            Model.Properties.Move(selectedIndex, selectedIndex + 1);
        }

        public ICommand MoveDownCommand
        {
            get
            {
                return moveDownCommand ?? (moveDownCommand = new DelegateCommand(MoveDown, () => Model.Selected != null && Model.Properties.Last() != Model.Selected).ListenOn(Model, x => x.Selected));
            }
        }

        #endregion

        #region IReportPropertiesViewModel
        public IList<UserProperty> ReportProperties
        {
            // Returns the live collection, so callers see and cause the same changes as the
            // dialog.
            get { return Model.Properties; }
        }

        public UserProperty Selected
        {
            get { return Model.Selected; }
            set { Model.Selected = value; }
        }
        #endregion
    }

    /// <summary>
    /// Notifications is the bound UI list and is changed only through the dispatcher.
    /// notificationsPrivList is the background copy that the expiry loop scans under
    /// instanceLocker. New items go to index 0, so the newest shows on top.
    /// </summary>
    public class NotificationsViewModel : BaseDialogViewModel
    {
        private ObservableCollection<Models.NotificationModel> notifications;
        private List<Models.NotificationModel> notificationsPrivList = new List<Models.NotificationModel>();
        /// <summary>
        /// Static lock used only to create the single Current instance; per-instance state uses
        /// instanceLocker.
        /// </summary>
        private static object locker = new object();
        private object instanceLocker = new object();

        /// <summary>
        /// Set and cleared under instanceLocker so that at most one expiry loop runs at a time.
        /// </summary>
        private bool isThreadRunning;
        /// <summary>
        /// Resolved on the first shown notification and cleared when the window closes or the loop
        /// finishes, so the next Add resolves a new one.
        /// </summary>
        private Window window = null;

        public NotificationsViewModel Add(Models.NotificationModel notification)
        {
            if (string.IsNullOrWhiteSpace(notification.Title))
            {
                notification.Title = Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Notifications_Information");
            }

            if (notification.Image == null)
            {
                notification.Image = ResourcesProvider.GetBitmap("ShowTooltips");
            }

            // Add returns at once and the rest runs on a background thread, so the notification
            // may not be visible yet when the call returns.
            Atlas.Wpf.Common.Threading.Run.Background(() =>
            {
                var locked = false;

                try
                {
                    // The ref flag records whether the lock was really taken, so finally releases
                    // it only in that case.
                    Monitor.Enter(instanceLocker, ref locked);
                    notificationsPrivList.Add(notification);
                }
                finally
                {
                    if (locked)
                    {
                        Monitor.Exit(instanceLocker);
                    }
                }

                // Queued without waiting, so this background thread does not block on the UI
                // thread.
                Atlas.Wpf.Common.Threading.Run.Dispatched(() =>
                {
                    Notifications.Insert(0, notification);
                    if (window == null)
                    {
                        window = this.ResolveWindow();
                        window.Closing += OnWindowClosing;
                    }
                    window.Show();
                });

                // Called after every Add. If a loop is already running it returns, and that loop
                // picks up the new item on its next pass.
                CreateThreadIfValid();
            });
            
            return this;
        }
        
        public NotificationsViewModel()
        {
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Unsubscribing and dropping the reference lets the next notification resolve and show
            // a fresh window.
            var mainWindow = sender as Window;
            if (mainWindow != null)
            {
                mainWindow.Closing -= OnWindowClosing;
            }

            // sanity check
            if (mainWindow == window)
            {
                window = null;
            }
        }

        /// <summary>
        /// A null title is replaced by the localized information title inside the instance Add. The
        /// lifetime counts from construction, so seconds = 5 means about five seconds from this
        /// call.
        /// </summary>
        public static void Add(string message, Models.NotificationType notType = Models.NotificationType.Information, string title = null, int seconds = 5)
        {
            var notificationModel = new Models.NotificationModel
            {
                Lifetime = TimeSpan.FromSeconds(seconds),
                Text = message,
                Title = title,
                Notification = notType,
            };
            Current.Add(notificationModel);
        }

        public static void ForceClose()
        {
            Current.ForceClosePriv();
        }

        private void ForceClosePriv()
        {
            var locked = false;

            try
            {
                Monitor.Enter(instanceLocker, ref locked);

                // With no loop running there is nothing to stop, and the window is left as it is.
                if (!isThreadRunning)
                {
                    return;
                }

                isThreadRunning = false;
                // Emptying the list makes the running loop find a count of 0 and leave on its next
                // pass.
                notificationsPrivList.Clear();
            }
            finally
            {
                if (locked)
                {
                    Monitor.Exit(instanceLocker);
                }
            }

            // Hide last notification
            Atlas.Wpf.Common.Threading.Run.BlockingDispatched(() => IsDone = true);

            // The window is reset under the lock because Add's dispatched callback and the loop
            // also read and write it.
            var lockedForWindowReset = false;

            try
            {
                Monitor.Enter(instanceLocker, ref lockedForWindowReset);

                window = null;
            }
            finally
            {
                if (lockedForWindowReset)
                {
                    Monitor.Exit(instanceLocker);
                }
            }
        }

        private void CreateThreadIfValid()
        {
            var locked = false;

            try
            {
                Monitor.Enter(instanceLocker, ref locked);

                // Check-and-set under one lock, so two concurrent Adds start only one loop.
                if (isThreadRunning)
                {
                    return;
                }

                isThreadRunning = true;
            }
            finally
            {
                if (locked)
                {
                    Monitor.Exit(instanceLocker);
                }
            }

            Atlas.Wpf.Common.Threading.Run.Background(() =>
            {
                // Display notification
                Atlas.Wpf.Common.Threading.Run.BlockingDispatched(() => IsDone = false);

                DateTime endTime;
                while (true)
                {
                    var lockedInLoop = false;

                    try
                    {
                        Monitor.Enter(instanceLocker, ref lockedInLoop);

                        // Iterates a snapshot because expired items are removed from the list
                        // during the pass. The UI removal is queued without waiting on the dispatcher.
                        foreach (var notif in notificationsPrivList.ToList())
                        {
                            // Expiry is IssuedTime plus Lifetime. One issued at t=0 with 5 s
                            // expires just after t=5 s and is removed on the next 250 ms pass, so
                            // it shows for up to about 5.25 s.
                            endTime = notif.IssuedTime.Add(notif.Lifetime);
                            if (endTime < DateTime.Now)
                            {
                                notificationsPrivList.Remove(notif);
                                Atlas.Wpf.Common.Threading.Run.Dispatched(() =>
                                {
                                    Notifications.Remove(notif);
                                });
                            }
                        }

                        // Leaving the loop here happens while the lock is still held, and the
                        // finally block below releases it.
                        if (notificationsPrivList.Count == 0)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        if (lockedInLoop)
                        {
                            Monitor.Exit(instanceLocker);
                        }
                    }

                    // Sleeps outside the lock so Add and ForceClose can take it between passes.
                    Thread.Sleep(250);
                }

                // This code will only run when no ForceClose() has been called
                var lockedAfterLoop = false;

                try
                {
                    Monitor.Enter(instanceLocker, ref lockedAfterLoop);

                    // Cleared before Ok is queued, so a later Add starts a new loop instead of
                    // relying on this one.
                    isThreadRunning = false;
                    // Ok is queued without waiting on the dispatcher, so a UI thread waiting on the
                    // lock is not deadlocked.
                    Atlas.Wpf.Common.Threading.Run.Dispatched(() => Ok()); // will also place us in wait state forever
                    window = null;
                }
                finally
                {
                    if (lockedAfterLoop)
                    {
                        Monitor.Exit(instanceLocker);
                    }
                }
            });
        }

        public ObservableCollection<Models.NotificationModel> Notifications
        {
            get
            {
                // Created on first access and then only changed on the UI thread through
                // dispatched calls.
                return notifications ?? (notifications = new ObservableCollection<Models.NotificationModel>());
            }
        }

        private static NotificationsViewModel current;
        /// <summary>
        /// Lazily creates the single shared instance under the static lock, so the first concurrent
        /// callers all get the same object.
        /// </summary>
        public static NotificationsViewModel Current
        {
            get
            {
                lock (locker)
                {
                    return current ?? (current = new NotificationsViewModel());
                }
            }
        }
    }
}
