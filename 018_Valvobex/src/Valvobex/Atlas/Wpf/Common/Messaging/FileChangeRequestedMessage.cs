namespace Valvobex.Atlas.Wpf.Common.Messaging
{
    using TinyMessenger;

    /// <summary>This is a message intended to be used by the file persistence mechanism of the application</summary>
    public class FileChangeRequestedMessage : IAtlasMessage
    {
        /// <summary>Gets or sets the file path.</summary>
        public string FilePath { get; set; }

        /// <summary>Gets or sets the user interface component that sent the request.</summary>
        public object Sender { get; set; }
    }
}
