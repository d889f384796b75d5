using System.Collections.Generic;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Extensions;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Base class for editing colorization.
    /// </summary>
    public abstract class EditorColorizationViewModel : Observable, IRelease
    {
        /// <summary>
        /// Gets or sets a value defining if this mode is selected.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets the icon brush for the colorization mode.
        /// </summary>
        public abstract Brush IconBrush { get; }

        /// <summary>
        /// Gets the name of the colorization mode.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Apply this colorization to an object (ThermalImageViewModel).
        /// </summary>
        /// <param name="image"></param>
        public abstract void ApplyTo(object image);

        /// <summary>
        /// Validates if this colorization mode could be used with the given information.
        /// </summary>
        /// <param name="palette">Palette check.</param>
        /// <param name="isotherms">Isotherms to check.</param>
        /// <param name="alarms">Alarms to check.</param>
        /// <param name="enforcePresets">True if only preset palettes and isotherms should be considered, 
        /// false if user-created ones should be included too.</param>
        /// <returns>True if the information is valid for this colorization mode.</returns>
        public abstract bool Validate(PaletteViewModel palette, IList<IsothermViewModel2> isotherms, IList<AlarmViewModel> alarms, bool enforcePresets = true);

        /// <summary>
        /// Does nothing by default. Subclasses that hold child view models or event subscriptions
        /// override this and call base first.
        /// </summary>
        public virtual void Release() { }
    }
}
