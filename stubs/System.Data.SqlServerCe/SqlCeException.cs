// Stand-in for SQL Server Compact's SqlCeException (System.Data.SqlServerCe): every error of the
// SQLite engine behind the SqlCeEngine stand-in is handed on as this.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
