/*
 * Subclasses TabControl and TabItem only to change the default style key, so their templates come
 * from styles keyed to these types.
 */
namespace Valvobex.Atlas.Wpf.Controls
{
	using System.Windows;
	using System.Windows.Controls;

	public class AtlasTabControl : TabControl
	{
		static AtlasTabControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasTabControl), new
				FrameworkPropertyMetadata(typeof(AtlasTabControl)));
		}

		public AtlasTabControl()
		{
		}
	}

	public class AtlasTabItem : TabItem
	{
		static AtlasTabItem()
		{
			// The static constructor runs once, before the first instance, so every AtlasTabItem
			// resolves the new key.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasTabItem), new
				FrameworkPropertyMetadata(typeof(AtlasTabItem)));
		}
		public AtlasTabItem()
		{
		}
	}
}
