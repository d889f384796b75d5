namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    /// <summary>
    /// What a preview of an explorer item shows: the file it is made from.
    /// </summary>
    public class PreviewInformation
    {
        public string FilePath { get; set; }
    }
}
