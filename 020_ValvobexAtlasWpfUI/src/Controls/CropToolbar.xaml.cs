/*
 * Code-behind for a toolbar loaded from XAML that adds one bindable string property, GroupId.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Interaction logic for CropToolBar.xaml
    /// </summary>
    public partial class CropToolBar
    {
        /// <summary>
        /// Defaults to null; this class only stores the value and reads it nowhere itself.
        /// </summary>
        public static readonly DependencyProperty GroupIdProperty =
            DependencyProperty.Register("GroupId", typeof(string), typeof(CropToolBar), new PropertyMetadata(null));

        public string GroupId
        {
            get { return (string)GetValue(GroupIdProperty); }
            set { SetValue(GroupIdProperty, value); }
        }

        public CropToolBar()
        {
            InitializeComponent();
        }
    }
}
