using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Base of the colourings a thermal image can be shown with (palettes, isotherms and alarms).
    /// </summary>
    public abstract class ColorizationViewModel : Observable, IRelease
    {
        private ColorizationGroup group;
        private string name;

        public ColorizationGroup Group
        {
            get { return group; }
            protected set
            {
                group = value;
                OnPropertyChanged(() => Group);
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(() => Name);
            }
        }

        public virtual void Release()
        {
        }
    }
}
