/*
 * Read-only description of a library location: its drive, folders, database path, and validity and
 * lock state.
 */
namespace Valvobex.Atlas.Image.Import
{
	/// <summary>
	/// Describes an external library
	/// </summary>
	public interface IExternalLibraryInfo
	{
		string Description { get; }
		string DriveName { get; }
		bool IsDatabase { get; }
		string TcfFolder { get; }
		string DatabasePath { get; }
		string ImageRootFolder { get; }
		bool IsValid { get; }
		bool IsLocked { get; }
	}
}
