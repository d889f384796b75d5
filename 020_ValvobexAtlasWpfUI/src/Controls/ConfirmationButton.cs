/*
 * Button that can consult a caller-supplied predicate before a click proceeds; when confirmation
 * is required and a predicate is set, its return value decides whether the normal click handling
 * (Click event and command) runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    [StyleTypedPropertyAttribute(Property = "Style", StyleTargetType = typeof(System.Windows.Controls.Button))]
    internal class ConfirmationButton : Button
    {
        /// <summary>
        /// Registered without metadata, so it defaults to false and clicks pass straight through.
        /// </summary>
        public static readonly DependencyProperty IsActionConfirmationRequiredProperty =
            DependencyProperty.Register("IsActionConfirmationRequired", typeof(bool),
            typeof(ConfirmationButton));

        public static readonly DependencyProperty ConfirmationActionProperty =
            DependencyProperty.Register("ConfirmationAction", typeof(Func<bool>),
            typeof(ConfirmationButton));

        public bool IsActionConfirmationRequired
        {
            get { return (bool) GetValue(IsActionConfirmationRequiredProperty); }
            set { SetValue(IsActionConfirmationRequiredProperty, value); }
        }

        public Func<bool> ConfirmationAction
        {
            get { return (Func<bool>)GetValue(ConfirmationActionProperty); }
            set { SetValue(ConfirmationActionProperty, value); }
        }

        protected override void OnClick()
        {
            var shouldCallBaseClickEvent = true;

            // A missing predicate does not block the click even when confirmation is required; a
            // false result swallows the click, and an exception from the predicate propagates out
            // of OnClick.
            if (IsActionConfirmationRequired && ConfirmationAction != null)
            {
                shouldCallBaseClickEvent = ConfirmationAction();
            }

            if (shouldCallBaseClickEvent)
            {
                base.OnClick();
            }
        }
    }
}
