/*
 * Tests the game's services through the ServicesManager singleton. They cover interstitial pacing,
 * store purchases checked against their receipts, and daily missions kept in the normal data
 * service. Each test starts a host from GameTest. The mission test quits and starts the host again
 * to see what the saved data carries over. It also moves the stored mission day back by hand to
 * act out the next day.
 */
using System;
using System.Collections.Generic;
using DORLAVIA;
using Root;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests : GameTest
    {
        [Fact]
        public void An_interstitial_shows_at_most_once_per_interval_and_the_follow_up_always_comes()
        {
            var host = StartHost();
            int closed = 0, shown = 0;
            // The same 60-second interval is passed on every call, so it is the 61-second wait
            // that lets a later call show an ad again.
            ServicesManager.instance.ShowFullAdsWithTime(60f, () => closed++, () => shown++);
            host.Wait(61f);
            ServicesManager.instance.ShowFullAdsWithTime(60f, () => closed++, () => shown++);
            ServicesManager.instance.ShowFullAdsWithTime(60f, () => closed++, () => shown++);

            // closed counts the follow-up of all three calls, while shown counts one ad across
            // them. A call that shows no ad still runs its follow-up.
            Assert.Equal(3, closed);
            Assert.Equal(1, shown);
        }

        [Fact]
        public void The_store_grants_nothing_unpaid_and_a_paid_receipt_is_refused()
        {
            StartHost();
            string id = Resources.LoadAll<IapItem>("IapItems")[0].Id;
            var answers = new List<bool>();

            // With no test answer set, the purchase is answered unpaid and the callback adds a
            // single false.
            ServicesManager.IAP().PurchaseProduct(id, answers.Add);
            Assert.Equal(new[] { false }, answers);

            // The next purchase is paid at the store, but its receipt fails validation. The
            // callback is not called again, the product is not marked purchased, and the refusal
            // is logged.
            UnityPurchasing.TestAnswerNextPurchasePaid();
            ServicesManager.IAP().PurchaseProduct(id, answers.Add);
            Assert.Equal(new[] { false }, answers);
            Assert.False(((IapUnityModule)ServicesManager.IAP()).IsProductPurchased(id));
            Assert.Contains(Log, line => line.Contains("Invalid receipt"));
        }

        /// <summary>
        /// One mission, keyed "shots", that is complete at a value of 3.
        /// </summary>
        private static readonly DailyMissionConfig[] s_Missions = { new DailyMissionConfig { KeyName = "shots", ConditionValue = 3 } };

        /// <summary>
        /// The module stores its day under "MissionDay", which is the key the test later moves back
        /// a day. The change hour defaults to 0.
        /// </summary>
        private static DailyMissionModule Missions(int hourChangeDay = 0)
        {
            var missions = new DailyMissionModule("Missions", "MissionDay", hourChangeDay, ServicesManager.DataNormal());
            missions.SetConfig(s_Missions);
            return missions;
        }

        [Fact]
        public void Daily_missions_track_progress_and_claims_keep_them_for_the_day_and_start_over_on_the_next()
        {
            var host = StartHost();
            var missions = Missions();
            // A value of 2 is under the condition of 3, so there is no reward yet. Adding 1 more
            // reaches 3 and makes the reward unclaimed.
            missions.AddValue("shots", 2);
            Assert.False(missions.IsRewardUnClaim("shots"));
            missions.AddValue("shots", 1);
            Assert.True(missions.IsRewardUnClaim("shots"));
            missions.ClaimReward("shots");
            Assert.False(missions.IsRewardUnClaim("shots"));
            // Progress is saved before Quit so that the next host reads 3 and the claim back.
            missions.SaveData();
            host.Quit();

            host = StartHost();
            var sameDay = Missions();
            Assert.Equal(3, sameDay.GetValue("shots"));
            Assert.True(sameDay.IsClaimedReward("shots"));
            // A mission configured after the progress was saved starts at zero beside it.
            sameDay.SetConfig(new[] { new DailyMissionConfig { KeyName = "wins", ConditionValue = 1 } });
            sameDay.AddValue("wins", 1);
            Assert.True(sameDay.IsRewardUnClaim("wins"));
            Assert.Equal(3, sameDay.GetValue("shots"));
            host.Quit();

            // A day later the day the missions stored is yesterday.
            IDataService data = ServicesManager.DataNormal();
            // The stored day becomes one day earlier, read with DateTime.MinValue as the fallback.
            // PlayerPrefs.Save writes it before the next start reads it.
            data.SetObject("MissionDay", data.GetObject("MissionDay", DateTime.MinValue).AddDays(-1));
            PlayerPrefs.Save();
            StartHost();
            var nextDay = Missions();
            Assert.Equal(0, nextDay.GetValue("shots"));
            Assert.False(nextDay.IsClaimedReward("shots"));
        }

        [Fact]
        public void The_missions_start_over_at_their_change_hour()
        {
            StartHost();
            int hour = DateTime.Now.Hour;
            // With the change hour 6 hours ahead, the remaining time lies between 5 and 6 hours.
            // For example, at 14:20 the change is at 20:00, which leaves 5h40m. The 12-hour case
            // is bounded the same way.
            Assert.InRange<uint>(Missions((hour + 6) % 24).GetSecondsRemainTime(), 5 * 3600, 6 * 3600);
            Assert.InRange<uint>(Missions((hour + 12) % 24).GetSecondsRemainTime(), 11 * 3600, 12 * 3600);
        }
    }
}
