// Stand-in for the game's server: the users it keeps in memory (by uid, device id, token and phone) and SMS codes.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class SkinRecord
    {
        public int SkinId;
        /// <summary>Unix seconds, as uploaded by the client or set when the server granted it.</summary>
        public long Time;
    }

    public class UserRecord
    {
        public int Uid;
        public string Token;
        /// <summary>1 visitor, 2 phone.</summary>
        public int LoginType = 1;
        public int Coins;
        public List<SkinRecord> Skins = new List<SkinRecord>();
        /// <summary>0 not done, 1 done.</summary>
        public int GuideState;
        /// <summary>Daily rewards taken so far (the client takes it modulo the cycle length).</summary>
        public int DailyDays;
        public DateTime? LastDailyDate;
        /// <summary>The decoded achievement archive object, null until uploaded.</summary>
        public JsonObject Archive;
        public int MaxScore;
        /// <summary>Online seconds on OnlineDate; TotalSeconds over all days.</summary>
        public int OnlineSeconds;
        public DateTime OnlineDate;
        public int TotalSeconds;
        public int Age;
        public bool Certified;
        /// <summary>Bound phone, null when none.</summary>
        public string Phone;
        public int BuySkinTimes;

        public bool HasSkin(int skinId)
        {
            return Skins.Exists(s => s.SkinId == skinId);
        }

        public void AddSkin(int skinId, long time)
        {
            if (!HasSkin(skinId))
            {
                Skins.Add(new SkinRecord { SkinId = skinId, Time = time });
            }
        }
    }

    /// <summary>All users; the server calls it under its own lock.</summary>
    public class Users
    {
        private readonly Dictionary<int, UserRecord> _byUid = new Dictionary<int, UserRecord>();
        private readonly Dictionary<string, int> _byDevice = new Dictionary<string, int>();
        private readonly Dictionary<string, string> _smsCodes = new Dictionary<string, string>();
        private int _nextUid = 10001;

        public UserRecord FindUser(int uid)
        {
            UserRecord user;
            return _byUid.TryGetValue(uid, out user) ? user : null;
        }

        /// <summary>The visitor account made for this device, or null.</summary>
        public UserRecord FindByDevice(string deviceId)
        {
            int uid;
            return deviceId != null && _byDevice.TryGetValue(deviceId, out uid) ? FindUser(uid) : null;
        }

        public UserRecord FindByPhone(string phone)
        {
            foreach (var user in _byUid.Values)
            {
                if (user.Phone == phone)
                {
                    return user;
                }
            }
            return null;
        }

        /// <summary>The user whose uid and token both match, or null.</summary>
        public UserRecord Authenticate(string uid, string token)
        {
            int id;
            if (!int.TryParse(uid, out id) || string.IsNullOrEmpty(token))
            {
                return null;
            }
            var user = FindUser(id);
            return user != null && user.Token == token ? user : null;
        }

        public UserRecord Create()
        {
            var user = new UserRecord
            {
                Uid = _nextUid++,
                Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant()
            };
            _byUid[user.Uid] = user;
            return user;
        }

        /// <summary>Same device id, same visitor account.</summary>
        public UserRecord Visitor(string deviceId)
        {
            var user = FindByDevice(deviceId);
            if (user == null)
            {
                user = Create();
                _byDevice[deviceId] = user.Uid;
            }
            return user;
        }

        public string NewSmsCode(string phone)
        {
            string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            _smsCodes[phone] = code;
            return code;
        }

        public string SmsCode(string phone)
        {
            string code;
            return phone != null && _smsCodes.TryGetValue(phone, out code) ? code : null;
        }

        /// <summary>True when code is the one sent to phone; a matching code is used up.</summary>
        public bool UseSmsCode(string phone, string code)
        {
            string sent = SmsCode(phone);
            if (sent == null || sent != code)
            {
                return false;
            }
            _smsCodes.Remove(phone);
            return true;
        }
    }
}
