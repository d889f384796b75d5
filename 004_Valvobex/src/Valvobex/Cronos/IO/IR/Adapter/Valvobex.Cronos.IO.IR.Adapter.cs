/*
 * Declares an empty JPEG reader adapter with only a default constructor.
 */
namespace Valvobex.Cronos.IO.IR.Adapter
{
	public class JpegReaderAdapter
	{
		public JpegReaderAdapter()
		{
		}
	}
}
