/*
 * Drives the settings windows through the running game and checks what they change. The first test
 * flips the sound and music toggles and runs restore purchases. It then restarts the game to prove
 * that the mute state and the PlayerPrefs survive a relaunch. The second test launches logged in
 * with Chinese against a server and checks that the settings button opens the Chinese panel
 * instead. Its bind-phone and login buttons both open the same phone window.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The settings window (sound, music, restore purchases) and the Chinese settings panel.</summary>
    public class SettingsTests : GameTest
    {
        private const string Settings = "UI_Canvas/SettingUI";
        private const string SettingsCH = "UI_Canvas/SettingUICH";

        [Fact]
        public void SoundAndMusicTogglesMuteAndPersistAndRestoreShowsTheRing()
        {
            Wait(4);
            Click("UI_Canvas/GameStartUI/_btnSetting");
            Wait(0.1f);
            Assert.True(GameObject.Find(Settings + "/_toggleSound").GetComponent<Toggle>().isOn);

            // Setting isOn in code, not by a click, still reaches SoundManager at once, since the
            // mute flags are read with no wait in between.
            GameObject.Find(Settings + "/_toggleSound").GetComponent<Toggle>().isOn = false;
            GameObject.Find(Settings + "/_toggleMusic").GetComponent<Toggle>().isOn = false;
            Assert.True(SoundManager.GetInstance().isEffectMute);
            Assert.True(SoundManager.GetInstance().isBgmMute);

            Click(Settings + "/_restorePurchases");
            Wait(0.1f);
            // Restore purchases shows a loading overlay that must be gone within ten seconds.
            Assert.True(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            Wait(10);
            Assert.False(IsActive("UI_Canvas/UILoadProgress(Clone)"));
            Click(Settings + "/_btnDarkClose");
            Wait(0.1f);
            Assert.False(IsActive(Settings));

            Restart();
            Wait(4);
            Assert.True(SoundManager.GetInstance().isEffectMute);
            Assert.True(SoundManager.GetInstance().isBgmMute);
            Click("UI_Canvas/GameStartUI/_btnSetting");
            Wait(0.1f);
            Assert.Contains(Settings + "/_toggleSound [off]", Screen());
            Assert.Contains(Settings + "/_toggleMusic [off]", Screen());
            GameObject.Find(Settings + "/_toggleMusic").GetComponent<Toggle>().isOn = true;
            Assert.False(SoundManager.GetInstance().isBgmMute);
            // Music and sound are stored under separate keys: turning music back on writes 1 while
            // sound stays 0.
            Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void ChinesePanelOpensItsPagesAndLogsOut()
        {
            StartServer();
            LaunchLoggedInChinese();
            Click("UI_Canvas/GameStartUI/_btnSetting");
            Wait(0.1f);
            // With the Chinese launch the same button opens the SettingUICH panel and leaves the
            // ordinary window closed.
            Assert.False(IsActive(Settings));
            Assert.Equal("V1.0", TextAt(SettingsCH + "/_txtVersion"));

            Click(SettingsCH + "/_btnBindPhone");
            Wait(0.1f);
            Assert.Equal("绑定手机号", TextAt("UI_Canvas/UIBindPhone(Clone)/_txtTitle"));
            Click("UI_Canvas/UIBindPhone(Clone)/_btnClose");

            Click(SettingsCH + "/logoutPanel/logoutButton");
            Wait(0.1f);
            Assert.Equal("注销成功", MessageBoxText());
            // Logging out clears the stored token to an empty string and hides the logout panel.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("Token"));
            Assert.False(IsActive(SettingsCH + "/logoutPanel"));
            Click("UI_Canvas/UIMessageBox(Clone)/_btnDarkClose");
            Click(SettingsCH + "/loginPanel/_btnLogin");
            Wait(0.1f);
            // Login reopens the same bind-phone window, now with its own title and confirm label.
            Assert.Equal("手机号登录", TextAt("UI_Canvas/UIBindPhone(Clone)/_txtTitle"));
            Assert.Equal("登录", TextAt("UI_Canvas/UIBindPhone(Clone)/_btnConfirm/_txtConfirm"));
            AssertRanClean();
        }
    }
}
