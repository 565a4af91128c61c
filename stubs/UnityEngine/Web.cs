// Stand-in for UnityEngine.WWWForm (URL-encoded form body) and UnityEngine.WWW (reads local files
// at once; there is no network access here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // "k1=v1&k2=v2" in the order added, each part escaped as WWW.EscapeURL does, UTF-8 bytes.
        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (var pair in m_Fields)
                {
                    if (body.Length > 0)
                        body.Append('&');
                    body.Append(WWW.EscapeURL(pair.Key)).Append('=').Append(WWW.EscapeURL(pair.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }

    public partial class WWW
    {
        readonly byte[] m_Bytes = new byte[0];

        // A plain file path or a file:// URL is read here and now; anything else, or a file that cannot
        // be read, gives no bytes.
        public WWW(string url)
        {
            string path = null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = new Uri(url).LocalPath;
            else if (!url.Contains("://"))
                path = url;

            if (path == null || !File.Exists(path))
                return;
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        // Holds no native buffers here.
        public void Dispose()
        {
        }

        // Percent-encodes all but the unreserved characters (UTF-8).
        public static string EscapeURL(string s)
        {
            return s == null ? null : Uri.EscapeDataString(s);
        }

        // Decodes %XX sequences (UTF-8) and '+' as a space.
        public static string UnEscapeURL(string s)
        {
            return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
