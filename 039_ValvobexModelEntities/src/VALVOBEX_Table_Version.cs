/*
 * Pairs a table name with a version string.
 */
namespace Valvobex.Model.Entities
{
    public class VALVOBEX_Table_Version
    {
		public virtual string TableName { get; set; }
		public virtual string Version { get; set; }
	}
}
