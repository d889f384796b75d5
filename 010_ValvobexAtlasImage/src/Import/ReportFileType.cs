/*
 * Internal report file kinds; Unknown is 0, so default-initialized values read as Unknown.
 */
namespace Valvobex.Atlas.Image.Import
{
	internal enum ReportFileType
	{
		Unknown = 0,
		ReportX = 1,
		PDF = 2,
		XPS = 3,
		PS = 4,
		WordDocument = 5,
		VideoReport = 6
	}
}
