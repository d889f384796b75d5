// Stand-in for SQL Server Compact's SqlCeEngine (System.Data.SqlServerCe), which no served package
// gives. The database file is an SQLite file and SQLite (Microsoft.Data.Sqlite) does the work:
// Verify runs SQLite's own check; Repair copies the schema and the rows that read into a new file
// and writes that over the old one. Only the members the callers use.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine : IDisposable
    {
        private const int SqliteCorrupt = 11;

        private readonly string _dataSource;

        static SqlCeEngine()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
        }

        public SqlCeEngine(string connectionString)
        {
            // Only the Data Source keyword is kept in this stub, so a Password or any other
            // keyword in the connection string is ignored, whereas SQL Server Compact's engine
            // opens the database with the whole connection string.
            _dataSource = DataSourceOf(connectionString);
        }

        public bool Verify(VerifyOption option)
        {
            try
            {
                using (var connection = Open(_dataSource, SqliteOpenMode.ReadOnly))
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = option == VerifyOption.Enhanced ? "PRAGMA integrity_check" : "PRAGMA quick_check";
                    return (string)command.ExecuteScalar() == "ok";
                }
            }
            catch (SqliteException e) when (e.SqliteErrorCode == SqliteCorrupt)
            {
                return false;
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        /// <summary>
        /// A null connection string repairs the file in place.
        /// </summary>
        public void Repair(string connectionString, RepairOption option)
        {
            string target = connectionString == null ? _dataSource : DataSourceOf(connectionString);
            try
            {
                using (var source = Open(_dataSource, SqliteOpenMode.ReadOnly))
                {
                    string rebuilt = target + ".rebuild";
                    try
                    {
                        File.Delete(rebuilt);
                        using (var copy = Open(rebuilt, SqliteOpenMode.ReadWriteCreate))
                        {
                            Execute(copy, "BEGIN");
                            // Tables and their rows first, then indexes, views and triggers.
                            foreach (var entry in Schema(source))
                            {
                                Execute(copy, entry[2]);
                                if (entry[0] == "table")
                                    CopyRows(source, copy, entry[1], option);
                            }
                            Execute(copy, "COMMIT");
                        }
                        File.Copy(rebuilt, target, true);
                    }
                    finally
                    {
                        File.Delete(rebuilt);
                    }
                }
            }
            catch (Exception e) when (e is SqliteException || e is IOException)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        public void Dispose()
        {
            // Connections are opened and closed within each call; nothing stays open.
        }

        private static string DataSourceOf(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            return builder.TryGetValue("Data Source", out object value) ? (string)value : null;
        }

        private static SqliteConnection Open(string path, SqliteOpenMode mode)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new SqlCeException("The connection string names no Data Source.", null);

            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = mode, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        private static void Execute(SqliteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private static List<string[]> Schema(SqliteConnection source)
        {
            var entries = new List<string[]>();
            using (var command = source.CreateCommand())
            {
                command.CommandText = "SELECT type, name, sql FROM sqlite_master WHERE sql IS NOT NULL AND name NOT LIKE 'sqlite_%' ORDER BY type <> 'table'";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        entries.Add(new[] { reader.GetString(0), reader.GetString(1), reader.GetString(2) });
                }
            }
            return entries;
        }

        private static void CopyRows(SqliteConnection source, SqliteConnection copy, string table, RepairOption option)
        {
            string name = "\"" + table.Replace("\"", "\"\"") + "\"";
            using (var select = source.CreateCommand())
            using (var insert = copy.CreateCommand())
            {
                select.CommandText = "SELECT * FROM " + name;
                using (var reader = select.ExecuteReader())
                {
                    var names = new List<string>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        names.Add("@p" + i);
                        insert.Parameters.Add(new SqliteParameter("@p" + i, null));
                    }
                    insert.CommandText = "INSERT INTO " + name + " VALUES (" + string.Join(", ", names) + ")";

                    while (true)
                    {
                        try
                        {
                            // Every option but RecoverAllOrFail is handled alike in this stub: a
                            // corrupt read ends the table and keeps the rows read before it. SQL
                            // Server Compact's RepairOption values instead tell deleting corrupted
                            // rows apart from recovering them.
                            if (!reader.Read())
                                break;
                        }
                        catch (SqliteException e) when (e.SqliteErrorCode == SqliteCorrupt && option != RepairOption.RecoverAllOrFail)
                        {
                            // The rest of this table cannot be read: keep the rows read so far.
                            break;
                        }
                        for (int i = 0; i < reader.FieldCount; i++)
                            insert.Parameters[i].Value = reader.GetValue(i);
                        insert.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
