/*
 * Plain data record for one local notification: a numeric id, a tag, a title, the message text and
 * a delay in seconds that LocalNotificationHandler adds to the current time when scheduling. The
 * constructor sets the values once, and they are exposed through public fields and matching
 * read-only properties.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VoxelBusters.NativePlugins;


namespace Blackjack.Configuration
{
    public class LocalNotification
    {
        public int id;
        public string tag;
        public string title;
        public string message;
        public long secondsFromNow;

        public LocalNotification(int id, string title, string message, string tag, long secondsFromNow)
        {
            this.id = id;
            this.title = title;
            this.message = message;
            this.tag = tag;
            this.secondsFromNow = secondsFromNow;
        }

        public int Id { get { return id; } }

        public string Title { get { return title; } }

        public string Message { get { return message; } }

        public string Tag { get { return tag; } }

        public long SecondsFromNow { get { return secondsFromNow; } }
    }
}
