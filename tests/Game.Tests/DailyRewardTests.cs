using System;
using System.Linq;
using System.Text.RegularExpressions;
using Scripts.GameLogic.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The daily reward window of the start menu: coin days, the skin day, one claim a day.</summary>
    public class DailyRewardTests : GameTest
    {
        private const string Window = "UI_Canvas/UIDailyReward(Clone)";
        private const string Claim = Window + "/_content/UIDailyRewardCell(Clone)/getRewardButton";

        /// <summary>Launches until the start menu has opened the reward window.</summary>
        private void OpenRewardWindow()
        {
            // The menu opens with the reward state however slow the machine.
            HoldTimeUntil(() => DailyRewardManager.Instance.dailyInfos.Count == 5);
            WaitUntil(() => IsActive(Window), 5);
            Wait(0.1f);
        }

        [Fact]
        public void ClaimingTodayAddsTheCoinsOnceAndTheSecondClaimIsRefused()
        {
            StartServer();
            OpenRewardWindow();
            Assert.Contains(Window + "/_content/UIDailyRewardCell(Clone)/coinRewardNode/coinRewardText \"+50\"", Unindexed(Screen()));
            Assert.False(IsActive(Window + "/_btnClose"));

            // A double tap sends the claim twice before the first reply.
            Click(Claim);
            Click(Claim);
            WaitForServer(() => GameManager.GetInstance().TotalCoin == 50 && MessageBoxText() != null);
            Assert.Equal("You have already checked in today!", MessageBoxText());
            Assert.Equal(50, Server.Users.FindByDevice(SystemInfo.deviceUniqueIdentifier).Coins);
            Assert.Equal("50", TextAt("UI_Canvas/GameStartUI/_txtCoin"));
            Assert.False(IsActive(Claim));
            Assert.True(IsActive(Window + "/_content/UIDailyRewardCell(Clone)/checkMarkImage"));
            Assert.True(IsActive(Window + "/_btnClose"));

            // The reward number fades in and out three times, in step with its pulse.
            Text reward = GameObject.Find(Window + "/_content/UIDailyRewardCell(Clone)/coinRewardNode/coinRewardText").GetComponent<Text>();
            Wait(1.25f);
            Assert.InRange(reward.color.a, 0.55f, 0.95f);
            Wait(2f);
            Assert.Equal(1f, reward.color.a, 3);

            Click(Window + "/_btnClose");
            Wait(0.1f);
            Assert.False(IsActive(Window));
            Restart();
            WaitForServer(() => DailyRewardManager.Instance.dailyInfos.Count == 5);
            WaitForMenu();
            Assert.False(IsActive(Window));
            AssertRanClean();
        }

        /// <summary>Opens the window for a player with daysTaken rewards, the last yesterday.</summary>
        private GameServer.UserRecord OpenRewardWindowAfter(int daysTaken)
        {
            StartServer();
            GameServer.UserRecord user = DeviceUser();
            user.DailyDays = daysTaken;
            user.LastDailyDate = DateTime.Today.AddDays(-1);
            OpenRewardWindow();
            return user;
        }

        [Fact]
        public void FifthDayDrawsAFreeSkin()
        {
            GameServer.UserRecord user = OpenRewardWindowAfter(4);
            Assert.Contains(Window + "/_content/UIDailyRewardCell(Clone)/skinRewardNode/Label \"Mystery Skin\"", Unindexed(Screen()));

            Click(Claim);
            WaitForServer(() => IsActive("UI_Canvas/UILottery(Clone)"));
            int skin = SkinManager.Instance.CurrentLotterySkin;
            Assert.True(SkinManager.Instance.HasThisSkin(skin));
            Assert.True(user.HasSkin(skin));
            Assert.Equal(0, user.Coins);
            Assert.Equal(0, GameManager.GetInstance().TotalCoin);
            Assert.Equal("0", Requests("/account/get_skin").Single().Form["cost"]);
            AssertRanClean();
        }

        [Fact]
        public void ASecondCycleOffersItsNextDay()
        {
            GameServer.UserRecord user = OpenRewardWindowAfter(7);
            // Two taken this cycle: only the third day can be claimed.
            Assert.Single(Regex.Matches(Screen(), "/getRewardButton"));
            Click(Claim);
            WaitForServer(() => GameManager.GetInstance().TotalCoin == 150);
            Assert.Equal(8, user.DailyDays);
            AssertRanClean();
        }
    }
}
