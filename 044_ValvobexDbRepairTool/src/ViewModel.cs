/*
 * A WPF view model for picking a SQL Server Compact .sdf file and then verifying or repairing it
 * with SqlCeEngine. Each command takes an option name as a string and parses it into the engine's
 * enum. The engine call runs on the thread pool through Task.Run, and VerifyStatus or RepairStatus
 * is set before and after the call. A repair first needs a Yes from a dialog, then a timestamped
 * copy of the file in a bkp folder beside it, and it stops if that copy fails.
 */
using Microsoft.Win32;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Valvobex.DbRepairTool.Properties;

namespace Valvobex.DbRepairTool
{
    /// <summary>
    /// Uninitialized is the default value, so both statuses start out as Uninitialized.
    /// </summary>
    public enum Status
    {
        Uninitialized, InProgress, Success, Failure
    }

    public class ViewModel : Observable
    {
        public ViewModel()
        {
            VerifyCommand = new DelegateCommand<string>(VerifyAsync);
            RepairCommand = new DelegateCommand<string>(RepairAsync);
            BrowseForDatabaseCommand = new DelegateCommand(BrowseForDatabase);

            // nameof yields the same text as ToString in the option lists, so the default
            // selection matches a list entry and parses in the commands.
            SelectedVerifyOption = nameof(VerifyOption.Default);
            SelectedRepairOption = nameof(RepairOption.RecoverAllOrFail);
        }

        public DelegateCommand<string> VerifyCommand { get; private set; }
        public DelegateCommand<string> RepairCommand { get; private set; }
        public DelegateCommand BrowseForDatabaseCommand { get; private set; }

        /// <summary>
        /// A new list is built on each read, and its entries are enum names that Enum.TryParse
        /// turns back into values.
        /// </summary>
        public List<string> VerifyOptions => new List<string>()
        {
            VerifyOption.Default.ToString(),
            VerifyOption.Enhanced.ToString()
        };

        public List<string> RepairOptions => new List<string>
        {
            RepairOption.RecoverAllOrFail.ToString(),
            RepairOption.RecoverAllPossibleRows.ToString(),
            RepairOption.RecoverCorruptedRows.ToString(),
        };
        
        private Status _verifyStatus;
        public Status VerifyStatus
        {
            get => _verifyStatus;
            private set => SetProperty(ref _verifyStatus, value);
        }
        
        private Status _repairStatus;
        public Status RepairStatus
        {
            get => _repairStatus;
            private set => SetProperty(ref _repairStatus, value);
        }
        
        private string _databasePath;
        public string DatabasePath
        {
            get => _databasePath;
            private set => SetProperty(ref _databasePath, value);
        }
        
        private string _selectedVerifyOption;
        public string SelectedVerifyOption
        {
            get => _selectedVerifyOption;
            set => SetProperty(ref _selectedVerifyOption, value);
        }
        
        private string _selectedRepairOption;
        public string SelectedRepairOption
        {
            get => _selectedRepairOption;
            set => SetProperty(ref _selectedRepairOption, value);
        }
        
        private void BrowseForDatabase()
        {
            OpenFileDialog ofd = new OpenFileDialog()
            {
                Title = "Select database file",
                Filter = "SDF (*.sdf)|*.sdf",
                Multiselect = false
            };

            if (ofd.ShowDialog() == true)
            {
                // A database is chosen only when the dialog returns true and gives a non-empty
                // file name, so cancelling keeps the earlier DatabasePath.
                if (ofd.FileNames.Length > 0 && !string.IsNullOrEmpty(ofd.FileName))
                {
                    DatabasePath = ofd.FileName;
                }
            }
        }

        /// <summary>
        /// An option that does not parse does nothing and leaves both statuses as they were.
        /// </summary>
        private async void VerifyAsync(string option)
        {
            if (Enum.TryParse(option, out VerifyOption verifyOption))
            {
                VerifyStatus = Status.InProgress;
                // The old repair result is cleared so it does not show beside a new verification.
                RepairStatus = Status.Uninitialized;

                bool verifyOk = await Task.Run(() => TryVerify(verifyOption));

                VerifyStatus = verifyOk
                    ? Status.Success
                    : Status.Failure;
            }
        }

