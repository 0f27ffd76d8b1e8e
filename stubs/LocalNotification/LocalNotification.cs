// Stand-in for the Android local notification plugin (global class LocalNotification): each scheduled notification
// is printed and kept in Scheduled until ClearNotifications cancels them all.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notification
    {
        public int id;
        public long delayMs;
        public bool sound;
    }

    /// <summary>The notifications scheduled and not cancelled, for tests to read.</summary>
    public static readonly List<Notification> Scheduled = new List<Notification>();

    public static void SendNotification(int id, long delayMs, string title, string message, Color bgColor, bool sound = true, bool vibrate = true, bool lights = true, string smallIcon = "", string bigIcon = "", string soundName = null, string channel = "default")
    {
        Scheduled.Add(new Notification { id = id, delayMs = delayMs, sound = sound });
        Debug.Log("Notification " + id + " in " + delayMs + " ms: " + title + ": " + message);
    }

    public static void ClearNotifications()
    {
        Scheduled.Clear();
        Debug.Log("Notifications cleared");
    }
}
