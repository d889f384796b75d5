namespace Valvobex.Reporting.Common.Fxplr.Io
{
    /// <summary>
    /// A file of the explorer.
    /// </summary>
    public interface IFile : IIOObject
    {
    }
}