        private async void RepairAsync(string option)
        {
            if (!Enum.TryParse(option, out RepairOption repairOption))
            {
                return;
            }
            
            // A parsed value that matches none of these cases skips the confirmation and goes
            // straight to backup and repair.
            switch (repairOption)
            {
                case RepairOption.RecoverCorruptedRows:
                case RepairOption.RecoverAllPossibleRows:
                    if (!ShowYesNoDialog("Warning! This will try to repair the database with potential data loss as as result.\nA backup of the database will be created under \\bkp.\n\nDo you want to continue?"))
                    {
                        return;
                    }
                    break;
                case RepairOption.RecoverAllOrFail:
                    if (!ShowYesNoDialog("This will try to repair the database.\nA backup of the database will be created under \\bkp.\n\nDo you want to continue?"))
                    {
                        return;
                    }
                    break;
            }

            RepairStatus = Status.InProgress;

            bool backupOk = await Task.Run(() => TryCopyDatabaseBackup());

            if(!backupOk)
            {
                ShowOkDialog("Could not create a backup of the database.\nBailing out.");
                // A failed backup sets RepairStatus back to Uninitialized rather than Failure,
                // because no repair was tried.
                RepairStatus = Status.Uninitialized;
                return;
            }
            
            // The repair starts only after the backup copy has succeeded.
            bool ok = await Task.Run(() => TryRepair(repairOption));

            RepairStatus = ok
                ? Status.Success
                : Status.Failure;
        }

        private bool TryVerify(VerifyOption option)
        {
            // Verify returns false on a detected problem; an engine error, such as a missing or
            // locked file, counts as a failed verification.
            using (SqlCeEngine engine = new SqlCeEngine(new DbConnectionStringBuilder { { "Data Source", DatabasePath } }.ConnectionString))
            {
                try
                {
                    return engine.Verify(option);
                }
                catch (SqlCeException)
                {
                    return false;
                }
            }
        }

        private bool TryRepair(RepairOption option)
        {
            // DbConnectionStringBuilder escapes the path, so a path that contains ';' or '=' still
            // gives a single Data Source value. The using block disposes the engine on every
            // return.
            using (SqlCeEngine engine = new SqlCeEngine(new DbConnectionStringBuilder { { "Data Source", DatabasePath } }.ConnectionString))
            {
                try
                {
                    engine.Repair(null, option);
                    return true;
                }
                catch (SqlCeException)
                {
                    // Only SqlCeException becomes false. Any other exception comes out at the
                    // await in RepairAsync.
                    return false;
                }
            }
        }

        private bool TryCopyDatabaseBackup()
        {
            // Any failure returns false. This includes a null DatabasePath when no file was
            // chosen, because Path.Combine throws on the null directory name.
            try
            {
                var backupFolder = Path.Combine(Path.GetDirectoryName(DatabasePath), "bkp");
                // For C:\data\shop.sdf the copy is C:\data\bkp\shop_<yyyyMMddHHmmss>.sdf. Two
                // backups in the same second get the same name, File.Copy refuses to overwrite it,
                // and the method returns false.
                var backupFileName = Path.GetFileNameWithoutExtension(DatabasePath) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(DatabasePath);
                var backupFilePath = Path.Combine(backupFolder, backupFileName);

                if (!Directory.Exists(backupFolder))
                {
                    Directory.CreateDirectory(backupFolder);
                }

                File.Copy(DatabasePath, backupFilePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// This is virtual, so a subclass can replace the message box.
        /// </summary>
        protected virtual void ShowOkDialog(string message)
        {
            MessageBox.Show(Application.Current.MainWindow, message, "", MessageBoxButton.OK);
        }

        protected virtual bool ShowYesNoDialog(string message)
        {
            MessageBoxResult result = MessageBox.Show(Application.Current.MainWindow, message, "Repair", MessageBoxButton.YesNo);
            // Any result other than Yes counts as a refusal, and the repair is not started.
            return (result == MessageBoxResult.Yes);
        }
    }
}
