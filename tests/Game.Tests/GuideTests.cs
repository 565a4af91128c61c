using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The beginner guide: its phases and tips, the skip panel, the saved and uploaded state.</summary>
    public class GuideTests : GameTest
    {
        private const string Guide = "UI_Canvas/UIBeginnerGuide/";
        private const string Start = "UI_Canvas/GameStartUI/_btnStart";

        private int ServerGuideState()
        {
            return Server.Users.FindByDevice(SystemInfo.deviceUniqueIdentifier).GuideState;
        }

        [Fact]
        public void FirstStartRunsMoveBlockAndStarBlockPhasesToDoneThenSavesAndUploadsIt()
        {
            StartServer();
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            Wait(4);
            List<int> scoreChanges = new List<int>();
            Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.SCORE_CHANGED,
                args => scoreChanges.Add((int)args[0]));
            Click(Start);

            // The player taps through every tip that asks for it and otherwise lets the snake run.
            // The swiping hand stands still whenever it is hidden after the first steering tip.
            List<string> tips = new List<string>();
            UIBeginnerGuide guideUI = null;
            List<float> hiddenHandX = new List<float>();
            WaitUntil(() =>
            {
                guideUI = guideUI ?? Object.FindObjectsOfType<UIBeginnerGuide>().FirstOrDefault();
                if (guideUI != null && tips.Contains("Swipe left and right to move your snake") && !guideUI.handPanel.activeSelf)
                {
                    hiddenHandX.Add(guideUI.handRectTransform.anchoredPosition.x);
                }
                GameObject tip = GameObject.Find(Guide + "tipPanel/tipContent");
                if (tip != null && tips.LastOrDefault() != tip.GetComponent<Text>().text)
                {
                    tips.Add(tip.GetComponent<Text>().text);
                }
                if (IsActive(Guide + "clickContinuePanel/clickContinueButton"))
                {
                    Click(Guide + "clickContinuePanel/clickContinueButton");
                }
                return !IsActive("UI_Canvas/UIBeginnerGuide");
            }, 90f);
            Assert.Equal(new[]
            {
                "Welcome to Snake!", "This is your snake's length", "Look at the number on the yellow ball",
                "Your snake got longer", "Swipe left and right to move your snake", "Steer your snake to eat more balls",
                "A block! Smash into it!", "Each hit: block -1, snake -1", "Each hit scores +1",
                "A golden block, surely something good!", "Invincible charge!!!", "Victory!!!"
            }, tips);

            // Done starts a normal round and the guide is remembered here and on the server. The
            // guide's points were taken back by the change that reset the score.
            Wait(0.5f);
            Assert.True(hiddenHandX.Count > 10);
            Assert.Single(hiddenHandX.Distinct());
            Assert.True(scoreChanges.Max() > 0);
            Assert.Equal(GameManager.score, scoreChanges.Sum());
            Assert.True(GameManager.isGameStart);
            Assert.Equal(5, SnakeManager.Instance.GetPlayerSnake().BallCount);
            Assert.Equal(1, PlayerPrefs.GetInt("BeginnerGuide_HasDone"));
            WaitForServer(() => ServerGuideState() == 1);
            AssertRanClean();

            // A launch keeps the first-play flag that the end of the first-play tour wrote.
            PlayerPrefs.SetInt("FirstStartGame", 0);
            Restart();
            Assert.Equal(0, PlayerPrefs.GetInt("FirstStartGame"));
            Wait(4);
            Click(Start);
            Wait(0.5f);
            Assert.False(IsActive("UI_Canvas/UIBeginnerGuide"));
            Assert.Equal(5, SnakeManager.Instance.GetPlayerSnake().BallCount);
        }

        [Fact]
        public void PauseOpensTheSkipPanelThatContinuesOrSkipsTheGuideAsDone()
        {
            StartServer();
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            Wait(4);
            Click(Start);
            Wait(0.5f);
            Click(Guide + "pauseButton");
            Wait(0.1f);
            Assert.True(IsActive(Guide + "guideSkipPanel/skipButton"));
            Assert.False(GameManager.isGameStart);
            Click(Guide + "guideSkipPanel/continueButton");
            Wait(0.1f);
            Assert.False(IsActive(Guide + "guideSkipPanel"));
            Assert.True(GameManager.isGameStart);

            Click(Guide + "pauseButton");
            Wait(0.1f);
            Click(Guide + "guideSkipPanel/skipButton");
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/UIBeginnerGuide"));
            Assert.Equal(1, PlayerPrefs.GetInt("BeginnerGuide_HasDone"));
            WaitForServer(() => ServerGuideState() == 1);

            // Back on the start menu, Start now begins a normal round.
            Click(Start);
            Wait(0.5f);
            Assert.False(IsActive("UI_Canvas/UIBeginnerGuide"));
            Assert.True(GameManager.isGameStart);
            Assert.Equal(5, SnakeManager.Instance.GetPlayerSnake().BallCount);
            AssertRanClean();
        }

        [Fact]
        public void LoginMergesTheGuideStateWithTheServer()
        {
            // Done here but not on the server: the login uploads it.
            StartServer();
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            WaitForServer(() => ServerGuideState() == 1);

            // Done on the server but not on this install: the login marks it done.
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 0);
            PlayerPrefs.Save();
            Restart();
            Assert.Equal(0, PlayerPrefs.GetInt("BeginnerGuide_HasDone"));
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            Assert.Equal(1, PlayerPrefs.GetInt("BeginnerGuide_HasDone"));
            Wait(4);
            Click(Start);
            Wait(0.5f);
            Assert.False(IsActive("UI_Canvas/UIBeginnerGuide"));
            AssertRanClean();
        }
    }
}
