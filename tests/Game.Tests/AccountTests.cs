/*
 * Drives the game's UI against a local game server through phone binding, phone login, the
 * real-name form and the play-time rules, checking three things each time: what the client shows,
 * which requests the server logged, and the user record the server holds. The helpers launch
 * logged in with the server clock pinned to one day. They fill InputFields by scene path and click
 * buttons. Replies that need the server are waited for with WaitForServer; refusals made by the
 * client are read straight from the message box after the click. Each test ends with
 * AssertRanClean.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Phone bind and phone login from the Chinese settings panel; the real-name form and the play-time rules.</summary>
    public class AccountTests : GameTest
    {
        /// <summary>
        /// Eleven digits; the validation tests refuse a ten-digit form of it and one with a letter.
        /// </summary>
        private const string Phone = "13800138000";
        private const string BindWindow = "UI_Canvas/UIBindPhone(Clone)";
        private const string RealName = "UI_Canvas/UIRealName(Clone)";
        private const string SettingsCH = "UI_Canvas/SettingUICH";
        /// <summary>
        /// The tests set user.OnlineDate to Today.Date, so stored play time counts as today's on
        /// the server's clock.
        /// </summary>
        private static readonly DateTime Today = new DateTime(2024, 6, 14, 12, 0, 0);

        /// <summary>
        /// The server is started before its clock is replaced.
        /// </summary>
        private void StartServerOnFixedDay()
        {
            StartServer();
            // The clock is set before the game launches, so every request from the launch sees the
            // fixed day.
            Server.Clock = () => Today;
        }

        /// <summary>Launches logged in on the fixed day and opens the bind window from the Chinese settings.</summary>
        private void LaunchToBindWindow()
        {
            StartServerOnFixedDay();
            LaunchLoggedInChinese();
            Click("UI_Canvas/GameStartUI/_btnSetting");
            // Gives the settings panel a moment to open before its bind button is clicked.
            Wait(0.1f);
            Click(SettingsCH + "/_btnBindPhone");
            Wait(0.1f);
        }

        /// <summary>Launches logged in on the fixed day with real name on, until the form opens.</summary>
        private void LaunchToRealNameForm()
        {
            StartServerOnFixedDay();
            // Set before the launch, so the form opens on its own after login; WaitUntil blocks
            // until it is active.
            Server.RealNameOn = true;
            LaunchLoggedInChinese();
            WaitUntil(() => IsActive(RealName));
            Wait(0.1f);
        }

        private static void Type(string path, string text)
        {
            // Sets the field's text directly, without keystrokes; a wrong or inactive path makes
            // Find return null and this line throw.
            GameObject.Find(path).GetComponent<InputField>().text = text;
        }

        private static void CloseMessageBox()
        {
            // The short wait lets the message box appear before its close button is looked up.
            Wait(0.1f);
            Click("UI_Canvas/UIMessageBox(Clone)/_btnDarkClose");
        }

        /// <summary>Clicks the button and waits for the server's reply in the message box; returns its text.</summary>
        private static string ClickForReply(string button)
        {
            Click(button);
            // Polls until the message box holds text, since the reply arrives through the server
            // round trip.
            WaitForServer(() => MessageBoxText() != null);
            return MessageBoxText();
        }

        /// <summary>
        /// In the open phone window: sends the phone for an SMS code of the type (1 bind, 2 login) and
        /// confirms with the code sent; returns the confirm reply.
        /// </summary>
        private string ConfirmPhoneBySms(string smsType)
        {
            Type(BindWindow + "/_inputPhone", Phone);
            Assert.Equal("验证码发送成功", ClickForReply(BindWindow + "/_btnGetCode"));
            // The request count covers everything sent so far, so exactly one get_sms_code of this
            // type means the click sent one request with the right type.
            Assert.Equal(1, Requests("login/get_sms_code").Count(r => r.Form["type"] == smsType));
            CloseMessageBox();
            // The code the server last sent to the phone, read as a player would read the SMS.
            Type(BindWindow + "/_inputCode", Server.LastSmsCode(Phone));
            return ClickForReply(BindWindow + "/_btnConfirm");
        }

        [Fact]
        public void BindPhoneWithTheSmsCode()
        {
            LaunchToBindWindow();

            // Type 1 asks for a bind code.
            Assert.Equal("绑定成功", ConfirmPhoneBySms("1"));
            Wait(0.1f);
            Assert.False(IsActive(BindWindow));
            // The settings panel now shows the bound state and hides the bind button.
            Assert.True(IsActive(SettingsCH + "/_txtBindState"));
            Assert.False(IsActive(SettingsCH + "/_btnBindPhone"));
            // UserID is kept as a string, so it is parsed to look up the server's record, which
            // must now hold the phone.
            Assert.Equal(Phone, Server.FindUser(int.Parse(GameManager.GetInstance().UserID)).Phone);
            AssertRanClean();
        }

        [Fact]
        public void PhoneLoginOpensTheAccountBoundToThePhone()
        {
            StartServerOnFixedDay();
            // A second account owns the phone and 300 coins before launch; the launch logs into a
            // different account, as the next assert checks.
            UserRecord bound = Server.Users.Create();
            bound.Phone = Phone;
            bound.Coins = 300;
            LaunchLoggedInChinese();
            Assert.NotEqual(bound.Uid.ToString(), GameManager.GetInstance().UserID);
            Click("UI_Canvas/GameStartUI/_btnSetting");
            Wait(0.1f);
            // Logging out raises a message box, which must be closed before the login panel's
            // button opens the phone window.
            Click(SettingsCH + "/logoutPanel/logoutButton");
            CloseMessageBox();
            Click(SettingsCH + "/loginPanel/_btnLogin");
            Wait(0.1f);

            // Type 2 asks for a login code; the login reuses the same phone window.
            Assert.Equal("登录成功", ConfirmPhoneBySms("2"));
            Wait(0.1f);

            Assert.False(IsActive(BindWindow));
            Assert.True(IsActive(SettingsCH + "/logoutPanel"));
            Assert.True(IsActive(SettingsCH + "/_txtBindState"));
            // After the phone login, the client has stored the bound account's uid and token and
            // shows that account's 300 coins.
            Assert.Equal(bound.Uid.ToString(), PlayerPrefs.GetString("UserID"));
            Assert.Equal(bound.Token, PlayerPrefs.GetString("Token"));
            Assert.Equal("300", TextAt("UI_Canvas/GameStartUI/_txtCoin"));
            AssertRanClean();
        }

        [Fact]
        public void PhoneWindowRefusesWrongInputAndEarlyResend()
        {
            LaunchToBindWindow();

            // A ten-digit number and one with a letter are refused by the client itself, so the
            // message is read without waiting for the server.
            foreach (string phone in new[] { "1380013800", "1380013800a" })
            {
                Type(BindWindow + "/_inputPhone", phone);
                Click(BindWindow + "/_btnGetCode");
                Assert.Equal("请输入正确的手机号", MessageBoxText());
                CloseMessageBox();
            }
            Type(BindWindow + "/_inputPhone", Phone);
            ClickForReply(BindWindow + "/_btnGetCode");
            CloseMessageBox();
            // A second click right after a sent code is refused by the client and sends no
            // request.
            Click(BindWindow + "/_btnGetCode");
            Assert.Equal("请稍后重试", MessageBoxText());
            CloseMessageBox();
            // Ten seconds is enough for the resend wait to pass; the count of two then proves the
            // early click sent nothing.
            Wait(10);
            Assert.Equal("验证码发送成功", ClickForReply(BindWindow + "/_btnGetCode"));
            Assert.Equal(2, Requests("login/get_sms_code").Count);
            CloseMessageBox();

            // A five-digit code and one with a letter are refused before any request.
            foreach (string code in new[] { "12345", "12a456" })
            {
                Type(BindWindow + "/_inputCode", code);
                Click(BindWindow + "/_btnConfirm");
                Assert.Equal("请输入正确的验证码", MessageBoxText());
                CloseMessageBox();
            }
            string sent = Server.LastSmsCode(Phone);
            // Picks a code that surely differs from the one sent: if the sent code is 000000 the
            // test types 000001.
            Type(BindWindow + "/_inputCode", sent == "000000" ? "000001" : "000000");
            // The server's refusal is shown as it came; the window stays open, one bind request
            // was made, and the client is still unbound.
            Assert.Equal("Wrong verification code", ClickForReply(BindWindow + "/_btnConfirm"));
            Wait(0.1f);
            Assert.True(IsActive(BindWindow));
            Assert.Single(Requests("account/bind_phone"));
            Assert.False(GameManager.GetInstance().IsBindPhone);
            AssertRanClean();
        }

        [Fact]
        public void RealNameFormCertifiesThePlayer()
        {
            LaunchToRealNameForm();
            // When the form opens at launch with play time left, it still has a close button.
            Assert.True(IsActive(RealName + "/_btnClose"));
            // The fields are filled before the code request.
            Type(RealName + "/_inputRealName", "张三");
            Type(RealName + "/_inputIDCode", "110101199001011234");
            Type(RealName + "/_inputCellPhone", Phone);

            Assert.Equal("验证码发送成功", ClickForReply(RealName + "/_btnGetCode"));
            CloseMessageBox();
            Type(RealName + "/_inputCode", Server.LastSmsCode(Phone));
            Assert.Equal("认证成功", ClickForReply(RealName + "/_btnRegister"));
            Wait(0.1f);
            Assert.False(IsActive(RealName));
            Assert.True(GameManager.GetInstance().IsCertified);
            // The expected age is a fixed number, so it relies on the server clock pinned at
            // launch.
            Assert.Equal(34, GameManager.GetInstance().Age);
            Assert.True(Server.FindUser(int.Parse(GameManager.GetInstance().UserID)).Certified);

            // The success message box is closed first, so the settings button can be clicked.
            CloseMessageBox();
            Click("UI_Canvas/GameStartUI/_btnSetting");
            Wait(0.1f);
            // Settings now show the verified state and hide the real-name button.
            Assert.True(IsActive(SettingsCH + "/_txtVerifyState"));
            Assert.False(IsActive(SettingsCH + "/_btnTrueName"));
            AssertRanClean();
        }

        [Fact]
        public void RealNameFormRefusesWrongInput()
        {
            LaunchToRealNameForm();

            const string id = "110101199001011234";
            // Each row is name, ID number, phone, code and the expected message; each row breaks
            // one field: an empty name, a 17-digit ID, a ten-digit phone or a five-digit code.
            string[][] refused =
            {
                new[] { "", id, Phone, "123456", "请输入有效的名字" },
                new[] { "张三", "11010119900101123", Phone, "123456", "请输入有效的身份证号" },
                new[] { "张三", id, "1380013800", "123456", "请输入正确的手机号" },
                new[] { "张三", id, Phone, "12345", "请输入正确的验证码" },
            };
            foreach (string[] input in refused)
            {
                Type(RealName + "/_inputRealName", input[0]);
                Type(RealName + "/_inputIDCode", input[1]);
                Type(RealName + "/_inputCellPhone", input[2]);
                Type(RealName + "/_inputCode", input[3]);
                Click(RealName + "/_btnRegister");
                Assert.Equal(input[4], MessageBoxText());
                CloseMessageBox();
            }
            // No refused register click reached the server.
            Assert.Empty(Requests("account/certify"));
            Assert.Empty(Requests("login/get_sms_code"));

            // This code request starts the resend wait, which the click near the end runs into.
            ClickForReply(RealName + "/_btnGetCode");
            CloseMessageBox();
            // Same trick as in the bind test: a code that cannot be the one sent.
            Type(RealName + "/_inputCode", Server.LastSmsCode(Phone) == "000000" ? "000001" : "000000");
            Assert.Equal("Wrong verification code", ClickForReply(RealName + "/_btnRegister"));
            CloseMessageBox();
            // A failed certify leaves the resend wait running, so this click is refused by the
            // client.
            Click(RealName + "/_btnGetCode");
            Assert.Equal("请稍后重试", MessageBoxText());
            Assert.True(IsActive(RealName));
            Assert.False(GameManager.GetInstance().IsCertified);
            AssertRanClean();
        }

        [Fact]
        public void OnlineTimeIsUploadedEachMinuteAndTheTourTimeForcesTheForm()
        {
            StartServerOnFixedDay();
            Server.RealNameOn = true;
            // A minute of play lasts one second of time, so the two minutes left before the limit
            // pass in about two seconds.
            Server.SecondPerMinute = 1;
            UserRecord user = DeviceUser();
            user.OnlineDate = Today.Date;
            // 58 minutes today and in total; two uploaded minutes bring it to 58 * 60 + 2 * 60 =
            // 3600 seconds, the 60-minute visitor limit.
            user.OnlineSeconds = user.TotalSeconds = 58 * 60;
            LaunchLoggedInChinese();
            WaitUntil(() => IsActive(RealName));
            // Taken when the form first shows, to measure the two one-second minutes below.
            float shown = Time.time;
            Wait(0.1f);
            // Under the limit the form can be closed, and closing it shows the visitor-mode
            // notice.
            Click(RealName + "/_btnClose");
            Assert.Equal("您当前未实名认证，只能以游客模式进行60分钟游戏", MessageBoxText());
            CloseMessageBox();
            Assert.False(IsActive(RealName));

            // The time stands still once both uploads are sent, so a slow reply brings no third.
            WaitForServer(() => Requests("account/upload_online_time").Count == 2);
            // HoldTimeUntil freezes time once the form reopens, so no third minute is counted.
            HoldTimeUntil(() => IsActive(RealName));
            // Two one-second minutes, with 0.1 s of slack for frame timing.
            Assert.True(Time.time - shown >= 1.9f);
            Assert.Equal(2, Requests("account/upload_online_time").Count);
            Assert.Equal(60, GameManager.GetInstance().OnlineTime);
            Assert.Equal(60 * 60, user.OnlineSeconds);
            Wait(0.1f);
            // At the limit the form comes back without a close button.
            Assert.False(IsActive(RealName + "/_btnClose"));
            AssertRanClean();
        }

        /// <summary>Points the local time zone at one where the hour is now the given one.</summary>
        private static void SetLocalHour(int hour)
        {
            int offset = hour - DateTime.UtcNow.Hour;
            // Keeps the offset in the range -12 to 14 that the Etc/GMT zones cover.
            offset = offset > 14 ? offset - 24 : offset < -12 ? offset + 24 : offset;
            // Etc/GMT-N is N hours ahead of UTC.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset >= 0 ? "-" : "+") + Math.Abs(offset));
            // Drops the cached local zone so TimeZoneInfo.Local reads the new TZ.
            TimeZoneInfo.ClearCachedData();
        }

        [Fact]
        public void MinorsAreRemindedThenStoppedAtTheDailyLimitAndAtNight()
        {
            StartServerOnFixedDay();
            Server.RealNameOn = true;
            // A minute lasts an hour, so no upload changes the counts during the test.
            Server.SecondPerMinute = 3600;
            UserRecord user = DeviceUser();
            user.Certified = true;
            user.Age = 15;
            user.OnlineDate = Today.Date;
            user.OnlineSeconds = 75 * 60;
            // Kept so the finally block can restore the zone; a null value unsets TZ again.
            string zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // Noon, outside the night hours.
                SetLocalHour(12);
                LaunchLoggedInChinese();
                // At 75 minutes, below both daily limits, a certified minor gets only a toast: no
                // message box and no form.
                WaitUntil(() => IsActive("UI_Canvas/UIToast(Clone)"));
                Assert.Contains("目前累计在线<color=yellow>75分钟</color>",
                    TextAt("UI_Canvas/UIToast(Clone)/_message"));
                Assert.Null(MessageBoxText());
                Assert.False(IsActive(RealName));

                // Over the school-day (90) and holiday (180) limits alike.
                user.OnlineSeconds = 180 * 60;
                // The relaunch logs in again, so the changed record is what the client sees.
                LaunchLoggedInChinese();
                WaitUntil(() => MessageBoxText() != null);
                Assert.Equal("您是未成年人, 按照有关规定, 今日游戏时间已达上限。", MessageBoxText());
                CloseMessageBox();
                // Closing the limit message asks the game to quit.
                Assert.True(StandIn.QuitRequested);

                // No play time today but 23 h local time: the night rule alone stops the player.
                user.OnlineSeconds = 0;
                SetLocalHour(23);
                LaunchLoggedInChinese();
                WaitUntil(() => MessageBoxText() != null);
                Assert.Equal("您是未成年人，按照有关规定， 每日22点至次日8点，无法使用游戏。", MessageBoxText());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
            // Runs after the zone is restored, so a failure here leaves TZ as it was.
            AssertRanClean();
        }
    }
}
