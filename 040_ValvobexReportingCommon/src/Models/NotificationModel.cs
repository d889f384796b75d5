/*
 * Holds one pop-up message: title, text, image, severity and how long it stays. The constructor
 * stamps the issue time with the local clock and defaults to five seconds and Information.
 */
namespace Valvobex.Reporting.Common.Models
{
    using System;

    public class NotificationModel
    {
        public NotificationModel()
        {
            IssuedTime = DateTime.Now;
            Lifetime = TimeSpan.FromSeconds(5);
            Notification = NotificationType.Information;
        }

        public string Title { get; set; }
        public string Text { get; set; }
        public object Image { get; set; }
        public DateTime IssuedTime { get; set; }
        public TimeSpan Lifetime { get; set; }
        public NotificationType Notification { get; set; }
    }
}
