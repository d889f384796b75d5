/*
 * Toggle button that behaves like one radio button in a group. Buttons that share a GroupId learn
 * of each other through the messenger: checking one publishes a CheckedMessage, and every other
 * subscribed button in that group unchecks itself on the UI dispatcher. ProhibitCheck and
 * ProhibitUncheck block user toggling in either direction, so a checked button can be made to stay
 * checked until another one is chosen.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Valvobex.Atlas.Wpf.Controls
{
  /// <summary>
  /// Simple toggle button specialization that should never change state unless explicitly told to.
  /// </summary>
  public class AtlasExclusiveToggleButton : ToggleButton
  {
    public static readonly DependencyProperty ProhibitUncheckProperty = DependencyProperty.Register(
      "ProhibitUncheck", typeof(bool), typeof(AtlasExclusiveToggleButton), new UIPropertyMetadata(false));

    public static readonly DependencyProperty ProhibitCheckProperty = DependencyProperty.Register(
      "ProhibitCheck", typeof(bool), typeof(AtlasExclusiveToggleButton), new UIPropertyMetadata(false));

    public static readonly DependencyProperty GroupIdProperty = DependencyProperty.Register(
      "GroupId", typeof(string), typeof(AtlasExclusiveToggleButton), new PropertyMetadata(null));

    static AtlasExclusiveToggleButton()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasExclusiveToggleButton), new FrameworkPropertyMetadata(typeof(AtlasExclusiveToggleButton)));
    }

    public bool ProhibitUncheck
    {
      get
      {
        return (bool)GetValue(ProhibitUncheckProperty);
      }
      set
      {
        SetValue(ProhibitUncheckProperty, value);
      }
    }

    public bool ProhibitCheck
    {
      get
      {
        return (bool)GetValue(ProhibitCheckProperty);
      }
      set
      {
        SetValue(ProhibitCheckProperty, value);
      }
    }

    public string GroupId
    {
      get
      {
        return (string)GetValue(GroupIdProperty);
      }
      set
      {
        SetValue(GroupIdProperty, value);
      }
    }
    
    public AtlasExclusiveToggleButton()
      : base()
    {
      // Subscribes each new button; the handler switches to the UI dispatcher before it touches
      // IsChecked.
      Messenger.Instance.Subscribe<CheckedMessage>(
        m => Common.Threading.Run.Dispatched(() =>
          {
            // Null GroupIds compare equal, so buttons without a group form one shared group.
            if (m.GroupId != GroupId) return;

            if (!Equals(m.Sender, this))
            {
              if (IsChecked.GetValueOrDefault() && IsChecked.HasValue)
              {
                IsChecked = false;
              }
            }
          }));
    }

    protected override void OnToggle()
    {
      // Toggles from unchecked to checked only when checking is allowed, and from checked to
      // unchecked only when unchecking is allowed. An indeterminate (null) state matches neither
      // case, so the click is ignored.
      if ((!ProhibitCheck && ((IsChecked.GetValueOrDefault() == false) && IsChecked.HasValue))
        || (!ProhibitUncheck && (IsChecked.GetValueOrDefault() && IsChecked.HasValue)))
      {
        base.OnToggle();
      }
    }

    protected override void OnChecked(RoutedEventArgs e)
    {
      base.OnChecked(e);
      // Published asynchronously after the base handling, so the other buttons in the group
      // uncheck afterwards.
      Messenger.Instance.PublishAsync(new CheckedMessage(this, GroupId));
    }

    internal class CheckedMessage : TinyMessenger.IAtlasMessageBase
    {
      public string GroupId { get; private set; }

      public CheckedMessage(object sender, string groupId)
        : base(sender)
      {
        GroupId = groupId;
      }
    }
  }
}
