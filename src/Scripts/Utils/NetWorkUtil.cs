/*
 * Signs a string with HMAC-SHA1, using the UTF-8 bytes of both the text and the key, and returns
 * the digest as Base64.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;

namespace Scripts.Utils
{
    public class NetWorkUtil
    {
        public static string GetSign(string sign, string key)
        {
            System.Security.Cryptography.HMACSHA1 myhmacsha1 = new System.Security.Cryptography.HMACSHA1();
            myhmacsha1.Key = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] byteText = System.Text.Encoding.UTF8.GetBytes(sign);
            byte[] byteHMAC = myhmacsha1.ComputeHash(byteText);
            // The 20-byte SHA-1 digest always encodes to a 28-character Base64 string.
            return Convert.ToBase64String(byteHMAC);
        }
    }
}
