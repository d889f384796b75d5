/*
 * Severity of a notification, ordered Information, Warning, Error from zero upward.
 */
namespace Valvobex.Reporting.Common.Models
{
    public enum NotificationType
    {
        Information,
        Warning,
        Error
    }
}
