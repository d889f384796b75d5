using System.Collections.ObjectModel;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// A dialog that offers a list of options to pick from.
    /// </summary>
    public abstract class SelectionDialogViewModel<T> : BaseDialogViewModel
    {
        public abstract ObservableCollection<T> Options { get; }

        public virtual bool AreAllSelected { get; set; }
    }
}
