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
        public int Id { get; }

        /// <summary>
        /// The local time at which it fires (the time it was set plus its seconds).
        /// </summary>
        public DateTime FireTime { get; }

        public LocalNotification(string body, int id, DateTime fireTime)
        {
            Body = body;
            Id = id;
            FireTime = fireTime;
        }
    }
}
