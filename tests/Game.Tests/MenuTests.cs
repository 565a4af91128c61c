using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start menu's remove-ads and rank buttons and the comment prompt after rounds.</summary>
    public class MenuTests : GameTest
    {
        private const string Menu = "UI_Canvas/GameStartUI";
        private const string Comment = "UI_Canvas/UIComment(Clone)";
        private const string Result = "UI_Canvas/GameRebornUI(Clone)";
        private const string CommentReport = "/logstores/comment_log/track";

        /// <summary>Plays a round until the snake dies and goes back to the menu through the challenge screen.</summary>
        private static void PlayRoundBackToMenu()
        {
            PlayRoundAndClickAgain();
            WaitUntil(() => !IsActive(Result), 2);
            Wait(0.1f);
            WaitUntil(() => IsActive("UI_Canvas/GameChallengeUpdateUI/backgroundButton"), 10);
            Click("UI_Canvas/GameChallengeUpdateUI/backgroundButton");
            WaitForMenu();
        }

        [Fact]
        public void CommentPromptAfterARoundReportsTheRefusalAndStaysAway()
        {
            StartServer();
            PlayerPrefs.SetInt("HighestScore", 500);
            ToMenu();
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            Assert.False(IsActive(Comment));

            PlayRoundBackToMenu();
            Assert.True(IsActive(Comment));
            Click(Comment + "/_btnRefuse");
            WaitForServer(() => Requests(CommentReport).Count == 1);
            Assert.Equal("3", Requests(CommentReport)[0].Query["comment_status"]);
            Assert.Equal(GameManager.GetInstance().UserID, Requests(CommentReport)[0].Query["uid"]);
            Wait(0.1f);
            Assert.False(IsActive(Comment));

            // Back to the menu from the skin gallery: the refused prompt stays away.
            Click(Menu + "/_btnSkin");
            Wait(0.1f);
            Click("UI_Canvas/UISkin(Clone)/_topBar/_btnBack");
            WaitForMenu();
            Assert.False(IsActive(Comment));
            AssertRanClean();
        }

        [Fact]
        public void RankSignsInShowsTheLeaderboardAndLaterBestsAreReported()
        {
            PlayerPrefs.SetInt("HighestScore", 4);
            ToMenu();
            // The menu hides the rank button (src/UIStartGame.cs:152); shown here to reach it.
            Assert.False(IsActive(Menu + "/_btnRank"));
            UIStartGame menu = GameObject.Find(Menu).GetComponent<UIStartGame>();
            menu.rankContainer.SetActive(true);

            Click(Menu + "/_btnRank");
            Assert.True(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            Assert.True(Social.localUser.authenticated);
            // The manager is on no GameObject; it is still the one that signed in.
            Assert.True(GameCenterManager.Instance.GameCenterState);
            Assert.Equal(1, Social.LeaderboardShown);
            Assert.Equal(new[] { (4L, "snake_rank") }, Social.ReportedScores);
            Click(Menu + "/_btnRank");
            Wait(0.1f);
            Assert.Equal(2, Social.LeaderboardShown);
            Assert.Single(Social.ReportedScores);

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
            Assert.Empty(Requests("/order/create_order"));

            RestartInChinese();
            Wait(4);
            Assert.True(IsActive(Menu + "/_btnStart"));
            Assert.False(IsActive(Menu + "/_btnRemoveAd"));
            AssertRanClean();
        }
    }
}
