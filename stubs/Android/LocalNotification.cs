// Stand-in for a local notification that the Java DDJni schedules with the system (setNotificationNew).
using System;

namespace com.cocos2d.fendetec.template
{
    /// <summary>
    /// One scheduled local notification, as DDJni.setNotificationNew received it.
    /// </summary>
    public class LocalNotification
    {
        public string Body { get; }
        public string Title { get; }
        public int Seconds { get; }
        public int Id { get; }

        /// <summary>
        /// The local time at which it fires (the time it was set plus Seconds).
        /// </summary>
        public DateTime FireTime { get; }

        public LocalNotification(string body, string title, int seconds, int id, DateTime fireTime)
        {
            Body = body;
            Title = title;
            Seconds = seconds;
            Id = id;
            FireTime = fireTime;
        }
    }
}
