// Stand-in for SQL Server Compact's VerifyOption and RepairOption (System.Data.SqlServerCe),
// which no served package gives. Default verify runs SQLite's quick_check, Enhanced its full
// integrity_check; RecoverAllOrFail fails on the first unreadable row, the others keep what reads.
namespace System.Data.SqlServerCe
{
    public enum VerifyOption
    {
        Default,
        Enhanced
    }

    public enum RepairOption
    {
        DeleteCorruptedRows,
        RecoverCorruptedRows,
        RecoverAllPossibleRows,
        RecoverAllOrFail
    }
}
