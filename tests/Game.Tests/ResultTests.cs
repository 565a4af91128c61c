/*
 * Covers the end of a single-player round: the result screen with score and best, the reports the
 * game sends to the test server, a local best kept against a lower server value, the single revive
 * per round bought with a rewarded video, and a skin unlocked by videos. Tests that need the
 * server call StartServer before ToMenu and then poll with WaitForServer until the expected
 * request or stored user state appears. Die drains the player's snake with the A debug key and is
 * called twice in one round to reach the result screen each time.
 */
using System.Collections.Generic;
using System.Linq;
using SnakeBalls;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Death, the result screen, the revive through a rewarded video and video-unlocked skins.</summary>
    public class ResultTests : GameTest
    {
        private const string Result = "UI_Canvas/GameRebornUI(Clone)";
        private const string BestOnMenu = "UI_Canvas/GameStartUI/singleModePanel/_darkHighScore";

        /// <summary>The menu with the server on; returns the uid of the visitor login.</summary>
        private int ToMenuLoggedIn()
        {
            // The server is started before the menu loads, so the game's login at start-up reaches
            // it.
            StartServer();
            ToMenu();
            // An empty UserID, the default given here, means the visitor login has not finished
            // yet.
            WaitForServer(() => PlayerPrefs.GetString("UserID", "") != "");
            // The id is parsed as an int so the test can look the user up on the server with
            // Server.FindUser.
            return int.Parse(PlayerPrefs.GetString("UserID"));
        }

        /// <summary>
        /// Hits the head (debug key A) until the last ball is lost, waits for the result screen and
        /// returns where the last ball was.
        /// </summary>
        private static float Die()
        {
            // The snake is fetched once; the same object is kept for the whole loop.
            BallSnake snake = SnakeManager.Instance.GetPlayerSnake();
            float lastZ = 0;
            // Each A press removes one ball; the head's z is recorded before every press, so after
            // the last press lastZ is where the final ball was.
            while (snake.Balls.Count > 0)
            {
                lastZ = snake.MainBall.transform.position.z;
                Key(KeyCode.A);
            }
            // The result screen must open within the limit of 5; the extra second after it lets
            // the screen settle before callers check its buttons.
            WaitUntil(() => IsActive(Result), 5);
            Wait(1);
            return lastZ;
        }

        [Fact]
        public void DeathShowsScoreAndSavedBestThenAgainReportsTheRound()
        {
            StartServer();
            ToMenu();
            Click("UI_Canvas/GameStartUI/_btnStart");
            // Nothing steers the snake, so it runs into blocks until it dies; the limit of 120
            // covers the whole round.
            WaitUntil(() => IsActive(Result), 120);
            Wait(0.1f);
            int score = GameManager.score;
            Assert.True(score > 0);
            Assert.Equal(score.ToString(), TextAt(Result + "/_panelTop/_singleModePanel/scoreShow"));
            // The label holds three spaces before the number; with no earlier best, the round's
            // own score is the best saved and shown.
            Assert.Equal("Best score:   " + score, TextAt(Result + "/_panelTop/_singleModePanel/txtBestScore"));
            Assert.Equal(score, PlayerPrefs.GetInt("HighestScore"));
            // The upload is matched by its form field score, so an earlier upload with another
            // value does not end the wait.
            WaitForServer(() => Requests("/account/upload_score").Any(r => r.Form["score"] == score.ToString()));

            Click(Result + "/_btnAgain");
            // Pressing Again sends the round's checkout report; the first such request is the one
            // checked.
            WaitForServer(() => Requests("/logstores/checkout_log/track").Count > 0);
            Dictionary<string, string> report = Requests("/logstores/checkout_log/track")[0].Query;
            Assert.Equal(score.ToString(), report["score"]);
            // relive is "0" because this round had no revive.
            Assert.Equal("0", report["relive"]);
            Assert.False(IsActive(Result));
            // Again resets the static score to 0 for the next round.
            Assert.Equal(0, GameManager.score);
            // GAME_END completes the first challenge ("Play 1 game"), so its screen follows the round.
            WaitUntil(() => Screen().Contains("Challenge Complete"), 2);
            AssertRanClean();
        }

        [Fact]
        public void LoginKeepsALocalBestAboveTheServerMaxAndUploadsIt()
        {
            int uid = ToMenuLoggedIn();
            // The local best (30) is made higher than the server's stored maximum (10) for the
            // same user.
            PlayerPrefs.SetInt("HighestScore", 30);
            Server.FindUser(uid).MaxScore = 10;

            // On the restart the login compares the two bests: the local 30 is kept and uploaded,
            // so the server's maximum rises to 30.
            Restart();
            WaitForServer(() => Server.FindUser(uid).MaxScore == 30);
            Assert.Equal(30, PlayerPrefs.GetInt("HighestScore"));
            WaitUntil(() => IsActive(BestOnMenu));
            Wait(0.1f);
            // The menu's best-score label shows the kept local value.
            Assert.Equal("30", TextAt(BestOnMenu));
            AssertRanClean();
        }

        [Fact]
        public void ReviveAfterAVideoGoesOnFromTheDeathPlaceOncePerRound()
        {
            ToMenu();
            Click("UI_Canvas/GameStartUI/_btnStart");
            // Two seconds of running first, so the snake has moved on from the start before it
            // dies.
            Wait(2);
            BallSnake snake = SnakeManager.Instance.GetPlayerSnake();
            float deathZ = Die();
            Assert.True(IsActive(Result + "/_btnRebornClick"));

            // The revive button plays the rewarded video and then revives the snake.
            Click(Result + "/_btnRebornClick");
            WaitUntil(() => !IsActive(Result), 1);
            // The revived snake has five balls again.
            Assert.Equal(5, snake.Balls.Count);
            float revivedZ = snake.MainBall.transform.position.z;
            // The revived head lies at most 2.5 units behind where the last ball was lost: a death
            // at z 40 allows 37.5 to 40.
            Assert.InRange(revivedZ, deathZ - 2.5f, deathZ);
            Wait(1);
            // A second later the head is further forward, so the snake runs on after the revive.
            Assert.True(snake.MainBall.transform.position.z > revivedZ);

            Die();
            // A second death in the same round offers no revive, only the Again button without
            // ads.
            Assert.False(IsActive(Result + "/_btnRebornClick"));
            Assert.True(IsActive(Result + "/_btnAgainNoAds"));
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void ASkinNeedingTwoVideosIsAddedAfterTheSecondVideo()
        {
            int uid = ToMenuLoggedIn();
            Click("UI_Canvas/GameStartUI/_btnSkin");
            Wait(1);
            // Skin 9 shows 2 videos still needed before it is unlocked.
            Assert.Equal("2", Tile(9)._videoTime.text);

            // The tile's button is invoked directly because all tiles share one path; each press
            // counts one video.
            Tile(9)._btnSkin.onClick.Invoke();
            Wait(1);
            Assert.False(SkinManager.Instance.HasThisSkin(9));
            // After the first video the skin is still locked and the count drops to 1.
            Assert.Equal("1", Tile(9)._videoTime.text);

            Tile(9)._btnSkin.onClick.Invoke();
            Wait(1);
            Assert.True(SkinManager.Instance.HasThisSkin(9));
            // Once owned, the tile hides both the video count and the lock border.
            Assert.False(Tile(9)._videoTime.gameObject.activeSelf);
            Assert.False(Tile(9)._skinLockBoarder.gameObject.activeSelf);
            // The unlock also reaches the server, which records skin 9 for this user.
            WaitForServer(() => Server.FindUser(uid).HasSkin(9));
            AssertRanClean();
        }

        /// <summary>The gallery tile of a skin; tiles share one path, so it is found by its skin id.</summary>
        private static Scripts.UI.UISkinNode Tile(int skinId)
        {
            // Single throws if no tile or more than one tile carries the id, so a duplicate tile
            // fails the test here.
            return Object.FindObjectsOfType<Scripts.UI.UISkinNode>().Single(n => n._skinId == skinId);
        }
    }
}
