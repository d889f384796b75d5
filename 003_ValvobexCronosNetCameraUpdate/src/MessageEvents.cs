using System.Windows.Forms;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Keeps the calling UI thread responsive while <see cref="Backup"/> waits for the engine.
    /// </summary>
    public static class MessageEvents
    {
        /// <summary>
        /// Handles what is already queued before an execution starts.
        /// </summary>
        public static void Start()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Processes the pending UI messages.
        /// </summary>
        public static void DoEvents()
        {
            Application.DoEvents();
        }
    }
}
