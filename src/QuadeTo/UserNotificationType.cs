using System;

namespace QuadeTo
{
    /// <summary>
    /// A message to the user shown in the notification viewer; IsRead tells the unread count apart.
    /// </summary>
    public class UserNotificationType
    {
        public DateTime Received { get; set; } = DateTime.Now;
        public string Message { get; set; }
        public bool IsRead { get; set; }
    }
}
