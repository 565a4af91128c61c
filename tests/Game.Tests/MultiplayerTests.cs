/*
 * Drives the multiplayer mode from the start menu and checks what the player sees there. Each test
 * reaches the mode through ToMultiplayerMenu or the right-hand mode arrow, presses Start, and then
 * finds live AI snakes by scanning every AISnake for one whose MainBall is set; a snake without a
 * head is not counted. Positions are compared on z, the forward direction of the track, so a
 * larger head z means further ahead. The nickname test also restarts the game to show that the
 * chosen name is kept.
 */
using System.Linq;
using AISnakeBalls;
using SnakeBalls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The multiplayer round: AI snakes, ranks, the snake-to-snake rules and the nickname.</summary>
    public class MultiplayerTests : GameTest
    {
        /// <summary>
        /// The trailing slash lets each use append a child name straight on.
        /// </summary>
        private const string Menu = "UI_Canvas/GameStartUI/";

        [Fact]
        public void MultiplayerRoundSpawnsRankedAISnakesAheadAndBehindAndShowsTheNickname()
        {
            ToMultiplayerMenu();
            Assert.True(IsActive(Menu + "multiModePanel"));
            Assert.False(IsActive(Menu + "singleModePanel"));
            Click(Menu + "multiModePanel/_btnMultiName");
            Wait(0.1f);
            GameObject.Find("UI_Canvas/MultiNameUI/_inputNickName").GetComponent<InputField>().text = "Ada";
            Click("UI_Canvas/MultiNameUI/_btnConfirm");
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/MultiNameUI"));
            Assert.Equal("Ada", TextAt(Menu + "multiModePanel/_txtMultiName"));

            Click(Menu + "_btnStart");
            AISnake first = null;
            // The assignment inside the condition keeps the snake found on the poll that
            // succeeded, so no second search is needed after the wait.
            WaitUntil(() => (first = Object.FindObjectsOfType<AISnake>().FirstOrDefault(a => a.MainBall != null)) != null);
            Wait(0.1f);
            // A new AI snake keeps its whole body (20 to 29 balls): nothing ate it as it appeared.
            Assert.True(first.BallCount >= 20);
            // The player's snake still has its starting five balls at this point.
            Assert.Equal(5, SnakeManager.Instance.GetPlayerSnake().BallCount);

            BallSnake player = null;
            // Serves both as the measure in the wait below and as the sort key for the field; a
            // bigger z is further forward.
            float Head(BaseSnake snake) => snake.MainBall.transform.position.z;
            WaitUntil(() =>
            {
                player = SnakeManager.Instance.GetPlayerSnake();
                AISnake[] ais = Object.FindObjectsOfType<AISnake>().Where(a => a.MainBall != null).ToArray();
                // The wait ends only when the player's head lies strictly between two AI heads, so
                // the rank order checked next has snakes on both sides of the player. The limit
                // passed is 20.
                return ais.Any(a => Head(a) > Head(player)) && ais.Any(a => Head(a) < Head(player));
            }, 20f);
            // Lets one more frame, at 60 per second, pass before the field is read.
            Wait(1f / 60);

            // Front to back the ranks count up from the foremost snake, the player's among them.
            BaseSnake[] field = Object.FindObjectsOfType<AISnake>().Where(a => a.MainBall != null)
                .Cast<BaseSnake>().Append(player).OrderByDescending(Head).ToArray();
            // The ranks are read in head order, foremost snake first.
            int[] ranks = field.Select(s => s.GetRank()).ToArray();
            // Enumerable.Range(ranks[0], n) gives consecutive numbers, so with five snakes and the
            // foremost at rank 1 the expected array is 1, 2, 3, 4, 5; any gap, repeat or swap
            // against the head order fails.
            Assert.Equal(Enumerable.Range(ranks[0], field.Length), ranks);
            // Every label is the rank followed by "th", with no special case, so rank 1 reads
            // "1th".
            Assert.All(field, s => Assert.Equal(s.GetRank() + "th", s.rankTextUI.GetComponentInChildren<TextMesh>().text));
            // The manager's MultiRank holds the same number as the player snake's own rank.
            Assert.Equal(player.GetRank(), GameManager.GetInstance().MultiRank);
            // The nickname set above appears in the screen dump as a world-space text object.
            Assert.Contains("world SnakeName(Clone): Ada", Screen());
            AssertRanClean();
        }

        [Fact]
        public void HeadOnBodyBitesTheRestOffAndHeadOnHeadKillsTheSnakeInFront()
        {
            ToMultiplayerMenu();
            Click(Menu + "_btnStart");
            AISnake ai = null;
            WaitUntil(() => (ai = Object.FindObjectsOfType<AISnake>().FirstOrDefault(a => a.MainBall != null)) != null);
            Wait(0.5f);
            BallSnake player = SnakeManager.Instance.GetPlayerSnake();
            int playerBalls = player.BallCount;
            // GameManager.score is static, so it is read without an instance.
            int score = GameManager.score;

            // The head beside the AI's second ball touches that ball only: the AI keeps its head, and
            // the player grows by one ball and scores one point (both balls' scripts get the contact).
            player.MainBall.transform.position = ai.Balls[1].transform.position + new Vector3(0.5f, 0, 0);
            // One ball left means the bite removed the touched second ball and everything behind
            // it, down to the head alone.
            WaitUntil(() => ai.BallCount == 1, 0.1f);
            Assert.Equal(playerBalls + 1, player.BallCount);
            Assert.Equal(score + 1, GameManager.score);
            // A bite on the body gives no invincibility, unlike the head-on-head case below.
            Assert.False(player.BallMovementManager.Invincible);

            // Heads meeting: the snake behind wins, the AI in front dies and the player speeds up.
            ai.MainBall.transform.position = player.MainBall.transform.position + new Vector3(0, 0, 0.2f);
            // A destroyed Unity object compares equal to null, so this waits until the AI snake
            // has been destroyed.
            WaitUntil(() => ai == null, 0.1f);
            Assert.True(player.BallMovementManager.Invincible);

            AISnake chaser = null;
            WaitUntil(() => (chaser = Object.FindObjectsOfType<AISnake>().FirstOrDefault(a => a.MainBall != null)) != null);
            // The chaser's head is put 0.2 behind the player's, the mirror of the case above with
            // the player now in front: the player dies and the result screen opens on its
            // multiplayer panel.
            chaser.MainBall.transform.position = player.MainBall.transform.position - new Vector3(0, 0, 0.2f);
            WaitUntil(() => IsActive("UI_Canvas/GameRebornUI(Clone)/_multiModePanel"), 0.1f);
            // By Unity's null comparison, the chaser has not been destroyed: the snake behind
            // survives the meeting.
            Assert.True(chaser != null);
            // The result screen shows the rank as a bare number, without the "th" used over the
            // snakes.
            Assert.Equal(player.GetRank().ToString(), TextAt("UI_Canvas/GameRebornUI(Clone)/_multiModePanel/_multiCurrentRank"));
            AssertRanClean();
        }

        [Fact]
        public void NicknameDialogRefusesEmptyAndOverlongNamesAndTheNameOutlivesARestart()
        {
            // Waits for the start menu, then switches to multiplayer with the right-hand mode
            // arrow rather than ToMultiplayerMenu.
            Wait(4);
            Click(Menu + "_btnChangeModeRight");
            Wait(0.1f);
            Click(Menu + "multiModePanel/_btnMultiName");
            Wait(0.1f);
            InputField input = GameObject.Find("UI_Canvas/MultiNameUI/_inputNickName").GetComponent<InputField>();
            // Confirms with the field still empty.
            Click("UI_Canvas/MultiNameUI/_btnConfirm");
            Wait(0.1f);
            Assert.Equal("Please enter a name", MessageBoxText());
            Click("UI_Canvas/UIMessageBox(Clone)/_btnDarkClose");
            Wait(0.1f);

            // "ThirteenChars" has 13 characters and is refused, while "TwelveChars!" below has 12
            // and is accepted, so 12 characters is the longest name allowed.
            input.text = "ThirteenChars";
            Click("UI_Canvas/MultiNameUI/_btnConfirm");
            Wait(0.1f);
            Assert.Equal("The name is too long", MessageBoxText());
            Click("UI_Canvas/UIMessageBox(Clone)/_btnDarkClose");
            Wait(0.1f);
            Assert.True(IsActive("UI_Canvas/MultiNameUI"));
            // Neither refused name replaced the name shown, which is still the default "Tourist".
            Assert.Equal("Tourist", TextAt(Menu + "multiModePanel/_txtMultiName"));

            input.text = "TwelveChars!";
            Click("UI_Canvas/MultiNameUI/_btnConfirm");
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/MultiNameUI"));
            Assert.Equal("TwelveChars!", TextAt(Menu + "multiModePanel/_txtMultiName"));

            // After the restart the mode is reopened the same way; the shown name must still be
            // the one confirmed before.
            Restart();
            Wait(4);
            Click(Menu + "_btnChangeModeRight");
            Wait(0.1f);
            Assert.Equal("TwelveChars!", TextAt(Menu + "multiModePanel/_txtMultiName"));
            AssertRanClean();
        }
    }
}
