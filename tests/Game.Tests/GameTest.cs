using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game as a fresh launch: an empty save folder, the engine reset, the
    /// game's statics back at their launch values, then the scene builder of the start.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;
        protected GameServer.Server Server;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            // No server: requests go to a closed port on this machine, never to the hosts the code names.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
            Restart();
        }

        /// <summary>Starts the server stand-in on a free port and points the game at it.</summary>
        protected void StartServer()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = new GameServer.Server(port);
            Server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        }

        /// <summary>Quits and launches again on the same save folder.</summary>
        protected GameManager Restart()
        {
            StandIn.Reset();
            GameStatics.Reset();
            return SceneBuilder.Build();
        }

        protected static void Wait(float seconds)
        {
            Commands.Wait(seconds);
        }

        /// <summary>Runs frames until the condition holds; fails after the given simulated time.</summary>
        protected static void WaitUntil(Func<bool> condition, float seconds = 10f)
        {
            for (float t = 0; t < seconds; t += Commands.FrameTime)
            {
                if (condition())
                {
                    return;
                }
                StandIn.Step(Commands.FrameTime);
                System.Threading.Thread.Sleep(0);
            }
            Assert.True(condition(), "condition not reached in " + seconds + " s");
        }

        /// <summary>
        /// Holds the simulated time still until the condition holds; replies of the server stand-in
        /// arrive meanwhile.
        /// </summary>
        protected static void HoldTimeUntil(Func<bool> condition, float seconds = 10f)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                StandIn.Step(0f);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(condition(), "server reply not seen in " + seconds + " s");
        }

        /// <summary>Like WaitUntil, but lets real time pass for replies of the server stand-in.</summary>
        protected static void WaitForServer(Func<bool> condition, float seconds = 10f)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                StandIn.Step(Commands.FrameTime);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(condition(), "server reply not seen in " + seconds + " s");
        }

        protected static void Click(string path)
        {
            Commands.Click(path);
        }

        protected static bool IsActive(string path)
        {
            return GameObject.Find(path) != null;
        }

        protected static string Screen()
        {
            return Commands.Screen();
        }

        /// <summary>A screen text with the #n marks of same-named siblings left out.</summary>
        protected static string Unindexed(string screen)
        {
            return System.Text.RegularExpressions.Regex.Replace(screen, "#[0-9]+/", "/");
        }

        private System.Globalization.CultureInfo _launchCulture;

        /// <summary>Quits and launches again with the system language Chinese (set back when the test ends).</summary>
        protected void RestartInChinese()
        {
            _launchCulture = _launchCulture ?? System.Globalization.CultureInfo.CurrentUICulture;
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN");
            Restart();
        }

        /// <summary>
        /// Asserts StandIn.Errors holds nothing but the lines the game itself logs as errors after good
        /// replies: the ad config and its two values (src/Network.cs:366-374), the verified age (:399);
        /// the lottery's won-skin line (src/Scripts/UI/UILottery.cs:118).
        /// </summary>
        protected static void AssertRanClean()
        {
            lock (StandIn.Errors)
            {
                Assert.Empty(StandIn.Errors.Where(e => !System.Text.RegularExpressions.Regex.IsMatch(e,
                    "^Error: (torlatia network DealWithAdConfigs|True|False|[0-9]+|年龄:[0-9]+|Play Get Skin)$")));
            }
        }

        /// <summary>The shown text of the open message box, or null when none is open.</summary>
        protected static string MessageBoxText()
        {
            GameObject box = GameObject.Find("UI_Canvas/UIMessageBox(Clone)");
            if (box == null)
            {
                return null;
            }
            Scripts.UI.UIMessageBox messageBox = box.GetComponent<Scripts.UI.UIMessageBox>();
            return messageBox._message.gameObject.activeSelf ? messageBox._message.text : messageBox._messageNoTrans.text;
        }

        protected static string TextAt(string path)
        {
            return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        protected static void Key(KeyCode key, int presses = 1)
        {
            for (int i = 0; i < presses; i++)
            {
                StandIn.PressKey(key);
                Wait(Commands.FrameTime);
            }
        }

        /// <summary>The menu after the splash and the privacy consent, with the guide done.</summary>
        protected static void ToMenu()
        {
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            Wait(4);
            Click("UI_Canvas/PopupUserProtocolUI/_btnAgree");
        }

        /// <summary>The start menu switched to multiplayer, with the guide done.</summary>
        protected static void ToMultiplayerMenu()
        {
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            Wait(4);
            Click("UI_Canvas/GameStartUI/_btnChangeModeRight");
            Wait(0.1f);
        }

        protected static void WaitForMenu()
        {
            WaitUntil(() => IsActive("UI_Canvas/GameStartUI"));
            Wait(0.1f);
        }

        /// <summary>Starts a round from the menu, lets the snake run until it dies and clicks Again.</summary>
        protected static void PlayRoundAndClickAgain()
        {
            Click("UI_Canvas/GameStartUI/_btnStart");
            WaitUntil(() => IsActive("UI_Canvas/GameRebornUI(Clone)"), 120);
            // The result screen wires its buttons in Start and slides in.
            Wait(1);
            Click("UI_Canvas/GameRebornUI(Clone)/_btnAgain");
        }

        /// <summary>
        /// Launches in Chinese and holds the simulated time still until the login (and, with real name
        /// on, the ad config) replies are in, so the splash ends after them however slow the machine.
        /// </summary>
        protected void LaunchLoggedInChinese()
        {
            RestartInChinese();
            HoldTimeUntil(() => GameManager.GetInstance().HasLogin && GameManager.GetInstance().IsRealNameOn == Server.RealNameOn);
            WaitForMenu();
        }

        /// <summary>The server stand-in's account of this device (made now if the game has not logged in yet).</summary>
        protected GameServer.UserRecord DeviceUser()
        {
            return Server.Users.Visitor(SystemInfo.deviceUniqueIdentifier);
        }

        /// <summary>The requests the server stand-in got on a path.</summary>
        protected List<GameServer.Received> Requests(string pathEnd)
        {
            lock (Server.Received)
            {
                return Server.Received.Where(r => r.Path.EndsWith(pathEnd)).ToList();
            }
        }

        public void Dispose()
        {
            if (_launchCulture != null)
            {
                System.Globalization.CultureInfo.CurrentUICulture = _launchCulture;
            }
            StandIn.Reset();
            GameStatics.Reset();
            Server?.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// The game keeps singletons, listener tables and round state in statics; a new launch starts
    /// them from the values they had before the first scene was built.
    /// </summary>
    internal static class GameStatics
    {
        private static Dictionary<FieldInfo, object> _launchValues;
        /// <summary>What the launch collections held (static constructors fill some, e.g. ChallengeFactory's).</summary>
        private static Dictionary<FieldInfo, object[]> _launchEntries;

        public static void Reset()
        {
            Assembly game = typeof(GameManager).Assembly;
            IEnumerable<FieldInfo> fields = game.GetTypes()
                .Where(t => !t.ContainsGenericParameters && t.GetCustomAttribute<CompilerGeneratedAttribute>() == null)
                // NetworkConfig's initialiser reads GameManager, so it is first touched by the game.
                .Where(t => t != typeof(NetworkConfig))
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral);
            if (_launchValues == null)
            {
                _launchValues = fields.ToDictionary(f => f, f => f.GetValue(null));
                _launchEntries = _launchValues.Where(p => IsCollection(p.Value))
                    .ToDictionary(p => p.Key, p => Entries(p.Value));
            }
            foreach (KeyValuePair<FieldInfo, object> launch in _launchValues)
            {
                FieldInfo field = launch.Key;
                object value = launch.Value;
                if (IsCollection(value))
                {
                    if (!field.IsInitOnly)
                    {
                        value = Activator.CreateInstance(value.GetType());
                        field.SetValue(null, value);
                    }
                    Refill(value, _launchEntries[field]);
                }
                else if (!field.IsInitOnly)
                {
                    field.SetValue(null, value);
                }
            }
        }

        private static bool IsCollection(object value)
        {
            return value is IList && !(value is Array) || value is IDictionary;
        }

        private static object[] Entries(object collection)
        {
            List<object> entries = new List<object>();
            if (collection is IDictionary dictionary)
            {
                for (IDictionaryEnumerator e = dictionary.GetEnumerator(); e.MoveNext();)
                {
                    entries.Add(e.Entry);
                }
                return entries.ToArray();
            }
            foreach (object entry in (IList)collection)
            {
                entries.Add(entry);
            }
            return entries.ToArray();
        }

        private static void Refill(object collection, object[] entries)
        {
            if (collection is IDictionary dictionary)
            {
                dictionary.Clear();
                foreach (DictionaryEntry entry in entries)
                {
                    dictionary.Add(entry.Key, entry.Value);
                }
                return;
            }
            IList list = (IList)collection;
            list.Clear();
            foreach (object entry in entries)
            {
                list.Add(entry);
            }
        }
    }
}
