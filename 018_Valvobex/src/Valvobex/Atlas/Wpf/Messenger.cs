/*
 * Lazily creates and shares one AtlasMessengerHub across this assembly.
 */
using TinyMessenger;
namespace Valvobex.Atlas.Wpf
{
    public class Messenger
    {
        /// <summary>
        /// Private, so the class cannot be instantiated.
        /// </summary>
        private Messenger() { }

        private static AtlasMessengerHub _instance;

        internal static AtlasMessengerHub Instance => _instance ?? (_instance = new AtlasMessengerHub());
    }
}
