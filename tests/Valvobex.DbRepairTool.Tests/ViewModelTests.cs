/*
 * Drives the database repair view model end to end on SQLite files given an .sdf name, each test
 * instance in its own fresh temporary folder. Verify and Repair run asynchronously, so Run waits
 * for the status property to pass through InProgress and then settle. TestViewModel records every
 * dialog text and answers yes/no prompts from its Answer field. The cases cover a sound file, a
 * damaged index, a path with a semicolon, a declined repair, a missing file and a text file,
 * checking the status, the messages and the bkp backup folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Data.Sqlite;
using Valvobex.DbRepairTool;
using Xunit;

public class ViewModelTests : IDisposable
{
    /// <summary>
    /// Compared with the recorded messages to tell a failed backup apart from a failed repair.
    /// </summary>
    private const string BackupFailed = "Could not create a backup of the database.\nBailing out.";

    private readonly string _dir = Path.Combine(Path.GetTempPath(), "dbrepair_" + Guid.NewGuid().ToString("N"));

    public ViewModelTests()
    {
        Directory.CreateDirectory(_dir);
        // The SQLite provider is set up by the SqlCeEngine stand-in; the test makes its files with it.
        RuntimeHelpers.RunClassConstructor(typeof(SqlCeEngine).TypeHandle);
    }

    /// <summary>
    /// Deletes recursively, so any bkp backups and subfolders the tests made go with the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_dir, true);

    // The dialogs are WPF MessageBoxes, which Mono cannot load: they are answered here.
    private class TestViewModel : ViewModel
    {
        public readonly List<string> Messages = new List<string>();
        public bool Answer = true;

        /// <summary>
        /// DatabasePath is set through reflection on ViewModel, not by plain assignment.
        /// </summary>
        public TestViewModel(string path) =>
            typeof(ViewModel).GetProperty(nameof(DatabasePath)).SetValue(this, path);

        protected override void ShowOkDialog(string message) => Messages.Add(message);

        protected override bool ShowYesNoDialog(string message)
        {
            Messages.Add(message);
            return Answer;
        }
    }

    /// <summary>
    /// Completes only after the status has been seen as InProgress and then as another value, so a
    /// command that never reports InProgress runs into the 30-second timeout and fails the
    /// Assert.Same check. The handler stays subscribed, and TrySetResult lets handlers from earlier
    /// runs on the same view model fire again without throwing.
    /// </summary>
    private static async Task<Status> Run(ViewModel vm, ICommand command, string option, string property, Func<Status> status)
    {
        var finished = new TaskCompletionSource<Status>();
        bool started = false;
        vm.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName != property) return;
            if (status() == Status.InProgress) started = true;
            else if (started) finished.TrySetResult(status());
        };
        command.Execute(option);
        Assert.Same(finished.Task, await Task.WhenAny(finished.Task, Task.Delay(30000)));
        return finished.Task.Result;
    }

    private static Task<Status> Verify(ViewModel vm) =>
        Run(vm, vm.VerifyCommand, vm.SelectedVerifyOption, nameof(ViewModel.VerifyStatus), () => vm.VerifyStatus);

    private static Task<Status> Repair(ViewModel vm) =>
        Run(vm, vm.RepairCommand, vm.SelectedRepairOption, nameof(ViewModel.RepairStatus), () => vm.RepairStatus);

    private static SqliteConnection Open(string path)
    {
        // Pooling=False lets the file go when the connection is disposed, so MakeDatabase can then
        // reopen it for writing.
        var connection = new SqliteConnection($"Data Source={path};Pooling=False");
        connection.Open();
        return connection;
    }

    private static object Scalar(SqliteConnection connection, string sql)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql;
            return command.ExecuteScalar();
        }
    }

    // 500 rows with an index; damaged = the index's root page overwritten, the table left whole.
    private string MakeDatabase(bool damaged)
    {
        string path = Path.Combine(_dir, "data.sdf");
        long indexPage;
        using (var connection = Open(path))
        {
            // ExecuteScalar runs every statement in the text, BEGIN included, so the 500 inserts
            // share one transaction ended by the COMMIT below.
            Scalar(connection, "CREATE TABLE t(id INTEGER PRIMARY KEY, v TEXT); CREATE INDEX ix ON t(v); BEGIN");
            using (var insert = connection.CreateCommand())
            {
                insert.CommandText = "INSERT INTO t(v) VALUES ($v)";
                var v = insert.Parameters.Add("$v", SqliteType.Text);
                for (int i = 0; i < 500; i++)
                {
                    v.Value = "value " + i;
                    insert.ExecuteNonQuery();
                }
            }
            Scalar(connection, "COMMIT");
            indexPage = (long)Scalar(connection, "SELECT rootpage FROM sqlite_master WHERE name = 'ix'");
        }
        if (damaged)
        {
            using (var file = new FileStream(path, FileMode.Open))
            {
                // Page numbers start at 1, so page n begins at (n - 1) x 4096. The offset matches
                // the index's page only with a 4096-byte page size.
                file.Position = (indexPage - 1) * 4096;
                file.Write(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0, 8);
            }
        }
        return path;
    }

    [Theory]
    [InlineData(false, Status.Success)]
    [InlineData(true, Status.Failure)]
    public async Task Verify_PassesAGoodFileAndFailsADamagedOne(bool damaged, Status expected)
    {
        var vm = new TestViewModel(MakeDatabase(damaged));

        Assert.Equal(expected, await Verify(vm));
    }

    [Fact]
    public async Task Repair_BacksUpToBkpThenRewritesTheFile()
    {
        string path = MakeDatabase(true);
        byte[] damaged = File.ReadAllBytes(path);
        var vm = new TestViewModel(path);

        Assert.Equal(Status.Success, await Repair(vm));

        // The backup sits in bkp beside the file, named data_ plus a 14-digit stamp, and holds the
        // damaged bytes. The repaired file then verifies and still has all 500 rows.
        string backup = Assert.Single(Directory.GetFiles(Path.Combine(_dir, "bkp")));
        Assert.Matches(@"data_\d{14}\.sdf$", backup);
        Assert.Equal(damaged, File.ReadAllBytes(backup));
        Assert.Equal(Status.Success, await Verify(vm));
        using (var connection = Open(path))
            Assert.Equal(500L, Scalar(connection, "SELECT count(*) FROM t"));
    }

    [Fact]
    public async Task FileInAFolderWithASemicolon_FailsVerifyThenRepairs()
    {
        string folder = Path.Combine(_dir, "Survey;2019");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "data.sdf");
        File.Move(MakeDatabase(true), path);
        var vm = new TestViewModel(path);

        // The file is the damaged one, so this first Failure comes from the damage. The case rests
        // on Repair and the second Verify succeeding with ';' in the path.
        Assert.Equal(Status.Failure, await Verify(vm));
        Assert.Equal(Status.Success, await Repair(vm));
        Assert.Equal(Status.Success, await Verify(vm));
    }

    [Fact]
    public void Repair_Declined_ChangesNothing()
    {
        string path = MakeDatabase(true);
        var vm = new TestViewModel(path) { Answer = false };

        // With Answer false the confirmation is refused, so the status stays Uninitialized and no
        // bkp folder is made.
        vm.RepairCommand.Execute(vm.SelectedRepairOption);

        Assert.Equal(Status.Uninitialized, vm.RepairStatus);
        Assert.False(Directory.Exists(Path.Combine(_dir, "bkp")));
    }

    [Fact]
    public async Task MissingFile_FailsVerifyAndRepairBailsOutWithoutBackup()
    {
        var vm = new TestViewModel(Path.Combine(_dir, "missing.sdf"));

        Assert.Equal(Status.Failure, await Verify(vm));
        // Repair stops at the failed backup and ends at Uninitialized, not Failure, and it does
        // not create the missing file.
        Assert.Equal(Status.Uninitialized, await Repair(vm));
        Assert.Equal(BackupFailed, vm.Messages[vm.Messages.Count - 1]);
        Assert.False(File.Exists(vm.DatabasePath));
    }

    [Fact]
    public async Task FileThatIsNoDatabase_FailsVerifyAndRepairAndIsKept()
    {
        string path = Path.Combine(_dir, "notes.sdf");
        File.WriteAllText(path, "This is a text file, not a database. It is long enough to hold a header.");
        var vm = new TestViewModel(path);

        Assert.Equal(Status.Failure, await Verify(vm));
        // Here the backup succeeds, so Repair goes on to the file itself and fails there. The
        // backup equals the file, which is left as written.
        Assert.Equal(Status.Failure, await Repair(vm));
        Assert.DoesNotContain(BackupFailed, vm.Messages);
        Assert.Equal(File.ReadAllText(path), File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(_dir, "bkp")))));
        Assert.StartsWith("This is a text file", File.ReadAllText(path));
    }
}
