/*
 * Exercises the device benchmark on the main camera, the shadow tiers that follow from its rating,
 * the UniButton touch pad parts and swipe steering, driving them through UI clicks and simulated
 * mouse input. Every test reaches the benchmark through Benchmark(). One test forces a Low verdict
 * on it before the consent click. Another test watches the camera's render callbacks with
 * PostRenderClock while the benchmark runs, then checks the benchmark's logged time against that
 * clock. Most tests end by asserting that StandIn.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using SnakeBalls;
using UniButton;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    /// <summary>The device benchmark and the shadows it rates, the UniButton touch buttons and the swipe.</summary>
    public class DeviceTests : GameTest
    {
        private static PerformanceTest Benchmark()
        {
            // Looked up on every call, so it always reads the component on whatever Camera.main is
            // at that moment.
            return Camera.main.GetComponent<PerformanceTest>();
        }

        [Fact]
        public void BenchmarkRatesTheDeviceAndTheShadowsFollowTheCameraType()
        {
            ToMenu();
            Assert.True(Benchmark().testDone);
            // The stand-in draws for nothing: the fastest rating, the largest shadow tier.
            Assert.Equal(PerformanceQuality.High, Benchmark().quality);
            ProjectorShadow gameShadow = ShadowManager.Instance.gameShadow;
            ProjectorShadow skinShadow = ShadowManager.Instance.skinShadow;
            Assert.Same(gameShadow.tier3, gameShadow.ActiveTier);

            // The skin screen switches the camera type to SKIN: the game shadow must hide and the
            // skin shadow show, and the back button must reverse both.
            Click("UI_Canvas/GameStartUI/_btnSkin");
            Wait(0.5f);
            Assert.Equal(CameraType.SKIN, GameManager.GetInstance().CurrentCameraType);
            Assert.False(gameShadow.gameObject.activeSelf);
            Assert.True(skinShadow.gameObject.activeSelf);

            Click("UI_Canvas/UISkin(Clone)/_topBar/_btnBack");
            Wait(0.5f);
            Assert.Equal(CameraType.NORMAL, GameManager.GetInstance().CurrentCameraType);
            Assert.True(gameShadow.gameObject.activeSelf);
            Assert.False(skinShadow.gameObject.activeSelf);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void ALowRatedDeviceRemovesTheShadows()
        {
            // The benchmark's verdict for a slow device; its Low tier disables projector shadows.
            Benchmark().enabled = false;
            // The component is disabled first so that Unity sends it no per-frame messages while
            // this verdict is set by hand and the four-second wait runs.
            Benchmark().quality = PerformanceQuality.Low;
            Benchmark().testDone = true;
            Wait(4);
            Click("UI_Canvas/PopupUserProtocolUI/_btnAgree");
            // Comparing with == uses Unity's overloaded null check, which also holds for a shadow
            // object that has been destroyed, unlike a plain reference test.
            Assert.True(ShadowManager.Instance.gameShadow == null);
            Assert.True(ShadowManager.Instance.skinShadow == null);

            Click("UI_Canvas/GameStartUI/_btnSkin");
            Wait(0.5f);
            Assert.Equal(CameraType.SKIN, GameManager.GetInstance().CurrentCameraType);
            Assert.Empty(StandIn.Errors);
        }

        /// <summary>Times the camera's post-render messages (the benchmark's) while the benchmark runs.</summary>
        private class PostRenderClock : MonoBehaviour
        {
            public readonly Stopwatch Watch = new Stopwatch();

            private void OnPreRender()
            {
                // Timing starts only while the benchmark is still running. Start on a running
                // Stopwatch and Stop on a stopped one change nothing, so Watch sums only the pre-
                // to post-render spans of the benchmark's frames.
                if (!Benchmark().testDone)
                {
                    Watch.Start();
                }
            }

            private void OnPostRender()
            {
                Watch.Stop();
            }
        }

        [Fact]
        public void BenchmarkCountsTheTimeItsDrawsTook()
        {
            PostRenderClock clock = Camera.main.gameObject.AddComponent<PostRenderClock>();
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            // The benchmark's report is read from standard error. The finally block restores the
            // real writer even when WaitUntil fails.
            Console.SetError(log);
            try
            {
                WaitUntil(() => Benchmark().testDone, 1);
            }
            finally
            {
                Console.SetError(stderr);
            }
            // The log gives a tenth of the summed draw milliseconds: the draws' own time, within the
            // time the benchmark's frames took, fractions of a millisecond included.
            Match report = Regex.Match(log.ToString(), @"time\(MS\):\D*([\d.]+)");
            Assert.True(report.Success, log.ToString());
            // For example, a log of "time(MS): 12.34" gives 123.4 ms. That value must lie between
            // 0 and the clock's total, and it must differ from its rounded value 123 at six
            // decimals, so a whole-millisecond sum would fail.
            double drawMilliseconds = double.Parse(report.Groups[1].Value, CultureInfo.InvariantCulture) * 10;
            Assert.InRange(drawMilliseconds, 0, clock.Watch.Elapsed.TotalMilliseconds);
            Assert.NotEqual(Math.Round(drawMilliseconds), drawMilliseconds, 6);
        }

        [Fact]
        public void APressInTheTouchZoneFiresTheButtonItsTriggersAndItsLook()
        {
            GameObject pad = GameObject.Find("Managers/TouchInput");
            // The pad is inactive while its components are added, so their Awake and OnEnable run
            // only at the SetActive(true) further down, after every field has been set.
            pad.SetActive(false);
            UniButton.Button button = pad.GetComponent<TouchButtonController>().controlledButton;
            // The lower left quarter of the screen.
            pad.GetComponent<TouchZone_ScreenRectangle>().screenRectangle = new ScreenRectangle { width = 0.5f, height = 0.5f };
            List<string> events = new List<string>();
            // Each event gets exactly one listener, and it appends its name, so events records the
            // order in which the triggers fired.
            UnityEvent Listen(string name)
            {
                UnityEvent heard = new UnityEvent();
                heard.AddListener(() => events.Add(name));
                return heard;
            }
            ButtonActionTrigger_OnDown down = pad.AddComponent<ButtonActionTrigger_OnDown>();
            (down.button, down.onEvent) = (button, Listen("down"));
            ButtonActionTrigger_OnHold hold = pad.AddComponent<ButtonActionTrigger_OnHold>();
            (hold.button, hold.onEvent) = (button, Listen("hold"));
            ButtonActionTrigger_OnClick click = pad.AddComponent<ButtonActionTrigger_OnClick>();
            (click.button, click.onEvent) = (button, Listen("click"));
            ButtonActionTrigger_OnUp up = pad.AddComponent<ButtonActionTrigger_OnUp>();
            (up.button, up.onEvent) = (button, Listen("up"));
            GameObject upLook = new GameObject("UpLook");
            GameObject downLook = new GameObject("DownLook");
            ButtonRenderer_GameObjectActivation look = pad.AddComponent<ButtonRenderer_GameObjectActivation>();
            look.button = button;
            look.activateOnUp = new[] { upLook };
            look.activateOnDown = new[] { downLook };
            // A texture look finds the pad's mesh renderer by itself.
            MeshRenderer mesh = pad.AddComponent<MeshRenderer>();
            mesh.sharedMaterial = new Material((Shader)null);
            ButtonRenderer_Texture texture = pad.AddComponent<ButtonRenderer_Texture>();
            (texture.button, texture.spriteUp, texture.spriteDown) = (button, new Texture2D(1, 1), new Texture2D(1, 1));
            pad.SetActive(true);

            StandIn.MousePress(new Vector2(600, 1000));
            Wait(0.1f);
            StandIn.MouseRelease();
            Wait(0.1f);
            // A press at (600, 1000) lies outside the touch rectangle set above and must fire
            // nothing.
            Assert.Empty(events);

            StandIn.MousePress(new Vector2(100, 100));
            Wait(0.1f);
            Assert.Equal(new[] { "down" }, events);
            Assert.True(downLook.activeSelf);
            Assert.False(upLook.activeSelf);
            // Reading mesh.material gives the renderer's own material instance, which is the
            // texture look's target, not the shared one made above.
            Assert.Same(texture.spriteDown, mesh.material.mainTexture);
            // Holding for half a second before the release gives the hold trigger its chance.
            // After the release the expected order is down, hold, click, up.
            Wait(0.5f);
            StandIn.MouseRelease();
            Wait(0.1f);
            Assert.Equal(new[] { "down", "hold", "click", "up" }, events);
            Assert.True(upLook.activeSelf);
            Assert.False(downLook.activeSelf);
            Assert.Same(texture.spriteUp, mesh.material.mainTexture);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void InSwipeModeASwipeTurnsTheSnake()
        {
            ToMenu();
            Click("UI_Canvas/GameStartUI/_btnStart");
            Wait(1);
            BallSnake snake = SnakeManager.Instance.GetPlayerSnake();
            // Swipe steering is switched on only after the round has started.
            snake.BallMovementManager.useSwipe = true;
            float startX = snake.MainBall.transform.position.x;

            StandIn.MousePress(new Vector2(360, 400));
            Wait(0.1f);
            // A drag of 200 to the right and 20 upward is mostly horizontal, so the swipe must
            // read as right and the head must move more than one unit in x.
            StandIn.MouseMove(new Vector2(560, 420));
            Wait(0.5f);
            Assert.Equal(Vector3.right, GameSwipe.Instance.CurrentDirection);
            Assert.True(snake.MainBall.transform.position.x > startX + 1, "head x " + snake.MainBall.transform.position.x);
            StandIn.MouseRelease();
            Wait(0.1f);
            Assert.Empty(StandIn.Errors);
        }
    }
}
