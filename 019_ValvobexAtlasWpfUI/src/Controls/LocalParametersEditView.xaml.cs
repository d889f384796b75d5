/*
 * Code-behind for the local parameters editor; its IAllowCloseOnThird check resets the view model
 * bound as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Valvobex.Atlas.Wpf.Controls;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal partial class LocalParametersEditView : UserControl, IAllowCloseOnThird
    {
        public LocalParametersEditView()
        {
            InitializeComponent();
        }

        bool IAllowCloseOnThird.AllowCloseOnThird()
        {
            var local = DataContext as LocalParametersViewModel;

            if (local != null) 
            {
                local.Reset();
            }

            // Returns false in every case, whether or not a view model was found and reset.
            return false;
        }
    }
}
