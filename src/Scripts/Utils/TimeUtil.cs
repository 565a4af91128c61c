/*
 * Offers date and time helpers built on PlayerPrefs and the system clock. SaveDateTime records the
 * first start time once, and DaysToLogin later reads that value back to count days. The remaining
 * methods are independent. They give local-time checks (weekend, a nightly window), Unix
 * timestamps, a per-day string key, seconds left until midnight and their hh:mm(:ss) formatting.
 */
using UnityEngine;
using System;

namespace Scripts.Utils
{
    public static class TimeUtil
    {
        /// <summary>
        /// å½åè®¿é®çå¤©æ°
        /// </summary>
        /// <returns></returns>
        public static long DaysToLogin()
        {
            string lastLoginTime = PlayerPrefs.GetString("GameStartTimeNew", string.Empty);
            if (lastLoginTime == string.Empty)
            {
                // Before SaveDateTime has ever stored a value, this counts as day 1.
                return 1;
            }
            // Parsed with the current culture, matching the ToString used when it was saved.
            DateTime startTime = System.Convert.ToDateTime(lastLoginTime);
            // Whole days since the first save, plus one, so the first day is 1 and 25 hours later
            // is 2.
            return (DateTime.UtcNow - startTime).Days + 1;
        }

        public static bool isHoliday()
        {
            var index = (int)DateTime.Now.DayOfWeek;
            // DayOfWeek counts Sunday as 0 and Saturday as 6, using local time.
            return index == 0 || index == 6;
        }
        
        public static void SaveDateTime()
        {
            // Writes only when no value exists yet, so later calls keep the first recorded start
            // time.
            if (PlayerPrefs.GetString("GameStartTimeNew", string.Empty) == string.Empty)
            {
                PlayerPrefs.SetString("GameStartTimeNew", System.DateTime.UtcNow.ToString());
            }
        }

        // è·åæ¶é´æ³ Unixç§ä¸ºåä½
        public static long GetTimeStamp(bool inSeconds = true)
        {
            // Convert.ToInt64 rounds to the nearest value instead of truncating. inSeconds false
            // gives milliseconds.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ret;
            if (inSeconds)
                ret = Convert.ToInt64(ts.TotalSeconds);
            else
                ret = Convert.ToInt64(ts.TotalMilliseconds);
            return ret;
        }

        public static string GetDateTimeKey()
        {
            // Parts are not zero-padded, so month 3 and day 7 add "37" after the year.
            return DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
        }

        /// <summary>
        /// è·åå½å¤©åç§ææ¶é´
        /// </summary>
        /// <returns></returns>
        public static int GetTodayLeftSeconds()
        {
            DateTime nowtime = DateTime.Now;
            string timeStr = nowtime.TimeOfDay.ToString();
            // TimeOfDay prints as hh:mm:ss, with a fractional part after a dot when non-zero,
            // which is cut off here.
            string timeSub = timeStr.Split('.')[0];
            string[] timeSubs = timeSub.Split(':');
            int hour = int.Parse(timeSubs[0]);
            int minute = int.Parse(timeSubs[1]);
            int second = int.Parse(timeSubs[2]);
            int currentTomorrowSeconds = 60 * 60 * hour + 60 * minute + second;
            int oneDaySeconds = 24 * 60 * 60;
            // Seconds until local midnight; at 23:59:30 this is 86400 − 86370 = 30, and at exactly
            // midnight it is 86400.
            return oneDaySeconds - currentTomorrowSeconds;
        }

        /// <summary>
        /// è·åæ¶å·®æ ¼å¼åå­ç¬¦ä¸²æ¶åç§
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string GetLeftSecondsFormat(int seconds)
        {
            // Hours are not wrapped at 24; 3725 seconds formats as "01:02:05".
            int hour = seconds / (60 * 60);
            int minute = (seconds - hour * 60 * 60) / 60;
            int second = seconds - hour * 60 * 60 - minute * 60;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
        }

        /// <summary>
        /// è·åæ¶å·®æ ¼å¼åå­ç¬¦ä¸²æ¶å
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string GetLeftMinuteFormat(int seconds)
        {
            int hour = seconds / (60 * 60);
            int minute = (seconds - hour * 60 * 60) / 60;
            // Seconds are dropped, so 3725 seconds gives "01:02".
            return string.Format("{0:D2}:{1:D2}", hour, minute);
        }

        /// <summary> 
        /// æ¶é´æ³è½¬æ¢ä¸ºæ¬å°æ¶é´ 
        /// </summary> 
        /// <param name="d"></param> 
        /// <returns></returns> 
        public static DateTime ConvertLongToDateTime(long d)
        {
            DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));//å½åæ¶åº?
            // Appending four zeros multiplies by 10000, turning milliseconds into 100-ns ticks, so
            // d is read as milliseconds since the epoch.
            long lTime = long.Parse(d + "0000");
            TimeSpan toNow = new TimeSpan(lTime); //ä½ åå°ç§ç©
            return time.Add(toNow);
        }

        /// <summary>
        /// å½åæ¶é´æ¯å¦æ°æ³éå¸æ¶é´
        /// </summary>
        /// <returns></returns>
        public static bool isForbidTime()
        {
            DateTime nowtime = DateTime.Now;
            string timeStr = nowtime.TimeOfDay.ToString();
            string timeSub = timeStr.Split('.')[0];
            string[] timeSubs = timeSub.Split(':');
            int hour = int.Parse(timeSubs[0]);
            // True from 22:00 until just before 08:00, local time.
            if (hour >= 8 && hour < 22)
                return false;
            return true;
        }
    }
}
