/*
 * Plays real rounds against the local server, with its challenge tables rewritten for each test,
 * and checks how challenges advance, complete, pay out, display, save and merge with the server
 * archive. Launch writes the table files under DataPath and points the server at them. It marks
 * the guide and privacy popup done so the start menu comes up directly, then restarts and waits
 * for the visitor login. LaunchWithChallenge replaces challenge 1 with one row of a chosen type.
 * PlaceStarBlockAhead puts a star block in front of the snake to force star-block events.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SnakeBalls;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// JOBS 11: challenges advanced by the events of real rounds, rewarded through the server, shown on
    /// the start menu and the post-round screen, saved locally and merged with the server.
    /// </summary>
    public class ChallengeTests : GameTest
    {
        private const string StartPanel = "UI_Canvas/GameStartUI/challengeInfoPanel";
        private const string UpdateUI = "UI_Canvas/GameChallengeUpdateUI";
        /// <summary>
        /// Shown when the player's snake dies; its buttons revive or go back to the start menu.
        /// </summary>
        private const string Reborn = "UI_Canvas/GameRebornUI(Clone)";

        [Fact]
        public void FinishedRoundCompletesTheChallengeAndTheRewardScreenPaysAndStartsTheNext()
        {
            // Both reward limits are 7, so the drawn reward can only be 7 coins.
            GameManager game = Launch("7,7");
            Assert.Equal("New challenge 1", TextAt(StartPanel + "/headerText"));
            Assert.Equal("Play 1 game", TextAt(StartPanel + "/detailText"));

            PlayRoundAndClickAgain();
            // The post-round screen lists the finished challenge and the next one from the game's
            // own table.
            WaitUntil(() => IsActive(UpdateUI), 2);
            Wait(0.1f);
            Assert.Equal("Challenge 1", TextAt(UpdateUI + "/panel/content/lastChallengeInfoPanel/headerText"));
            Assert.Equal("Play 1 game", TextAt(UpdateUI + "/panel/content/lastChallengeInfoPanel/detailText"));
            Assert.Equal("New challenge 2", TextAt(UpdateUI + "/panel/content/nextChallengeInfoPanel/headerText"));
            Assert.Equal("Eat 20 food balls in total", TextAt(UpdateUI + "/panel/content/nextChallengeInfoPanel/detailText"));
            // The reward is drawn between the server's limits and credited by the server.
            WaitForServer(() => game.TotalCoin == 7);
            // The server's record holds the same 7 coins as the client.
            Assert.Equal(7, Server.FindUser(int.Parse(game.UserID)).Coins);

            // The background button becomes clickable only after the screen's animation; clicking
            // it returns to the start menu.
            WaitUntil(() => IsActive(UpdateUI + "/backgroundButton"), 5);
            Click(UpdateUI + "/backgroundButton");
            WaitUntil(() => IsActive("UI_Canvas/GameStartUI"), 5);
            Wait(0.5f);
            Assert.False(IsActive(UpdateUI));
            Assert.Equal("New challenge 2", TextAt(StartPanel + "/headerText"));
            Assert.Equal("Eat 20 food balls in total", TextAt(StartPanel + "/detailText"));
            Assert.Equal("7", TextAt("UI_Canvas/GameStartUI/_txtCoin"));
            AssertRanClean();
        }

        [Theory]
        [InlineData(ChallengeType.BreakCube, "0", "3", "0", "Break 3 blocks in total")]
        [InlineData(ChallengeType.ReachSnakeLength, "7", "", "", "Grow your snake to 7 balls")]
        [InlineData(ChallengeType.EatFood, "2", "", "", "Eat 2 food balls in total")]
        [InlineData(ChallengeType.LiveTime, "5", "", "", "Survive 5 seconds in one round")]
        [InlineData(ChallengeType.GetScore, "5", "", "", "Score 5 points in one round")]
        [InlineData(ChallengeType.GetScoreNoStarCubeBroken, "5", "", "", "Score 5 points in one round without breaking a star block")]
        [InlineData(ChallengeType.GetInvincible, "1", "", "", "Become invincible once")]
        [InlineData(ChallengeType.GetScoreInInvincible, "10", "", "", "Score 10 points in total while invincible")]
        [InlineData(ChallengeType.DieInStarCube, "1", "", "", "Die on a star block once")]
        public void ServerConfiguredChallengeCompletesByTheEventsOfARound(ChallengeType type, string param1, string param2, string param3, string description)
        {
            // The params are joined as three comma-separated fields; for example ReachSnakeLength
            // gives "7,,".
            GameManager game = LaunchWithChallenge(type, param1 + "," + param2 + "," + param3);
            Assert.Equal("New challenge 1", TextAt(StartPanel + "/headerText"));
            Assert.Equal(description, TextAt(StartPanel + "/detailText"));

            Click("UI_Canvas/GameStartUI/_btnStart");
            // These two types cannot complete before the revive, which the assert checks before
            // clicking it.
            if (type == ChallengeType.GetInvincible || type == ChallengeType.GetScoreInInvincible)
            {
                // A revive by rewarded video starts fury.
                WaitUntil(() => IsActive(Reborn), 60);
                Wait(1);
                Assert.False(game.challengeManager.IsCurrentChallengeCompleted());
                Click(Reborn + "/_btnRebornClick");
            }
            else if (type == ChallengeType.DieInStarCube)
            {
                // Waits for the round to get under way before placing a block of value 30, for the
                // snake to die on.
                Wait(1.5f);
                PlaceStarBlockAhead(30);
            }
            WaitUntil(() => game.challengeManager.IsCurrentChallengeCompleted(), 60);
            AssertRanClean();
        }

        [Theory]
        [InlineData(ChallengeType.GetScore)]
        [InlineData(ChallengeType.LiveTime)]
        public void OneRoundChallengesKeepTheBestRoundNotTheSum(ChallengeType type)
        {
            // A target of 1000 keeps the challenge open over both rounds, so progress shows the
            // best round only.
            GameManager game = LaunchWithChallenge(type, "1000,,");
            ChallengeBase challenge = game.challengeManager.GetCurrentChallenge();
            int best = 0;
            for (int round = 0; round < 2; round++)
            {
                Click("UI_Canvas/GameStartUI/_btnStart");
                WaitUntil(() => IsActive(Reborn), 60);
                // The score is static and the round time is a float, truncated here.
                int result = type == ChallengeType.GetScore ? GameManager.score : (int)game.SingleGameTime;
                best = Mathf.Max(best, result);
                // A one-unit gap is allowed between the value read at death and the recorded
                // progress; with a sum of two rounds, the second round would exceed best.
                Assert.InRange(challenge.progress, best - 1, best);
                Wait(1);
                Click(Reborn + "/_btnAgain");
                WaitUntil(() => IsActive("UI_Canvas/GameStartUI"), 5);
                Wait(0.5f);
            }
            Assert.True(best > 0);
            AssertRanClean();
        }

        [Fact]
        public void ScoreAfterBreakingAStarBlockDoesNotCountForTheNoStarChallenge()
        {
            // Target 30, while the score below runs to 40.
            GameManager game = LaunchWithChallenge(ChallengeType.GetScoreNoStarCubeBroken, "30,,");
            ChallengeBase challenge = game.challengeManager.GetCurrentChallenge();

            Click("UI_Canvas/GameStartUI/_btnStart");
            Wait(1.5f);
            // A value-1 block is broken at once, which starts fury, as the next wait checks.
            PlaceStarBlockAhead(1);
            WaitUntil(() => FuryManager.Instance.FuryInProgress, 5);
            int progressAtBreak = challenge.progress;
            // Points scored after the break do not move progress, even past the target of 30.
            WaitUntil(() => GameManager.score >= 40, 30);
            Assert.Equal(progressAtBreak, challenge.progress);
            Assert.False(game.challengeManager.IsCurrentChallengeCompleted());
            AssertRanClean();
        }

        [Fact]
        public void ProgressSurvivesARestartAndANewerServerArchiveWins()
        {
            // A target of 50 foods keeps one round from completing it.
            GameManager game = LaunchWithChallenge(ChallengeType.EatFood, "50,,");
            PlayRoundAndClickAgain();
            WaitUntil(() => IsActive("UI_Canvas/GameStartUI"), 5);
            int progress = game.challengeManager.GetCurrentChallenge().progress;
            Assert.True(progress > 0);
            // Saved once the round is over, then uploaded as the account's archive.
            GameServer.UserRecord user = Server.FindUser(int.Parse(game.UserID));
            // The state is uploaded as the account's archive and saved in PlayerPrefs with the
            // same progress.
            WaitForServer(() => user.Archive != null && (int)user.Archive["progress"] == progress);
            Assert.Contains("\"progress\":" + progress, PlayerPrefs.GetString("ChallengeSystemStateInfo"));

            game = Restart();
            WaitForServer(() => game.challengeManager.GetCurrentChallenge() != null && !string.IsNullOrEmpty(game.UserID));
            // Gives the start menu time to show the restored challenge.
            Wait(4);
            Assert.Equal(progress, game.challengeManager.GetCurrentChallenge().progress);
            Assert.Equal("Challenge 1", TextAt(StartPanel + "/headerText"));
            Assert.Equal("Eat 50 food balls in total", TextAt(StartPanel + "/detailText"));

            // Another device moved the account on to challenge 4 (order 4): the login reply wins.
            Server.FindUser(int.Parse(game.UserID)).Archive = (JsonObject)JsonNode.Parse(
                "{\"id\":1,\"sequence\":[1,2,3,4,5,6,7,8,9,10],\"sequence_idx\":3,\"order_id\":4,\"progress\":6,\"state\":1,\"custom_info\":{\"_custom_field\":\"{}\"}}");
            game = Restart();
            WaitForServer(() => game.challengeManager.GetCurrentChallenge() != null && game.challengeManager.GetCurrentChallenge().orderId == 4);
            Wait(4);
            Assert.Equal(6, game.challengeManager.GetCurrentChallenge().progress);
            Assert.Equal("Challenge 4", TextAt(StartPanel + "/headerText"));
            Assert.Equal("Grow your snake to 20 balls", TextAt(StartPanel + "/detailText"));
            AssertRanClean();
        }

        [Fact]
        public void ChallengeOfATypeTheGameLacksLeavesTheSavedStateAsItWas()
        {
            // Saved with order_id 2 as the current challenge.
            const string saved = "{\"id\":1,\"sequence\":[1,2],\"sequence_idx\":1,\"order_id\":2,\"progress\":3,\"state\":1,\"custom_info\":{\"_custom_field\":\"{}\"}}";
            PlayerPrefs.SetString("ChallengeSystemStateInfo", saved);
            // The server turns the current challenge into a type this client does not know.
            GameManager game = Launch("20,50", "2,11,,5,,");
            WaitForServer(() => game.challengeManager.GetCurrentChallenge() == null);
            Wait(1);
            // The saved string is unchanged byte for byte, so the unknown type did not overwrite
            // it.
            Assert.Equal(saved, PlayerPrefs.GetString("ChallengeSystemStateInfo"));
            AssertRanClean();
        }

        /// <summary>
        /// Starts the server with its challenge table (the game's own rows unless others are given) and
        /// reward limits, marks the guide done and the privacy popup agreed, launches, and waits for the
        /// visitor login and the start menu.
        /// </summary>
        private GameManager Launch(string rewardLimits, params string[] challengeRows)
        {
            StartServer();
            // Three header lines, matching the three the game's own table starts with and the
            // Skip(3) below drops.
            string[] header = { "h", "h", "h" };
            if (challengeRows.Length == 0)
            {
                // With no rows given, the game's own challenge rows are reused.
                challengeRows = File.ReadAllLines(Path.Combine(Server.TablesPath, "Challenge", "challenge.txt")).Skip(3).ToArray();
            }
            string tables = Path.Combine(DataPath, "server");
            Directory.CreateDirectory(Path.Combine(tables, "Challenge"));
            File.WriteAllLines(Path.Combine(tables, "Challenge", "challenge.txt"), header.Concat(challengeRows));
            // The settings table holds one row: the reward limits pair.
            File.WriteAllLines(Path.Combine(tables, "Challenge", "challengeSettings.txt"), header.Append(rewardLimits));
            // The server is pointed at the rewritten tables before the restart, so the login uses
            // them.
            Server.TablesPath = tables;
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            PlayerPrefs.SetInt("HasShowPrivacy1", 1);
            // The flags are saved before the restart so the relaunched game reads them.
            PlayerPrefs.Save();
            GameManager game = Restart();
            WaitForServer(() => !string.IsNullOrEmpty(game.UserID));
            // Gives the start menu and its challenge panel time to show.
            Wait(4);
            return game;
        }

        /// <summary>Launch where the server turns challenge 1, the first one, into the given type and params.</summary>
        private GameManager LaunchWithChallenge(ChallengeType type, string parameters)
        {
            // The row is the challenge id, the type as a number, an empty field, then the three
            // params.
            GameManager game = Launch("20,50", "1," + (int)type + ",," + parameters);
            // Waits until the client holds the server's row for challenge 1, not the one from its
            // own table.
            WaitForServer(() => game.challengeManager.GetCurrentChallenge().challengeConfig.challengeType == (int)type);
            Wait(0.5f);
            return game;
        }

        /// <summary>
        /// Puts a star block of the given value in the player's lane just ahead of the head, as the
        /// track generator does for a star row (which it only makes for a snake longer than the star
        /// value, after furyOptionPeriod).
        /// </summary>
        private static void PlaceStarBlockAhead(int value)
        {
            // The block goes 2 units ahead of the head on the z axis, in the head's lane.
            Vector3 head = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position;
            Block star = StarBlockFactory.Instance.CreateBlock();
            star.transform.position = new Vector3(head.x, head.y, head.z + 2f);
            star.StartValue = value;
            // The value and star flag set the block's look as a star block.
            star.SetBlockColor(value, true, DATATYPE.STARBLOCK);
        }
    }
}
