namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Detects a format from stream content; BADIR marks an unrecognised stream.
    /// </summary>
    public delegate IRType FormatIdentifier(System.IO.Stream stream);
    
    public interface ICommonFrameSettings
    {
        /// <summary>
        /// Gets or sets the load parameters for all files.
        /// Setting this will result in the file being reloaded with the new parameters.
        /// </summary>
        LoadParameters LoadParameters { get; set; }
    }
}
