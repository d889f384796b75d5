/*
 * Declares the full set of theme values as read-write properties. Nearly all are brushes grouped
 * by what they paint: text, accent and panels, general controls, buttons and toggles, check and
 * radio boxes, text boxes, scroll bars, lists, progress indicators, group boxes, menus, windows,
 * dialogs, tabs, list views, tool tips and sliders. DropShadowColor is the single Color among
 * them. AtlasDialog reads IconBrush and ApplicationBackgroundBrush from ThemeManager.CurrentTheme
 * to colour its warning icon.
 */
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.Themes
{
  /// <summary>
  /// The theme values ThemeManager copies into the current theme; every property of ThemeBase is
  /// declared here, since a name missing from this interface is neither copied nor bound.
  /// </summary>
  public interface ITheme
  {
    /// <summary>
    /// Identifies the theme; unlike the other members it is not a visual value.
    /// </summary>
    string Name { get; set; }
    Brush TextBrush { get; set; }
    Brush TextDisabledBrush { get; set; }
    Brush HighContrastTextBrush { get; set; }
    Brush LowContrastTextBrush { get; set; }
    Brush AccentBrush { get; set; }
    Brush BorderBrush { get; set; }
    Brush PanelBrush { get; set; }
    /// <summary>
    /// AtlasDialog.ShowWarningConfirmation uses this as the warning icon's foreground.
    /// </summary>
    Brush IconBrush { get; set; }
    /// <summary>
    /// AtlasDialog.ShowWarningConfirmation also uses this as the warning icon's background.
    /// </summary>
    Brush ApplicationBackgroundBrush { get; set; }
    Brush ToolBarDividerBrush { get; set; }
    Brush ControlBackgroundBrush { get; set; }
    Brush ControlForegroundBrush { get; set; }
    Brush ControlBorderBrush { get; set; }
    Brush ControlGlyphBrush { get; set; }
    Brush ControlMouseOverBorderBrush { get; set; }
    Brush ButtonPressedBackgroundBrush { get; set; }
    Brush ButtonPressedBorderBrush { get; set; }
    Brush ToggleButtonCheckedBackgroundBrush { get; set; }
    Brush ToggleButtonCheckedForegroundBrush { get; set; }
    Brush ToggleButtonCheckedBorderBrush { get; set; }
    Brush FlatButtonMouseOverBackgroundBrush { get; set; }
    Brush FlatButtonPressedBackgroundBrush { get; set; }
    Brush FlatToggleButtonCheckedBackgroundBrush { get; set; }
    Brush SplitButtonActiveBackgroundBrush { get; set; }
    Brush SplitButtonActiveForegroundBrush { get; set; }
    Brush WindowButtonForegroundBrush { get; set; }
    Brush WindowButtonMouseOverBackgroundBrush { get; set; }
    Brush WindowButtonPressedBackgroundBrush { get; set; }
    Brush WindowButtonPressedForegroundBrush { get; set; }
    Brush WindowButtonDisabledForegroundBrush { get; set; }
    Brush CheckBoxCheckedBorderBrush { get; set; }
    Brush CheckBoxCheckedBackgroundBrush { get; set; }
    Brush CheckBoxCheckedGlyphBrush { get; set; }
    Brush RadioButtonCheckedBorderBrush { get; set; }
    Brush RadioButtonCheckedBackgroundBrush { get; set; }
    Brush RadioButtonCheckedGlyphBrush { get; set; }
    Brush TextBoxWatermarkBrush { get; set; }
    Brush ScrollBarBackgroundBrush { get; set; }
    Brush ScrollBarForegroundBrush { get; set; }
    Brush ScrollBarMouseOverForegroundBrush { get; set; }
    Brush ScrollBarPressedForegroundBrush { get; set; }
    Brush RepeatButtonForegroundBrush { get; set; }
    Brush RepeatButtonMouseOverForegroundBrush { get; set; }
    Brush RepeatButtonPressedForegroundBrush { get; set; }
    Brush ListItemMouseOverBackgroundBrush { get; set; }
    Brush ListItemSelectedBackgroundBrush { get; set; }
    Brush ListItemSelectedForegroundBrush { get; set; }
    Brush ListItemSelectedInactiveBackgroundBrush { get; set; }
    Brush ProgressBarBackgroundBrush { get; set; }
    Brush ProgressBarForegroundBrush { get; set; }
    Brush CircleProgressIndicatorForegroundBrush { get; set; }
    Brush GroupBoxInnerBorderBrush { get; set; }
    Brush GroupBoxOuterBorderBrush { get; set; }
    /// <summary>
    /// The only member typed Color rather than Brush, so anything that handles theme values as
    /// brushes must treat it separately.
    /// </summary>
    Color DropShadowColor { get; set; }
    Brush MenuBackgroundBrush { get; set; }
    Brush MenuForegroundBrush { get; set; }
    Brush MenuItemDisabledForegroundBrush { get; set; }
    Brush MenuItemSeparatorBorderBrush { get; set; }
    Brush MenuItemHighlightedBackgroundBrush { get; set; }
    Brush MenuItemIconForegroundBrush { get; set; }
    /// <summary>
    /// Some names use "Submenu" and others "SubMenu". Because values are matched by name, each
    /// spelling must stay exactly as it is here and in ThemeBase.
    /// </summary>
    Brush SubmenuItemBackgroundBrush { get; set; }
    Brush SubMenuItemHighlightedBackgroundBrush { get; set; }
    Brush SubMenuItemHighlightedGlyphBrush { get; set; }
    Brush SubmenuItemBorderBrush { get; set; }
    Brush WindowBackgroundBrush { get; set; }
    Brush WindowBorderBrush { get; set; }
    Brush WindowTitleBarBackgroundBrush { get; set; }
    Brush WindowTitleBarForegroundBrush { get; set; }
    Brush WindowTitleBarIconBrush { get; set; }
    Brush WindowInactiveTitleBarBackgroundBrush { get; set; }
    Brush WindowInactiveTitleBarForegroundBrush { get; set; }
    Brush WindowInactiveTitleBarIconBrush { get; set; }
    Brush DialogBorderBrush { get; set; }
    Brush DialogTitleBarBackgroundBrush { get; set; }
    Brush DialogTitleBarForegroundBrush { get; set; }
    Brush TabItemBackgroundBrush { get; set; }
    Brush TabItemMouseOverBackgroundBrush { get; set; }
    Brush TabItemDisabledBackgroundBrush { get; set; }
    Brush TabItemDisabledBorderBrush { get; set; }
    Brush ListViewDisabledBackgroundBrush { get; set; }
    Brush ListViewHeaderBackgroundBrush { get; set; }
    Brush ListViewHeaderMouseOverBackgroundBrush { get; set; }
    Brush ToolTipBackgroundBrush { get; set; }
    Brush ToolTipForegroundBrush { get; set; }
    Brush ToolTipBorderBrush { get; set; }
    /// <summary>
    /// The slider brushes come in normal, mouse-over and dragging states for the thumb, plus border
    /// and background for the track.
    /// </summary>
    Brush SliderThumbBackgroundBrush { get; set; }
    Brush SliderThumbBorderBrush { get; set; }
    Brush SliderThumbMouseOverBackgroundBrush { get; set; }
    Brush SliderThumbMouseOverBorderBrush { get; set; }
    Brush SliderThumbDraggingBorderBrush { get; set; }
    Brush SliderThumbDraggingBackgroundBrush { get; set; }
    Brush SliderTrackBorderBrush { get; set; }
    Brush SliderTrackBackgroundBrush { get; set; }
  }
}
