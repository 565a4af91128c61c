using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start menu's remove-ads, rank and share buttons and the comment prompt after rounds.</summary>
    public class MenuTests : GameTest
    {
        private const string Menu = "UI_Canvas/GameStartUI";
        private const string Comment = "UI_Canvas/UIComment(Clone)";
        private const string Result = "UI_Canvas/GameRebornUI(Clone)";

        /// <summary>The menu after the splash and the privacy consent, with the guide done.</summary>
        private static void ToMenu()
        {
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            Wait(4);
            Click("UI_Canvas/PopupUserProtocolUI/_btnAgree");
        }

        /// <summary>Plays a round until the snake dies and goes back to the menu through the challenge screen.</summary>
        private static void PlayRoundBackToMenu()
        {
            Click(Menu + "/_btnStart");
            WaitUntil(() => IsActive(Result), 120);
            Wait(1);
            Click(Result + "/_btnAgain");
            WaitUntil(() => !IsActive(Result), 2);
            Wait(0.1f);
            WaitUntil(() => IsActive("UI_Canvas/GameChallengeUpdateUI/backgroundButton"), 10);
            Click("UI_Canvas/GameChallengeUpdateUI/backgroundButton");
            WaitUntil(() => IsActive(Menu), 5);
            Wait(0.1f);
        }

        private List<Dictionary<string, string>> CommentReports()
        {
            lock (Server.Received)
            {
                return Server.Received.Where(r => r.Path.EndsWith("/logstores/comment_log/track")).Select(r => r.Query).ToList();
            }
        }

        [Fact]
        public void CommentPromptAfterARoundReportsTheRefusalAndStaysAway()
        {
            StartServer();
            PlayerPrefs.SetInt("HighestScore", 500);
            ToMenu();
            Assert.False(IsActive(Comment));

            PlayRoundBackToMenu();
            Assert.True(IsActive(Comment));
            Click(Comment + "/_btnRefuse");
            WaitForServer(() => CommentReports().Count == 1);
            Assert.Equal("3", CommentReports()[0]["comment_status"]);
            Assert.Equal(GameManager.GetInstance().UserID, CommentReports()[0]["uid"]);
            Wait(0.1f);
            Assert.False(IsActive(Comment));

            // Back to the menu from the skin gallery: the refused prompt stays away.
            Click(Menu + "/_btnSkin");
            Wait(0.1f);
            Click("UI_Canvas/UISkin(Clone)/_topBar/_btnBack");
            WaitUntil(() => IsActive(Menu), 5);
            Wait(0.1f);
            Assert.False(IsActive(Comment));
            AssertRanClean();
        }

        [Fact]
        public void RankSignsInShowsTheLeaderboardAndLaterBestsAreReported()
        {
            PlayerPrefs.SetInt("HighestScore", 4);
            ToMenu();
            // The menu hides the rank and share buttons (src/UIStartGame.cs:152-153); shown here to reach them.
            Assert.False(IsActive(Menu + "/_btnRank"));
            Assert.False(IsActive(Menu + "/_btnShare"));
            UIStartGame menu = GameObject.Find(Menu).GetComponent<UIStartGame>();
            menu.rankContainer.SetActive(true);
            menu.shareContainer.SetActive(true);

            Click(Menu + "/_btnRank");
            Assert.True(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(1, Social.LeaderboardShown);
            Assert.Equal(new[] { (4L, "snake_rank") }, Social.ReportedScores);
            Click(Menu + "/_btnRank");
            Wait(0.1f);
            Assert.Equal(2, Social.LeaderboardShown);
            Assert.Single(Social.ReportedScores);

            // Sharing only logs: nothing opens.
            string before = Screen();
            Click(Menu + "/_btnShare");
            Wait(0.1f);
            Assert.Equal(before, Screen());

            // A round that beats the best reports the new best.
            PlayRoundBackToMenu();
            int best = PlayerPrefs.GetInt("HighestScore");
            Assert.True(best > 4);
            Assert.Equal(new[] { (4L, "snake_rank"), (best, "snake_rank") }, Social.ReportedScores);
            AssertRanClean();
        }

        [Fact]
        public void RemoveAdsAnswersAlreadyPurchasedAndIsHiddenInChinese()
        {
            StartServer();
            ToMenu();
            Click(Menu + "/_btnRemoveAd");
            Wait(0.1f);
            Assert.Equal("You have purchased this product!", MessageBoxText());
            Assert.False(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            lock (Server.Received)
            {
                Assert.DoesNotContain(Server.Received, r => r.Path.EndsWith("/order/create_order"));
            }

            RestartInChinese();
            Wait(4);
            Assert.True(IsActive(Menu + "/_btnStart"));
            Assert.False(IsActive(Menu + "/_btnRemoveAd"));
            AssertRanClean();
        }
    }
}
