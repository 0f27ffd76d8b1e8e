/*
 * Schedules local notifications while the app is in the background. On pause it queues the daily
 * config under id 1 and the one-week config under id 2, and on resume or startup it clears every
 * pending notification. ScheduleNoti turns a config into a delay in minutes, either a fixed delay
 * or the time until a set hour and minute tomorrow, and sends it in milliseconds.
 */
using System;
using UnityEngine;
using System.Timers;
using Random = UnityEngine.Random;

namespace DORLAVIA
{
    public class NotiController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField]
        private NotiConfig m_DailyNoti;
        [SerializeField]
        private NotiConfig m_OneWeekNoti;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.SCHEDULE_DAILY_NOTI:
                    break;
            }
        }

        public void BehaviourStart(EventController eventController)
        {
            LocalNotification.ClearNotifications();
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        public void BehaviourUpdate()
        {
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                ScheduleNoti(m_DailyNoti, 1);
                ScheduleNoti(m_OneWeekNoti, 2);
            }
            else
                LocalNotification.ClearNotifications();
        }

        private void ScheduleNoti(NotiConfig config, int id)
        {
            var haveSound = false;
            // An empty sound is set to null on the config object itself and turns the notification
            // sound off.
            if (string.IsNullOrEmpty(config.Sound))
            {
                haveSound = false;
                config.Sound = null;
            }
            else
                haveSound = true;

            int delay = 0;
            // isTest forces a zero delay; the TimeDelay type otherwise uses config.TimeDelay as
            // minutes.
            if (config.Type == ScheduleType.TimeDelay || config.isTest)
            {
                delay = config.TimeDelay;
                if(config.isTest)
                    delay = 0;
            }
            else
            {
                // A set time always targets tomorrow, even if today's time is still ahead: with
                // 09:00 configured, the delay from 22:30 is 630 minutes and from 07:00 it is 1560.
                // The cast to int drops leftover seconds.
                var now = DateTime.Now;
                var tomorrow = now.AddDays(1);
                var fireTime = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, config.TimeStatic.hour, config.TimeStatic.min, 0);
                delay = (int)(fireTime - now).TotalMinutes;

            }

            // Minutes to milliseconds, so 630 minutes gives 37,800,000 ms.
            long delayMs = delay * 1000 * 60;
            LocalNotification.SendNotification(id, delayMs, config.Title, config.GetRandomMsg(), Color.white, haveSound, config.IsVibration, true, config.SmallIc, config.LargeIc, config.Sound, "default");
        }
    }
}
