/*
 * Content control whose template may supply a button named PART_ExpanderButton; clicking that
 * button selects the ListBoxItem that contains the control. The four popup properties (offsets
 * defaulting to 0.0, content to null, toggle visibility to Collapsed) are kept for styles and
 * templates to use, and this class never reads them itself.
 */
using System.Windows;
using System.Windows.Controls;
using Valvobex.Atlas.Wpf.Common.Extensions;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    [StyleTypedPropertyAttribute(Property = "Style", StyleTargetType = typeof(ContentControl))]
    internal class FusionModeControl : ContentControl
    {
        public static DependencyProperty VerticalPopupOffsetProperty =
            DependencyProperty.Register("VerticalPopupOffset", typeof(double),
            typeof(FusionModeControl), new PropertyMetadata(0.0));

        public static DependencyProperty HorizontalPopupOffsetProperty =
            DependencyProperty.Register("HorizontalPopupOffset", typeof(double),
            typeof(FusionModeControl), new PropertyMetadata(0.0));

        public static DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(FrameworkElement),
            typeof(FusionModeControl), new PropertyMetadata(null));

        public static DependencyProperty PopupToggleVisibilityProperty =
            DependencyProperty.Register("PopupToggleVisibility", typeof(Visibility),
            typeof (FusionModeControl), new PropertyMetadata(Visibility.Collapsed));

        public double VerticalPopupOffset
        {
            get { return (double) GetValue(VerticalPopupOffsetProperty); }
            set { SetValue(VerticalPopupOffsetProperty, value); }
        }

        public double HorizontalPopupOffset
        {
            get { return (double) GetValue(HorizontalPopupOffsetProperty); }
            set { SetValue(HorizontalPopupOffsetProperty, value); }
        }

        public FrameworkElement PopupContent
        {
            get { return (FrameworkElement) GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }
 
        public Visibility PopupToggleVisibility
        {
            get { return (Visibility)GetValue(PopupToggleVisibilityProperty); }
            set { SetValue(PopupToggleVisibilityProperty, value); }
        }
     
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as-cast yields null when the template lacks the part or the part is not a
            // ButtonBase, and then no click behavior is wired.
            var popupButton = GetTemplateChild("PART_ExpanderButton") as System.Windows.Controls.Primitives.ButtonBase;
            if (popupButton != null)
            {
                // A handler is attached each time a template is applied, to the button that
                // template created, so a replacement template's new button gets its own handler.
                popupButton.Click += (sender, e) =>
                        {
                            // The ancestor is looked up when the click happens, not when the
                            // template is applied; outside a ListBoxItem the click changes no
                            // selection.
                            var item = this.GetVisualAncestor<ListBoxItem>();
                            if (item != null)
                            {
                                item.IsSelected = true;
                            }
                        };
            }
        }
    }
}
