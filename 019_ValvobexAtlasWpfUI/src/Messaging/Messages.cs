using TinyMessenger;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Messaging
{
    /// <summary>
    /// A fusion image view model's visual colour mode changed; the sender is that view model.
    /// </summary>
    internal class ColorModeMessage : IAtlasMessage
    {
        public ColorModeMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Cropping was switched on or off for the image that is the sender.
    /// </summary>
    internal class CroppingMessage : IAtlasMessage
    {
        public CroppingEventArgs Args { get; set; }

        public object Sender { get; set; }
    }

    /// <summary>
    /// The image that is the sender was rotated by Angle degrees.
    /// </summary>
    internal class RotationMessage : IAtlasMessage
    {
        public int Angle { get; set; }

        public object Sender { get; set; }
    }

    /// <summary>
    /// The viewer showing the sender (an image view model or the editor) should take the keyboard focus.
    /// </summary>
    internal class ViewerFocusRequestMessage : IAtlasMessage
    {
        public object Sender { get; set; }
    }
}
