/*
 * Maps an ad platform string to a short lowercase id by substring match. The checks run in order
 * and the first match wins; any other input is returned unchanged.
 */
using System;
using UnityEngine;

namespace Scripts.Utils
{
    public class AdPlatformConvert
    {
        public static string Convert(string adPlatform)

        {
            // Contains is case-sensitive, so "admob" in lowercase does not match here.
            if (adPlatform.Contains("AdMob"))
            {
                return "admob";
            }
            else if (adPlatform.Contains("AppLovin"))
            {
                return "applovin";
            }
            else if (adPlatform.Contains("Vungle"))
            {
                return "vungle";
            }
            else if (adPlatform.Contains("Unity"))
            {
                return "unity";
            }
            else if (adPlatform.Contains("Facebook"))
            {
                return "facebook";
            }
            return adPlatform;
        }
    }
}
