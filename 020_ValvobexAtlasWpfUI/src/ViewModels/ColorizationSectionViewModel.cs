/*
 * Info-panel section view model that hands an EditorColorizationManager to its view, sits at
 * default position 3 among sections, and on Release lets the base class release first before
 * dropping its manager reference.
 */
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Extensions;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    [ValidForThermalImageFile]
    public class ColorizationSectionViewModel : InfoSectionViewModel
    {
        EditorColorizationManager _colorizationManager;

        public ColorizationSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel, EditorColorizationManager colorizationManager) : base(infoPanelViewModel)
        {
            _colorizationManager = colorizationManager;
        }

        public EditorColorizationManager ColorizationManager
        {
            get { return _colorizationManager; }
        }

        protected override int GetDefaultOrder()
        {
            return 3;
        }

        public override void Release()
        {
            base.Release();

            // Only the reference is cleared; the manager itself is not released here, so whoever
            // created it still owns its cleanup.
            _colorizationManager = null;
        }
    }
}
