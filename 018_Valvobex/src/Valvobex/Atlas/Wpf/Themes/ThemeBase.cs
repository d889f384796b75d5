using System.Windows;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.Themes
{
  /// <summary>
  /// Base class for all control themes
  /// </summary>
  public abstract class ThemeBase : ResourceDictionary, ITheme
  {
    /// <summary>
    /// Overridden to provide a notification of changed properties
    /// </summary>
    /// <param name="key">object key (property value)</param>
    /// <returns>object value</returns>
    public new object this[object key]
    {
      // Because this indexer hides the base one with new rather than overriding it, code holding
      // the object as a plain ResourceDictionary calls the base indexer and raises no
      // notification. The typed properties below always go through this one.
      get { return base[key]; }
      set
      {
        // This compares references, not values. Assigning the same Brush instance again does
        // nothing. An equal-looking new brush, or any boxed value type such as a Color, is a
        // different reference and always counts as a change. A missing key reads as null, so
        // assigning null to an absent key returns here and adds nothing.
        if (value == base[key])
        {
          return;
        }

        // The value is stored before notifying so that a handler reading the property back sees
        // the new value. Writes always land in this dictionary itself, so a value found in a
        // merged dictionary is shadowed, not replaced.
        base[key] = value;

        // The key's text is reported as the property name. The string keys used by the properties
        // below must therefore equal their property names for bindings on those properties to
        // refresh. The key must not be null, since ToString is called on it.
        this.OnNewPropertyValue(key.ToString());
      }
    }

    /// <summary>
    /// Notification of a new property value.
    /// Override to handle new properties.
    /// </summary>
    /// <param name="propertyName">name of the property that has changed</param>
    protected virtual void OnNewPropertyValue(string propertyName)
    {
    }

    /// <summary>
    /// Theme name
    /// </summary>
    public string Name
    {
      // The name is kept in the dictionary like the brushes, so a theme's XAML can supply it as a
      // string resource with the key "Name". No entry, or an entry of another type, reads as null.
      get  { return this[ "Name" ] as string;  }
      set  { this[ "Name" ] = value;           }
    }

    /// <summary>
    /// Specifies the main text colour used throughout an application.
    /// Also used to colour Label and TextBox foregrounds.
    /// </summary>
    public Brush TextBrush
    {
      // Every brush property follows this pattern. The key string equals the property name. Reads
      // use as, so a missing key or a resource that is not a Brush gives null rather than an
      // exception. Writes go through the notifying indexer above. Resource keys are
      // case-sensitive, so a theme's XAML must use exactly these spellings.
      get { return this[ "TextBrush" ] as Brush; }
      set { this[ "TextBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the main disabled text colour used throughout an application.
    /// Used as the foreground of disabled controls.
    /// </summary>
    public Brush TextDisabledBrush
    {
      get { return this[ "TextDisabledBrush" ] as Brush; }
      set { this[ "TextDisabledBrush" ] = value; }
    }

    /// <summary>
    /// Specifies a brush which is applied to text on high-contrast backgrounds.
    /// </summary>
    public Brush HighContrastTextBrush
    {
      get { return this[ "HighContrastTextBrush" ] as Brush; }
      set { this[ "HighContrastTextBrush" ] = value; }
    }

    /// <summary>
    /// Specifies a brush which is applied to text on low-contrast backgrounds.
    /// </summary>
    public Brush LowContrastTextBrush
    {
      get { return this[ "LowContrastTextBrush" ] as Brush; }
      set { this[ "LowContrastTextBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the base colour used for all UI accents.
    /// </summary>
    public Brush AccentBrush
    {
      get { return this[ "AccentBrush" ] as Brush; }
      set { this[ "AccentBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the main border colour
    /// </summary>
    public Brush BorderBrush
    {
      get { return this[ "BorderBrush" ] as Brush; }
      set { this[ "BorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of Panel controls.
    /// </summary>
    public Brush PanelBrush
    {
      get { return this[ "PanelBrush" ] as Brush; }
      set { this[ "PanelBrush" ] = value; }
    }

    /// <summary>
    /// Specifies a default icon colour
    /// </summary>
    public Brush IconBrush
    {
      get { return this[ "IconBrush" ] as Brush; }
      set { this[ "IconBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of the application.
    /// </summary>
    public Brush ApplicationBackgroundBrush
    {
      get { return this[ "ApplicationBackgroundBrush" ] as Brush; }
      set { this[ "ApplicationBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the ToolBar divider brush
    /// </summary>
    public Brush ToolBarDividerBrush
    {
      get { return this[ "ToolBarDividerBrush" ] as Brush; }
      set { this[ "ToolBarDividerBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the normal background colour of a control.
    /// </summary>
    public Brush ControlBackgroundBrush
    {
      get { return this[ "ControlBackgroundBrush" ] as Brush; }
      set { this[ "ControlBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the normal text/icon colour of a control.
    /// </summary>
    public Brush ControlForegroundBrush
    {
      get { return this[ "ControlForegroundBrush" ] as Brush; }
      set { this[ "ControlForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the normal border colour of a control.
    /// </summary>
    public Brush ControlBorderBrush
    {
      get { return this[ "ControlBorderBrush" ] as Brush; }
      set { this[ "ControlBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the glyph colour of a control.
    /// </summary>
    public Brush ControlGlyphBrush
    {
      get { return this[ "ControlGlyphBrush" ] as Brush; }
      set { this[ "ControlGlyphBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the border colour of a control when the mouse is over it.
    /// </summary>
    public Brush ControlMouseOverBorderBrush
    {
      get { return this[ "ControlMouseOverBorderBrush" ] as Brush; }
      set { this[ "ControlMouseOverBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a Button when it is pressed.
    /// </summary>
    public Brush ButtonPressedBackgroundBrush
    {
      get { return this[ "ButtonPressedBackgroundBrush" ] as Brush; }
      set { this[ "ButtonPressedBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the border colour of a Button when it is pressed.
    /// </summary>
    public Brush ButtonPressedBorderBrush
    {
      get { return this[ "ButtonPressedBorderBrush" ] as Brush; }
      set { this[ "ButtonPressedBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a ToggleButton when it is down.
    /// </summary>
    public Brush ToggleButtonCheckedBackgroundBrush
    {
      get { return this[ "ToggleButtonCheckedBackgroundBrush" ] as Brush; }
      set { this[ "ToggleButtonCheckedBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the foreground colour of a ToggleButton when it is down.
    /// </summary>
    public Brush ToggleButtonCheckedForegroundBrush
    {
      get { return this[ "ToggleButtonCheckedForegroundBrush" ] as Brush; }
      set { this[ "ToggleButtonCheckedForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a ToggleButton when it is down.
    /// </summary>
    public Brush ToggleButtonCheckedBorderBrush
    {
      get { return this[ "ToggleButtonCheckedBorderBrush" ] as Brush; }
      set { this[ "ToggleButtonCheckedBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the MouseOver background colour of a flat Button
    /// </summary>
    public Brush FlatButtonMouseOverBackgroundBrush
    {
      get { return this[ "FlatButtonMouseOverBackgroundBrush" ] as Brush; }
      set { this[ "FlatButtonMouseOverBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a flat Button when it is pressed.
    /// </summary>
    public Brush FlatButtonPressedBackgroundBrush
    {
      get { return this[ "FlatButtonPressedBackgroundBrush" ] as Brush; }
      set { this[ "FlatButtonPressedBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a flat ToggleButton when it is down.
    /// </summary>
    public Brush FlatToggleButtonCheckedBackgroundBrush
    {
      get { return this[ "FlatToggleButtonCheckedBackgroundBrush" ] as Brush; }
      set { this[ "FlatToggleButtonCheckedBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of an active SplitButton.
    /// </summary>
    public Brush SplitButtonActiveBackgroundBrush
    {
      get { return this[ "SplitButtonActiveBackgroundBrush" ] as Brush; }
      set { this[ "SplitButtonActiveBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the foreground colour of an active SplitButton.
    /// </summary>
    public Brush SplitButtonActiveForegroundBrush
    {
      get { return this[ "SplitButtonActiveForegroundBrush" ] as Brush; }
      set { this[ "SplitButtonActiveForegroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the foreground colour of a window button in its normal state.
    /// </summary>
    public Brush WindowButtonForegroundBrush
    {
      get { return this[ "WindowButtonForegroundBrush" ] as Brush; }
      set { this[ "WindowButtonForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a window button when the mouse is over it.
    /// </summary>
    public Brush WindowButtonMouseOverBackgroundBrush
    {
      get { return this[ "WindowButtonMouseOverBackgroundBrush" ] as Brush; }
      set { this[ "WindowButtonMouseOverBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a window button when it is pressed.
    /// </summary>
    public Brush WindowButtonPressedBackgroundBrush
    {
      get { return this[ "WindowButtonPressedBackgroundBrush" ] as Brush; }
      set { this[ "WindowButtonPressedBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a window button when it is pressed.
    /// </summary>
    public Brush WindowButtonPressedForegroundBrush
    {
      get { return this[ "WindowButtonPressedForegroundBrush" ] as Brush; }
      set { this[ "WindowButtonPressedForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a window button when it is disabled.
    /// </summary>
    public Brush WindowButtonDisabledForegroundBrush
    {
      get { return this[ "WindowButtonDisabledForegroundBrush" ] as Brush; }
      set { this[ "WindowButtonDisabledForegroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the border colour of a checked CheckBox
    /// </summary>
    public Brush CheckBoxCheckedBorderBrush
    {
      get { return this[ "CheckBoxCheckedBorderBrush" ] as Brush; }
      set { this[ "CheckBoxCheckedBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a checked CheckBox
    /// </summary>
    public Brush CheckBoxCheckedBackgroundBrush
    {
      get { return this[ "CheckBoxCheckedBackgroundBrush" ] as Brush; }
      set { this[ "CheckBoxCheckedBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the glyph colour of a checked CheckBox
    /// </summary>
    public Brush CheckBoxCheckedGlyphBrush
    {
      get { return this[ "CheckBoxCheckedGlyphBrush" ] as Brush; }
      set { this[ "CheckBoxCheckedGlyphBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the border colour of a checked RadioButton
    /// </summary>
    public Brush RadioButtonCheckedBorderBrush
    {
      get { return this[ "RadioButtonCheckedBorderBrush" ] as Brush; }
      set { this[ "RadioButtonCheckedBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a checked RadioButton
    /// </summary>
    public Brush RadioButtonCheckedBackgroundBrush
    {
      get { return this[ "RadioButtonCheckedBackgroundBrush" ] as Brush; }
      set { this[ "RadioButtonCheckedBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the glyph colour of a checked RadioButton
    /// </summary>
    public Brush RadioButtonCheckedGlyphBrush
    {
      get { return this[ "RadioButtonCheckedGlyphBrush" ] as Brush; }
      set { this[ "RadioButtonCheckedGlyphBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the TextBox watermark colour
    /// </summary>
    public Brush TextBoxWatermarkBrush
    {
      get { return this[ "TextBoxWatermarkBrush" ] as Brush; }
      set { this[ "TextBoxWatermarkBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a ScrollBar
    /// </summary>
    public Brush ScrollBarBackgroundBrush
    {
      get { return this[ "ScrollBarBackgroundBrush" ] as Brush; }
      set { this[ "ScrollBarBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a ScrollBar thumb
    /// </summary>
    public Brush ScrollBarForegroundBrush
    {
      get { return this[ "ScrollBarForegroundBrush" ] as Brush; }
      set { this[ "ScrollBarForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a ScrollBar thumb when the mouse is over it
    /// </summary>
    public Brush ScrollBarMouseOverForegroundBrush
    {
      get { return this[ "ScrollBarMouseOverForegroundBrush" ] as Brush; }
      set { this[ "ScrollBarMouseOverForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a ScrollBar thumb when it is pressed
    /// </summary>
    public Brush ScrollBarPressedForegroundBrush
    {
      get { return this[ "ScrollBarPressedForegroundBrush" ] as Brush; }
      set { this[ "ScrollBarPressedForegroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the foreground colour of a RepeatButton
    /// </summary>
    public Brush RepeatButtonForegroundBrush
    {
      get { return this[ "RepeatButtonForegroundBrush" ] as Brush; }
      set { this[ "RepeatButtonForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a RepeatButton when the mouse is over it.
    /// </summary>
    public Brush RepeatButtonMouseOverForegroundBrush
    {
      get { return this[ "RepeatButtonMouseOverForegroundBrush" ] as Brush; }
      set { this[ "RepeatButtonMouseOverForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a RepeatButton when it is pressed
    /// </summary>
    public Brush RepeatButtonPressedForegroundBrush
    {
      get { return this[ "RepeatButtonPressedForegroundBrush" ] as Brush; }
      set { this[ "RepeatButtonPressedForegroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a ListItem when the mouse is over it
    /// </summary>
    public Brush ListItemMouseOverBackgroundBrush
    {
      get { return this[ "ListItemMouseOverBackgroundBrush" ] as Brush; }
      set { this[ "ListItemMouseOverBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a selected ListItem
    /// </summary>
    public Brush ListItemSelectedBackgroundBrush
    {
      get { return this[ "ListItemSelectedBackgroundBrush" ] as Brush; }
      set { this[ "ListItemSelectedBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a selected ListItem
    /// </summary>
    public Brush ListItemSelectedForegroundBrush
    {
      get { return this[ "ListItemSelectedForegroundBrush" ] as Brush; }
      set { this[ "ListItemSelectedForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a selected ListItem when the mouse is outside the ListBox
    /// </summary>
    public Brush ListItemSelectedInactiveBackgroundBrush
    {
      get { return this[ "ListItemSelectedInactiveBackgroundBrush" ] as Brush; }
      set { this[ "ListItemSelectedInactiveBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a ProgressBar
    /// </summary>
    public Brush ProgressBarBackgroundBrush
    {
      get { return this[ "ProgressBarBackgroundBrush" ] as Brush; }
      set { this[ "ProgressBarBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a ProgressBar
    /// </summary>
    public Brush ProgressBarForegroundBrush
    {
      get { return this[ "ProgressBarForegroundBrush" ] as Brush; }
      set { this[ "ProgressBarForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a CircleProgressIndicator
    /// </summary>
    public Brush CircleProgressIndicatorForegroundBrush
    {
      get { return this[ "CircleProgressIndicatorForegroundBrush" ] as Brush; }
      set { this[ "CircleProgressIndicatorForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the inner GroupBox border colour
    /// </summary>
    public Brush GroupBoxInnerBorderBrush
    {
      get { return this[ "GroupBoxInnerBorderBrush" ] as Brush; }
      set { this[ "GroupBoxInnerBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the outer GroupBox border colour
    /// </summary>
    public Brush GroupBoxOuterBorderBrush
    {
      get { return this[ "GroupBoxOuterBorderBrush" ] as Brush; }
      set { this[ "GroupBoxOuterBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the shadow colour used in drop shadow effects
    /// </summary>
    public Color DropShadowColor
    {
      // Unlike the brushes, this value is unboxed with a cast. Reading it throws if the theme has
      // no "DropShadowColor" entry, because null cannot be unboxed to Color. It also throws if the
      // entry holds another type, such as a SolidColorBrush.
      get { return (Color)this["DropShadowColor"]; }
      // The Color is boxed anew on every assignment, so the reference check in the indexer never
      // matches. Every set therefore notifies, even when the colour is the same.
      set { this["DropShadowColor"] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a menu
    /// </summary>
    public Brush MenuBackgroundBrush
    {
      get { return this[ "MenuBackgroundBrush" ] as Brush; }
      set { this[ "MenuBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a menu
    /// </summary>
    public Brush MenuForegroundBrush
    {
      get { return this[ "MenuForegroundBrush" ] as Brush; }
      set { this[ "MenuForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a disabled menu
    /// </summary>
    public Brush MenuItemDisabledForegroundBrush
    {
      get { return this[ "MenuItemDisabledForegroundBrush" ] as Brush; }
      set { this[ "MenuItemDisabledForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a menu item separator
    /// </summary>
    public Brush MenuItemSeparatorBorderBrush
    {
      get { return this[ "MenuItemSeparatorBorderBrush" ] as Brush; }
      set { this[ "MenuItemSeparatorBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the highlight colour of a menu item
    /// </summary>
    public Brush MenuItemHighlightedBackgroundBrush
    {
      get { return this[ "MenuItemHighlightedBackgroundBrush" ] as Brush; }
      set { this[ "MenuItemHighlightedBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the icon colour of a menu item
    /// </summary>
    public Brush MenuItemIconForegroundBrush
    {
      get { return this[ "MenuItemIconForegroundBrush" ] as Brush; }
      set { this[ "MenuItemIconForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a sub-menu item
    /// </summary>
    public Brush SubmenuItemBackgroundBrush
    {
      // This key spells Submenu with a lower-case m, while the two highlighted keys below use
      // SubMenu. Lookup is case-sensitive, so each key in XAML must match its own spelling
      // exactly.
      get { return this[ "SubmenuItemBackgroundBrush" ] as Brush; }
      set { this[ "SubmenuItemBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a highlighted sub-menu item
    /// </summary>
    public Brush SubMenuItemHighlightedBackgroundBrush
    {
      get { return this[ "SubMenuItemHighlightedBackgroundBrush" ] as Brush; }
      set { this[ "SubMenuItemHighlightedBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the glyph colour of a highlighted sub-menu item
    /// </summary>
    public Brush SubMenuItemHighlightedGlyphBrush
    {
      get { return this[ "SubMenuItemHighlightedGlyphBrush" ] as Brush; }
      set { this[ "SubMenuItemHighlightedGlyphBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a sub-menu item, or a popup menu
    /// </summary>
    public Brush SubmenuItemBorderBrush
    {
      get { return this[ "SubmenuItemBorderBrush" ] as Brush; }
      set { this[ "SubmenuItemBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a window
    /// </summary>
    public Brush WindowBackgroundBrush
    {
      get { return this[ "WindowBackgroundBrush" ] as Brush; }
      set { this[ "WindowBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a window
    /// </summary>
    public Brush WindowBorderBrush
    {
      get { return this[ "WindowBorderBrush" ] as Brush; }
      set { this[ "WindowBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the titlebar background colour of a window when it is active
    /// </summary>
    public Brush WindowTitleBarBackgroundBrush
    {
      get { return this[ "WindowTitleBarBackgroundBrush" ] as Brush; }
      set { this[ "WindowTitleBarBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the titlebar foreground colour of a window when it is active
    /// </summary>
    public Brush WindowTitleBarForegroundBrush
    {
      get { return this[ "WindowTitleBarForegroundBrush" ] as Brush; }
      set { this[ "WindowTitleBarForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the icon colour of a window when it is active
    /// </summary>
    public Brush WindowTitleBarIconBrush
    {
      get { return this[ "WindowTitleBarIconBrush" ] as Brush; }
      set { this[ "WindowTitleBarIconBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the titlebar background colour of a window when it is inactive
    /// </summary>
    public Brush WindowInactiveTitleBarBackgroundBrush
    {
      get { return this[ "WindowInactiveTitleBarBackgroundBrush" ] as Brush; }
      set { this[ "WindowInactiveTitleBarBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the titlebar foreground colour of a window when it is inactive
    /// </summary>
    public Brush WindowInactiveTitleBarForegroundBrush
    {
      get { return this[ "WindowInactiveTitleBarForegroundBrush" ] as Brush; }
      set { this[ "WindowInactiveTitleBarForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the icon colour of a window when it is inactive
    /// </summary>
    public Brush WindowInactiveTitleBarIconBrush
    {
      get { return this[ "WindowInactiveTitleBarIconBrush" ] as Brush; }
      set { this[ "WindowInactiveTitleBarIconBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the border colour of a Dialog
    /// </summary>
    public Brush DialogBorderBrush
    {
      get { return this[ "DialogBorderBrush" ] as Brush; }
      set { this[ "DialogBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the titlebar background colour of a Dialog
    /// </summary>
    public Brush DialogTitleBarBackgroundBrush
    {
      get { return this[ "DialogTitleBarBackgroundBrush" ] as Brush; }
      set { this[ "DialogTitleBarBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the titlebar foreground colour of a Dialog
    /// </summary>
    public Brush DialogTitleBarForegroundBrush
    {
      get { return this[ "DialogTitleBarForegroundBrush" ] as Brush; }
      set { this[ "DialogTitleBarForegroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the normal background colour of an inactive TabItem
    /// </summary>
    public Brush TabItemBackgroundBrush
    {
      get { return this[ "TabItemBackgroundBrush" ] as Brush; }
      set { this[ "TabItemBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a TabItem when the mouse is over it
    /// </summary>
    public Brush TabItemMouseOverBackgroundBrush
    {
      get { return this[ "TabItemMouseOverBackgroundBrush" ] as Brush; }
      set { this[ "TabItemMouseOverBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a disabled TabItem
    /// </summary>
    public Brush TabItemDisabledBackgroundBrush
    {
      get { return this[ "TabItemDisabledBackgroundBrush" ] as Brush; }
      set { this[ "TabItemDisabledBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a disabled TabItem
    /// </summary>
    public Brush TabItemDisabledBorderBrush
    {
      get { return this[ "TabItemDisabledBorderBrush" ] as Brush; }
      set { this[ "TabItemDisabledBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a disabled ListView
    /// </summary>
    public Brush ListViewDisabledBackgroundBrush
    {
      get { return this[ "ListViewDisabledBackgroundBrush" ] as Brush; }
      set { this[ "ListViewDisabledBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the normal header background colour of a ListView
    /// </summary>
    public Brush ListViewHeaderBackgroundBrush
    {
      get { return this[ "ListViewHeaderBackgroundBrush" ] as Brush; }
      set { this[ "ListViewHeaderBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the MouseOver header background colour of a ListView
    /// </summary>
    public Brush ListViewHeaderMouseOverBackgroundBrush
    {
      get { return this[ "ListViewHeaderMouseOverBackgroundBrush" ] as Brush; }
      set { this[ "ListViewHeaderMouseOverBackgroundBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a ToolTip
    /// </summary>
    public Brush ToolTipBackgroundBrush
    {
      get { return this[ "ToolTipBackgroundBrush" ] as Brush; }
      set { this[ "ToolTipBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the foreground colour of a ToolTip
    /// </summary>
    public Brush ToolTipForegroundBrush
    {
      get { return this[ "ToolTipForegroundBrush" ] as Brush; }
      set { this[ "ToolTipForegroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a ToolTip
    /// </summary>
    public Brush ToolTipBorderBrush
    {
      get { return this[ "ToolTipBorderBrush" ] as Brush; }
      set { this[ "ToolTipBorderBrush" ] = value; }
    }

    /// <summary>
    /// Specifies the background colour of a Slider's thumb
    /// </summary>
    public Brush SliderThumbBackgroundBrush
    {
      get { return this[ "SliderThumbBackgroundBrush" ] as Brush; }
      set { this[ "SliderThumbBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a Slider's thumb
    /// </summary>
    public Brush SliderThumbBorderBrush
    {
      get { return this[ "SliderThumbBorderBrush" ] as Brush; }
      set { this[ "SliderThumbBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a Slider's thumb when the mouse is over it.
    /// </summary>
    public Brush SliderThumbMouseOverBackgroundBrush
    {
      get { return this[ "SliderThumbMouseOverBackgroundBrush" ] as Brush; }
      set { this[ "SliderThumbMouseOverBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a Slider's thumb when the mouse is over it.
    /// </summary>
    public Brush SliderThumbMouseOverBorderBrush
    {
      get { return this[ "SliderThumbMouseOverBorderBrush" ] as Brush; }
      set { this[ "SliderThumbMouseOverBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a Slider's thumb when dragging it.
    /// </summary>
    public Brush SliderThumbDraggingBorderBrush
    {
      get { return this[ "SliderThumbDraggingBorderBrush" ] as Brush; }
      set { this[ "SliderThumbDraggingBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a Slider's thumb when dragging it.
    /// </summary>
    public Brush SliderThumbDraggingBackgroundBrush
    {
      get { return this[ "SliderThumbDraggingBackgroundBrush" ] as Brush; }
      set { this[ "SliderThumbDraggingBackgroundBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the border colour of a slider's track.
    /// </summary>
    public Brush SliderTrackBorderBrush
    {
      get { return this[ "SliderTrackBorderBrush" ] as Brush; }
      set { this[ "SliderTrackBorderBrush" ] = value; }
    }
    /// <summary>
    /// Specifies the background colour of a slider's track.
    /// </summary>
    public Brush SliderTrackBackgroundBrush
    {
      get { return this[ "SliderTrackBackgroundBrush" ] as Brush; }
      set { this[ "SliderTrackBackgroundBrush" ] = value; }
    }
  }
}
