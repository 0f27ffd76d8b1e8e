// Stand-in for the Kochava SDK (global class Kochava): Tracker records and prints each event it is sent.
using System.Collections.Generic;
using UnityEngine;

public class Kochava
{
    public enum EventType
    {
        Purchase
    }

    public class Event
    {
        public readonly EventType standardEventType;
        public double price;
        public string name;
        public string currency;

        public Event(EventType standardEventType)
        {
            this.standardEventType = standardEventType;
        }
    }

    public static class Tracker
    {
        /// <summary>Every event sent, in order, for tests to read.</summary>
        public static readonly List<string> SentEvents = new List<string>();

        public static void SendEvent(string eventName) => Record(eventName);

        public static void SendEvent(Event kochavaEvent)
        {
            Record(kochavaEvent.standardEventType + " " + kochavaEvent.name + " " + kochavaEvent.price + " " + kochavaEvent.currency);
        }

        private static void Record(string line)
        {
            SentEvents.Add(line);
            Debug.Log("Kochava event: " + line);
        }
    }
}
