/*
 * Launches the game under different first-run conditions and checks login, consent, reporting and
 * localization end to end. Most tests start the test server and wait on a predicate with
 * WaitForServer. They then inspect the recorded requests and PlayerPrefs. Restart relaunches the
 * game, and the asserts after it check what the earlier launch left behind. The tests cover splash
 * timing and visitor login, fallback from a stale token, a refused login, the privacy popup's
 * pages and remembered consent, the signed pause and guide-step reports, and Chinese texts and
 * names.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>App start and login, privacy consent, reports, localization and names.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void StartShowsSplashThenMenuLogsInAsVisitorAndLaterFetchesUserInfo()
        {
            StartServer();
            Server.StarMinValue = 31;
            // The server's own challenge table: challenge 1 asks for 3 rounds, where the game's asks for 1.
            string tables = Path.Combine(DataPath, "server");
            Directory.CreateDirectory(Path.Combine(tables, "Challenge"));
            // Three header lines come before the data row, and the 3 in that row is what challenge
            // 1's param1 must read once the server table is used.
            File.WriteAllLines(Path.Combine(tables, "Challenge", "challenge.txt"), new[] { "h", "h", "h", "1,1,,3,," });
            Server.TablesPath = tables;

            // At 2.9 seconds the splash is still up and the menu hidden; 0.2 seconds later the
            // menu has replaced it, so the splash ends between those marks.
            Wait(2.9f);
            Assert.True(IsActive("UI_Canvas/SplashScreenUI"));
            Assert.False(IsActive("UI_Canvas/GameStartUI"));
            Wait(0.2f);
            Assert.False(IsActive("UI_Canvas/SplashScreenUI"));
            Assert.True(IsActive("UI_Canvas/GamePlayingUI"));
            Assert.True(IsActive("UI_Canvas/GameStartUI/_btnStart"));

            // The wait covers both the login and the server's challenge table replacing the
            // game's, which is why the detail text says 3 games.
            WaitForServer(() => GameManager.GetInstance().HasLogin && ChallengeConfigHelper.GetConfigById(1).param1 == "3");
            GameServer.UserRecord user = Server.Users.FindByDevice(SystemInfo.deviceUniqueIdentifier);
            Assert.Equal(user.Uid.ToString(), PlayerPrefs.GetString("UserID"));
            Assert.Equal(user.Token, PlayerPrefs.GetString("Token"));
            // The server's StarMinValue of 31 is copied into the game's startFuryValueMin.
            Assert.Equal(31f, GameManager.GetInstance().startFuryValueMin);
            Wait(0.1f);
            Assert.Equal("Play 3 games", TextAt("UI_Canvas/GameStartUI/challengeInfoPanel/detailText"));

            Restart();
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            // Requests are counted across the restart, so exactly one visitor login means the
            // second launch reused the stored token and only fetched user info.
            Assert.Single(Requests("/login/visitor_login"));
            Assert.Equal(200, Requests("/account/get_user_info").Single().Code);
            Assert.Equal(user.Uid.ToString(), GameManager.GetInstance().UserID);
            AssertRanClean();
        }

        [Fact]
        public void StaleLoginFallsBackToVisitorLoginAndServerErrorShowsItsMessage()
        {
            StartServer();
            PlayerPrefs.SetString("UserID", "999");
            PlayerPrefs.SetString("Token", "expired");

            WaitForServer(() => GameManager.GetInstance().HasLogin);
            // The stored token is rejected with 401, after which a visitor login replaces both
            // PlayerPrefs values with the device user's.
            Assert.Equal(401, Requests("/account/get_user_info").Single().Code);
            GameServer.UserRecord user = Server.Users.FindByDevice(SystemInfo.deviceUniqueIdentifier);
            Assert.Equal(user.Uid.ToString(), PlayerPrefs.GetString("UserID"));
            Assert.Equal(user.Token, PlayerPrefs.GetString("Token"));
            AssertRanClean();

            // A device without an id: the server refuses the visitor login with 500 and its message.
            PlayerPrefs.SetString("UserID", string.Empty);
            // Saving before Restart keeps the emptied UserID for the relaunch.
            PlayerPrefs.Save();
            File.WriteAllText(Path.Combine(DataPath, "DeviceUniqueIdentifier.txt"), string.Empty);
            Restart();
            WaitForServer(() => IsActive("UI_Canvas/UIMessageBox(Clone)"));
            Assert.Equal(500, Requests("/login/visitor_login").Last().Code);
            Assert.Equal("Missing device id", MessageBoxText());
            // The failed login leaves the game logged out, and closing its message does not
            // request a quit.
            Assert.False(GameManager.GetInstance().HasLogin);
            Click("UI_Canvas/UIMessageBox(Clone)/_btnDarkClose");
            Assert.False(IsActive("UI_Canvas/UIMessageBox(Clone)"));
            Assert.False(StandIn.QuitRequested);
            AssertRanClean();
        }

        [Fact]
        public void PrivacyPopupOpensItsPagesRefuseQuitsAndAgreeIsRemembered()
        {
            Wait(4f);
            Assert.True(IsActive("UI_Canvas/PopupUserProtocolUI"));
            Click("UI_Canvas/PopupUserProtocolUI/_btnUserProtocol");
            Wait(0.1f);
            Assert.Equal("User Agreement", TextAt("UI_Canvas/UserProtocolUI/_txtContent1"));
            Click("UI_Canvas/UserProtocolUI/_btnConfirm");
            Click("UI_Canvas/PopupUserProtocolUI/_btnUserPrivacy");
            Wait(0.1f);
            Assert.Equal("Privacy Policy", TextAt("UI_Canvas/UserPrivacyUI/_txtContent1"));
            Click("UI_Canvas/UserPrivacyUI/_btnConfirm");
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/UserProtocolUI"));
            Assert.False(IsActive("UI_Canvas/UserPrivacyUI"));

            Click("UI_Canvas/PopupUserProtocolUI/_btnRefuse");
            // Refusing consent requests a quit, and since nothing is stored, the popup appears
            // again on the next launch.
            Assert.True(StandIn.QuitRequested);

            Restart();
            Wait(4f);
            Click("UI_Canvas/PopupUserProtocolUI/_btnAgree");
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/PopupUserProtocolUI"));

            Restart();
            Wait(4f);
            // The third launch goes straight to the menu, so the agreement from the second launch
            // was stored.
            Assert.True(IsActive("UI_Canvas/GameStartUI/_btnStart"));
            Assert.False(IsActive("UI_Canvas/PopupUserProtocolUI"));
            AssertRanClean();
        }

        [Fact]
        public void GameTimeAndGuideStepReportsReachTheServerSigned()
        {
            StartServer();
            WaitForServer(() => GameManager.GetInstance().HasLogin);
            string uid = GameManager.GetInstance().UserID;

            // Pausing the app sends one active_event report carrying the app id, the device id and
            // a begin and end time.
            StandIn.ApplicationPause(true);
            WaitForServer(() => Requests("/upload_api/active_event").Count == 1);
            GameServer.Received active = Requests("/upload_api/active_event").Single();
            Assert.Equal(200, active.Code); // 403 when the signature does not match
            Assert.Equal("5", active.Form["app_id"]);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, active.Form["device_id"]);
            Assert.True(long.Parse(active.Form["end_time"]) >= long.Parse(active.Form["begin_time"]));

            Wait(3f);
            Click("UI_Canvas/GameStartUI/_btnStart");
            WaitForServer(() => Requests("/logstores/action_log/track").Count > 0);
            // Starting a game sends a beginner-guide step as a GET with its fields in the query
            // string, and the first such request is checked.
            GameServer.Received step = Requests("/logstores/action_log/track").First();
            Assert.Equal("GET", step.Method);
            Assert.Equal("BeginnerGuide", step.Query["event"]);
            Assert.Matches("^\\{\"step\":\\d+\\}$", step.Query["extra"]);
            Assert.Equal(uid, step.Query["uid"]);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, step.Query["device_id"]);
            AssertRanClean();
        }

        [Fact]
        public void ChineseSystemLanguageShowsChineseTextsAndChineseSnakeNames()
        {
            // Marking the guide done and the privacy popup shown keeps both from appearing over
            // the Chinese menu.
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            PlayerPrefs.SetInt("HasShowPrivacy1", 1);
            RestartInChinese();
            Wait(4f);
            Assert.Equal("开始游戏", TextAt("UI_Canvas/GameStartUI/_btnStart/Label"));
            // Switching mode shows the multiplayer panel, which carries the player's name.
            Click("UI_Canvas/GameStartUI/_btnChangeModeRight");
            Assert.Equal("游客", TextAt("UI_Canvas/GameStartUI/multiModePanel/_txtMultiName"));

            Click("UI_Canvas/GameStartUI/_btnStart");
            Wait(2f);
            string[] tableNames = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Tables", "name.txt"));
            // Each snake name line is cut after its first ": " and stripped of a trailing carriage
            // return.
            List<string> shown = Screen().Split('\n')
                .Where(l => l.StartsWith("world SnakeName"))
                .Select(l => l.Substring(l.IndexOf(": ") + 2).TrimEnd('\r')).ToList();
            Assert.Contains("游客", shown);
            List<string> aiNames = shown.Where(n => n != "游客").ToList();
            Assert.NotEmpty(aiNames);
            // Every name except the player's must come from the name table in streaming assets.
            Assert.All(aiNames, n => Assert.Contains(n, tableNames));
            AssertRanClean();
        }
    }
}
