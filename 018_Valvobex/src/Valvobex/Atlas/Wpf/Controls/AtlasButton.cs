using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls {
    /// <summary>
    /// simple custom button for atlas
    /// </summary>
    public class AtlasButton : Button {
        #region Construction

        /// <summary>
        /// AtlasButton static constructor.
        /// </summary>
        static AtlasButton() {
            // Keys the default style to AtlasButton, so it no longer picks up Button's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasButton), new FrameworkPropertyMetadata(typeof(AtlasButton)));
        }

        #endregion construction
    }
}
