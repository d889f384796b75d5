using System.Globalization;
using Prism.Events;

namespace Valvobex.Cronos.Windows.Shell.Infrastructure.Events
{
    /// <summary>
    /// Published with the new culture when the UI language changes.
    /// </summary>
    public class LanguageChangedEvent : PubSubEvent<CultureInfo>
    {
    }

    /// <summary>
    /// Published with the user name when a user logs in or out (empty when none is logged in).
    /// </summary>
    public class UserStatusChanged : PubSubEvent<string>
    {
    }
}
