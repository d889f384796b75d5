/*
 * Subclasses ListView and ListViewItem only to change the default style key, so WPF looks up their
 * theme styles by these types.
 */
namespace Valvobex.Atlas.Wpf.Controls
{
	using System.Windows;
	using System.Windows.Controls;

	public class AtlasListView : ListView
	{
		static AtlasListView()
		{
			// Without this override, the control would keep ListView's default theme style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasListView), new
				FrameworkPropertyMetadata(typeof(AtlasListView)));
		}

		public AtlasListView()
		{
		}
	}

	public class AtlasListViewItem : ListViewItem
	{
		static AtlasListViewItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasListViewItem), new
				FrameworkPropertyMetadata(typeof(AtlasListViewItem)));
		}

		public AtlasListViewItem()
		{
		}
	}
}
