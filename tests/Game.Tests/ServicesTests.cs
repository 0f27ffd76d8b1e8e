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
        public void Data_saved_by_one_start_is_read_by_the_next()
        {
            StartHost();
            ServicesManager.DataSecure().SetObject("Probe", new List<int> { 3, 4 });
            ServicesManager.DataNormal().SetBool("Flag", true);
            EngineLoop.ApplicationQuit();

            StartHost();
            Assert.Equal(new List<int> { 3, 4 }, ServicesManager.DataSecure().GetObject<List<int>>("Probe", null));
            Assert.True(ServicesManager.DataNormal().GetBool("Flag"));
            Assert.Null(ServicesManager.DataNormal().GetObject<List<int>>("Probe", null));
        }

        [Fact]
        public void An_interstitial_shows_at_most_once_per_interval_and_the_follow_up_always_comes()
        {
            var host = StartHost();
            int closed = 0, shown = 0;
            ServicesManager.instance.ShowFullAdsWithTime(60f, () => closed++, () => shown++);
            host.Wait(61f);
            ServicesManager.instance.ShowFullAdsWithTime(60f, () => closed++, () => shown++);
            ServicesManager.instance.ShowFullAdsWithTime(60f, () => closed++, () => shown++);

            Assert.Equal(3, closed);
            Assert.Equal(1, shown);
        }

        [Fact]
        public void The_score_service_keeps_the_best()
        {
            StartHost();
            ServicesManager.Score().SetNewBestHighScore(5, "board");
            ServicesManager.Score().SetNewBestHighScore(3, "board");
            Assert.Equal(5, ServicesManager.Score().GetBestHighScore("board"));
        }

        [Fact]
        public void The_store_grants_nothing_unpaid_and_a_paid_receipt_is_refused()
        {
            StartHost();
            string id = Resources.LoadAll<IapItem>("IapItems")[0].Id;
            var answers = new List<bool>();

            ServicesManager.IAP().PurchaseProduct(id, answers.Add);
            Assert.Equal(new[] { false }, answers);

            UnityPurchasing.TestAnswerNextPurchasePaid();
            ServicesManager.IAP().PurchaseProduct(id, answers.Add);
            Assert.Equal(new[] { false }, answers);
            Assert.False(((IapUnityModule)ServicesManager.IAP()).IsProductPurchased(id));
            Assert.Contains(Log, line => line.Contains("Invalid receipt"));
        }

        [Fact]
        public void Daily_missions_track_progress_and_claims_and_start_over_on_a_new_day()
        {
            StartHost();
            IDataService data = ServicesManager.DataNormal();
            var config = new[] { new DailyMissionConfig { KeyName = "shots", ConditionValue = 3 } };
            var missions = new DailyMissionModule("Missions", "MissionDay", 0, data);
            missions.SetConfig(config);
            missions.AddValue("shots", 2);
            Assert.False(missions.IsRewardUnClaim("shots"));
            missions.AddValue("shots", 1);
            Assert.True(missions.IsRewardUnClaim("shots"));
            missions.ClaimReward("shots");
            Assert.False(missions.IsRewardUnClaim("shots"));
            missions.SaveData();

            var sameDay = new DailyMissionModule("Missions", "MissionDay", 0, data);
            sameDay.SetConfig(config);
            Assert.Equal(3, sameDay.GetValue("shots"));
            Assert.True(sameDay.IsClaimedReward("shots"));

            data.SetObject("MissionDay", DateTime.Now.AddDays(-1));
            var nextDay = new DailyMissionModule("Missions", "MissionDay", 0, data);
            nextDay.SetConfig(config);
            Assert.Equal(0, nextDay.GetValue("shots"));
            Assert.False(nextDay.IsClaimedReward("shots"));
        }
    }
}
