// Stand-in for the game's server: the login, account, order and config endpoints and their reply shapes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The daily reward cycle: days 1-4 coins (type 1), day 5 a skin (type 2).</summary>
        private static readonly int[,] DailyRewards = { { 1, 50, 1 }, { 2, 100, 1 }, { 3, 150, 1 }, { 4, 200, 1 }, { 5, 1, 2 } };

        private Dictionary<string, Func<Dictionary<string, string>, Reply>> _handlers;

        private Dictionary<string, Func<Dictionary<string, string>, Reply>> Handlers
        {
            get
            {
                if (_handlers == null)
                {
                    _handlers = new Dictionary<string, Func<Dictionary<string, string>, Reply>>
                    {
                        ["login/visitor_login"] = VisitorLogin,
                        ["login/phone_login"] = PhoneLogin,
                        ["login/get_sms_code"] = SmsCode,
                        ["account/get_user_info"] = f => Authed(f, u => Json(200, "", Info(u))),
                        ["account/bind_phone"] = f => Authed(f, u => BindPhone(f, u)),
                        ["account/certify"] = f => Authed(f, u => Certify(f, u)),
                        ["account/upload_online_time"] = f => Authed(f, UploadOnlineTime),
                        ["account/daily_reward_state"] = f => Authed(f, DailyRewardState),
                        ["account/get_daily_reward"] = f => Authed(f, GetDailyReward),
                        ["account/get_skin"] = f => Authed(f, u => GetSkin(f, u)),
                        ["account/upload_skin_info"] = f => Authed(f, u => UploadSkinInfo(f, u)),
                        ["account/upload_achieve_info"] = f => Authed(f, u => UploadAchieveInfo(f, u)),
                        ["account/achieve_complete"] = f => Authed(f, u => AchieveComplete(f, u)),
                        ["account/upload_score"] = f => Authed(f, u => UploadScore(f, u)),
                        ["account/upload_user_guide"] = f => Authed(f, u =>
                        {
                            u.GuideState = 1;
                            return Json(200, "");
                        }),
                        ["order/create_order"] = f => Json(200, ""),
                        // A store receipt check: this stand-in never sees a paid receipt.
                        ["order/apple_verify"] = f => Json(500, "receipt not paid")
                    };
                }
                return _handlers;
            }
        }

        private DateTime Today
        {
            get { return Clock().Date; }
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : null;
        }

        private static bool IntField(Dictionary<string, string> form, string name, out int value)
        {
            return int.TryParse(Field(form, name), out value);
        }

        private Reply Authed(Dictionary<string, string> form, Func<UserRecord, Reply> action)
        {
            var user = Users.Authenticate(Field(form, "uid"), Field(form, "token"));
            return user == null ? Json(401, "Not logged in") : action(user);
        }

        /// <summary>The user record as DealWithInfo reads it.</summary>
        private JsonObject Info(UserRecord u)
        {
            RollOnlineDay(u);
            var skins = new JsonArray();
            foreach (var skin in u.Skins)
            {
                skins.Add(new JsonObject { ["skin_id"] = skin.SkinId, ["time"] = skin.Time });
            }
            var data = new JsonObject
            {
                ["user_info"] = new JsonObject { ["uid"] = u.Uid, ["login_type"] = u.LoginType },
                ["token"] = u.Token,
                ["total_time"] = u.TotalSeconds,
                ["online_time"] = u.OnlineSeconds,
                ["user_extra"] = new JsonObject
                {
                    ["age"] = u.Age,
                    ["is_certify"] = u.Certified ? 1 : 0,
                    ["guide_state"] = u.GuideState,
                    ["buy_skin_times"] = u.BuySkinTimes,
                    ["is_bind_phone"] = u.Phone != null ? 1 : 0
                },
                ["user_skin"] = skins,
                ["user_currency"] = new JsonObject { ["coin"] = u.Coins },
                ["user_score"] = new JsonObject { ["max_score"] = u.MaxScore }
            };
            if (u.Archive != null)
            {
                data["user_archive"] = u.Archive.DeepClone();
            }
            return data;
        }

        private Reply VisitorLogin(Dictionary<string, string> form)
        {
            string deviceId = Field(form, "device_id");
            if (string.IsNullOrEmpty(deviceId))
            {
                return Json(500, "Missing device id");
            }
            return Json(200, "", Info(Users.Visitor(deviceId)));
        }

        private static bool ValidPhone(string phone)
        {
            if (phone == null || phone.Length != 11)
            {
                return false;
            }
            foreach (char c in phone)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Null when the phone is valid and the code is its SMS code (then used up); else the error message.</summary>
        private string PhoneCodeError(string phone, string code)
        {
            if (!ValidPhone(phone))
            {
                return "Invalid phone number";
            }
            return Users.UseSmsCode(phone, code) ? null : "Wrong verification code";
        }

        private Reply SmsCode(Dictionary<string, string> form)
        {
            string phone = Field(form, "phone");
            if (!ValidPhone(phone))
            {
                return Json(500, "Invalid phone number");
            }
            string code = Users.NewSmsCode(phone);
            Console.WriteLine("[GameServer] SMS code for " + phone + ": " + code);
            return Json(200, "");
        }

        /// <summary>
        /// Logs in the account bound to the phone; with none, binds the phone to the caller's account
        /// (or to a new one when the caller has none or already has another phone).
        /// </summary>
        private Reply PhoneLogin(Dictionary<string, string> form)
        {
            string phone = Field(form, "phone");
            string error = PhoneCodeError(phone, Field(form, "code"));
            if (error != null)
            {
                return Json(500, error);
            }
            var user = Users.FindByPhone(phone);
            if (user == null)
            {
                user = Users.Authenticate(Field(form, "uid"), Field(form, "token"));
                if (user == null || user.Phone != null)
                {
                    user = Users.Create();
                }
                user.Phone = phone;
            }
            user.LoginType = 2;
            return Json(200, "", Info(user));
        }

        private Reply BindPhone(Dictionary<string, string> form, UserRecord u)
        {
            string phone = Field(form, "phone");
            string error = PhoneCodeError(phone, Field(form, "code"));
            if (error != null)
            {
                return Json(500, error);
            }
            var owner = Users.FindByPhone(phone);
            if (owner != null && owner != u)
            {
                return Json(500, "This phone is bound to another account");
            }
            u.Phone = phone;
            return Json(200, "");
        }

        /// <summary>Real-name check: name, 18-character id number (17 digits and a digit or X, with a valid birth date), phone and its SMS code.</summary>
        private Reply Certify(Dictionary<string, string> form, UserRecord u)
        {
            string name = (Field(form, "name") ?? string.Empty).Trim();
            string idCard = (Field(form, "idcard") ?? string.Empty).Trim().ToUpperInvariant();
            string phone = Field(form, "phone");
            if (name.Length == 0)
            {
                return Json(500, "Please enter your name");
            }
            DateTime birth;
            if (!ParseIdCard(idCard, out birth) || birth > Today)
            {
                return Json(500, "Invalid ID card number");
            }
            string error = PhoneCodeError(phone, Field(form, "code"));
            if (error != null)
            {
                return Json(500, error);
            }
            int age = Today.Year - birth.Year;
            if (Today < birth.AddYears(age))
            {
                age--;
            }
            u.Age = age;
            u.Certified = true;
            return Json(200, "", new JsonObject { ["age"] = age });
        }

        private static bool ParseIdCard(string idCard, out DateTime birth)
        {
            birth = DateTime.MinValue;
            if (idCard.Length != 18)
            {
                return false;
            }
            for (int i = 0; i < 18; i++)
            {
                char c = idCard[i];
                if (!(c >= '0' && c <= '9') && !(i == 17 && c == 'X'))
                {
                    return false;
                }
            }
            return DateTime.TryParseExact(idCard.Substring(6, 8), "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out birth);
        }

        private void RollOnlineDay(UserRecord u)
        {
            if (u.OnlineDate != Today)
            {
                u.OnlineDate = Today;
                u.OnlineSeconds = 0;
            }
        }

        /// <summary>The client uploads once per second_per_minute seconds, each upload standing for one minute online.</summary>
        private Reply UploadOnlineTime(UserRecord u)
        {
            RollOnlineDay(u);
            u.OnlineSeconds += 60;
            u.TotalSeconds += 60;
            return Json(200, "", new JsonObject { ["online_time"] = u.OnlineSeconds, ["total_time"] = u.TotalSeconds });
        }

        private bool SignedToday(UserRecord u)
        {
            return u.LastDailyDate.HasValue && u.LastDailyDate.Value == Today;
        }

        private Reply DailyRewardState(UserRecord u)
        {
            var list = new JsonArray();
            for (int i = 0; i < DailyRewards.GetLength(0); i++)
            {
                list.Add(new JsonObject { ["days"] = DailyRewards[i, 0], ["num"] = DailyRewards[i, 1], ["type"] = DailyRewards[i, 2] });
            }
            return Json(200, "", new JsonObject
            {
                ["reward_list"] = list,
                ["days"] = u.DailyDays,
                ["state"] = SignedToday(u) ? 1 : 0
            });
        }

        /// <summary>Takes today's reward: coins are added here; a skin day is granted by the free get_skin the client sends next.</summary>
        private Reply GetDailyReward(UserRecord u)
        {
            if (SignedToday(u))
            {
                return Json(303, "Already signed today");
            }
            int day = u.DailyDays % DailyRewards.GetLength(0);
            if (DailyRewards[day, 2] == 1)
            {
                u.Coins += DailyRewards[day, 1];
            }
            u.DailyDays++;
            u.LastDailyDate = Today;
            return Json(200, "");
        }

        private long UnixNow()
        {
            return new DateTimeOffset(Clock()).ToUnixTimeSeconds();
        }

        /// <summary>Charges cost (0 for a free draw) and grants skin_id; only paid draws count in buy_skin_times.</summary>
        private Reply GetSkin(Dictionary<string, string> form, UserRecord u)
        {
            int cost, skinId;
            if (!IntField(form, "cost", out cost) || cost < 0 || !IntField(form, "skin_id", out skinId))
            {
                return Json(500, "Bad cost or skin id");
            }
            if (u.Coins < cost)
            {
                return Json(302, "Not enough coins");
            }
            u.Coins -= cost;
            u.AddSkin(skinId, UnixNow());
            if (cost > 0)
            {
                u.BuySkinTimes++;
            }
            return Json(200, "", new JsonObject
            {
                ["remain"] = u.Coins,
                ["buy_skin_times"] = u.BuySkinTimes
            });
        }

        private static JsonNode DecodeBase64Json(string value)
        {
            try
            {
                return JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(value ?? string.Empty)));
            }
            catch (FormatException)
            {
                return null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>skin_list = Base64 of a JSON list [{skin_id, time}]; merged into the skins kept.</summary>
        private Reply UploadSkinInfo(Dictionary<string, string> form, UserRecord u)
        {
            var list = DecodeBase64Json(Field(form, "skin_list")) as JsonArray;
            if (list == null)
            {
                return Json(500, "Bad skin list");
            }
            foreach (var node in list)
            {
                var entry = node as JsonObject;
                int skinId;
                if (entry == null || entry["skin_id"] == null || !int.TryParse(entry["skin_id"].ToString(), out skinId))
                {
                    return Json(500, "Bad skin list");
                }
                long time;
                if (entry["time"] == null || !long.TryParse(entry["time"].ToString(), out time))
                {
                    time = UnixNow();
                }
                u.AddSkin(skinId, time);
            }
            return Json(200, "");
        }

        /// <summary>achievement = Base64 of the challenge state JSON object; kept decoded, sent back as user_archive.</summary>
        private Reply UploadAchieveInfo(Dictionary<string, string> form, UserRecord u)
        {
            var archive = DecodeBase64Json(Field(form, "achievement")) as JsonObject;
            if (archive == null)
            {
                return Json(500, "Bad achievement");
            }
            u.Archive = archive;
            return Json(200, "");
        }

        private Reply AchieveComplete(Dictionary<string, string> form, UserRecord u)
        {
            int coin;
            if (!IntField(form, "coin", out coin) || coin < 0)
            {
                return Json(500, "Bad coin");
            }
            u.Coins += coin;
            return Json(200, "", new JsonObject { ["remain"] = u.Coins });
        }

        private Reply UploadScore(Dictionary<string, string> form, UserRecord u)
        {
            int score;
            if (!IntField(form, "score", out score))
            {
                return Json(500, "Bad score");
            }
            u.MaxScore = Math.Max(u.MaxScore, score);
            return Json(200, "");
        }

        private Reply CommonConfig()
        {
            return Json(200, "", new JsonObject { ["game"] = new JsonObject { ["star_min_value"] = StarMinValue } });
        }

        private Reply AdConfig()
        {
            return Json(200, "", new JsonObject
            {
                ["game_config"] = new JsonObject
                {
                    ["is_real_name_on"] = RealNameOn ? 1 : 0,
                    ["second_per_minute"] = SecondPerMinute
                }
            });
        }

        /// <summary>
        /// The rows of Challenge/challenge.txt and row 0 of Challenge/challengeSettings.txt under TablesPath
        /// (three header lines, comma-separated); without them an empty list.
        /// </summary>
        private Reply AchievementConfig()
        {
            var achievement = new JsonArray();
            int lower = 10, upper = 30;
            string[] rows = ReadTable("challenge.txt");
            if (rows != null)
            {
                foreach (string row in rows)
                {
                    string[] sl = row.Split(',');
                    int id, type;
                    if (sl.Length < 6 || !int.TryParse(sl[0], out id) || !int.TryParse(sl[1], out type))
                    {
                        continue;
                    }
                    achievement.Add(Challenge(id, type, sl[3], sl[4], sl[5]));
                }
            }
            string[] settings = ReadTable("challengeSettings.txt");
            if (settings != null && settings.Length > 0)
            {
                string[] sl = settings[0].Split(',');
                int lo, hi;
                if (sl.Length >= 2 && int.TryParse(sl[0], out lo) && int.TryParse(sl[1], out hi))
                {
                    lower = lo;
                    upper = hi;
                }
            }
            return Json(200, "", new JsonObject
            {
                ["achievement"] = achievement,
                ["rewardLowerLimit"] = lower,
                ["rewardUpperLimit"] = upper
            });
        }

        private static JsonObject Challenge(int id, int type, params string[] parameters)
        {
            var list = new JsonArray();
            foreach (string p in parameters)
            {
                list.Add(p);
            }
            return new JsonObject { ["id"] = id, ["type"] = type, ["params"] = list };
        }

        /// <summary>The data rows (after the three header lines) of Challenge/NAME, or null when there is no such file.</summary>
        private string[] ReadTable(string name)
        {
            if (TablesPath == null)
            {
                return null;
            }
            string path = Path.Combine(TablesPath, "Challenge", name);
            if (!File.Exists(path))
            {
                return null;
            }
            var rows = new List<string>();
            string[] lines = File.ReadAllLines(path);
            for (int i = 3; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                {
                    rows.Add(lines[i].TrimEnd('\r'));
                }
            }
            return rows.ToArray();
        }
    }
}
