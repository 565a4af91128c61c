// Stand-in for the JSON helper shipped with UnityHTTP (global class JSON): objects decode to
// Hashtable, arrays to ArrayList, whole numbers to int (long if too big), other numbers to double.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class JSON
{
    public static object JsonDecode(string json)
    {
        bool success = true;
        return JsonDecode(json, ref success);
    }

    /// <summary>Empty or null input gives null; bad JSON gives null and success = false.</summary>
    public static object JsonDecode(string json, ref bool success)
    {
        success = true;
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        var parser = new Parser(json);
        object value;
        if (!parser.TryParseDocument(out value))
        {
            success = false;
            return null;
        }
        return value;
    }

    /// <summary>Returns null if the value holds something JSON can't express.</summary>
    public static string JsonEncode(object json)
    {
        var builder = new StringBuilder();
        return Encode(json, builder) ? builder.ToString() : null;
    }

    private static bool Encode(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
            return true;
        }
        if (value is string || value is char)
        {
            EncodeString(value.ToString(), builder);
            return true;
        }
        if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
            return true;
        }
        if (value is IDictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                EncodeString(entry.Key.ToString(), builder);
                builder.Append(':');
                if (!Encode(entry.Value, builder))
                {
                    return false;
                }
            }
            builder.Append('}');
            return true;
        }
        if (value is IList)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                if (!Encode(item, builder))
                {
                    return false;
                }
            }
            builder.Append(']');
            return true;
        }
        if (value is float)
        {
            builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            return true;
        }
        if (value is double)
        {
            builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            return true;
        }
        if (value is int || value is long || value is short || value is byte || value is sbyte
            || value is uint || value is ulong || value is ushort || value is decimal)
        {
            builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            return true;
        }
        return false;
    }

    private static void EncodeString(string text, StringBuilder builder)
    {
        builder.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }

    private sealed class Parser
    {
        private readonly string json;
        private int index;

        public Parser(string json)
        {
            this.json = json;
        }

        public bool TryParseDocument(out object value)
        {
            SkipWhitespace();
            if (!TryParseValue(out value))
            {
                return false;
            }
            SkipWhitespace();
            return index == json.Length;
        }

        private void SkipWhitespace()
        {
            while (index < json.Length && char.IsWhiteSpace(json[index]))
            {
                index++;
            }
        }

        private bool TryParseValue(out object value)
        {
            value = null;
            if (index >= json.Length)
            {
                return false;
            }
            char c = json[index];
            if (c == '{')
            {
                return TryParseObject(out value);
            }
            if (c == '[')
            {
                return TryParseArray(out value);
            }
            if (c == '"')
            {
                string text;
                bool ok = TryParseString(out text);
                value = text;
                return ok;
            }
            if (c == '-' || (c >= '0' && c <= '9'))
            {
                return TryParseNumber(out value);
            }
            if (Literal("true"))
            {
                value = true;
                return true;
            }
            if (Literal("false"))
            {
                value = false;
                return true;
            }
            return Literal("null");
        }

        private bool Literal(string word)
        {
            if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
            {
                return false;
            }
            index += word.Length;
            return true;
        }

        private bool TryParseObject(out object value)
        {
            var table = new Hashtable();
            bool ok = TryParseItems('}', () =>
            {
                string key;
                object item;
                if (index >= json.Length || json[index] != '"' || !TryParseString(out key))
                {
                    return false;
                }
                SkipWhitespace();
                if (index >= json.Length || json[index] != ':')
                {
                    return false;
                }
                index++;
                SkipWhitespace();
                if (!TryParseValue(out item))
                {
                    return false;
                }
                table[key] = item;
                return true;
            });
            value = ok ? table : null;
            return ok;
        }

        private bool TryParseArray(out object value)
        {
            var list = new ArrayList();
            bool ok = TryParseItems(']', () =>
            {
                object item;
                if (!TryParseValue(out item))
                {
                    return false;
                }
                list.Add(item);
                return true;
            });
            value = ok ? list : null;
            return ok;
        }

        /// <summary>From the opening bracket to <paramref name="close"/>: comma-separated items, each read by <paramref name="parseItem"/>.</summary>
        private bool TryParseItems(char close, Func<bool> parseItem)
        {
            index++;
            SkipWhitespace();
            if (index < json.Length && json[index] == close)
            {
                index++;
                return true;
            }
            while (true)
            {
                SkipWhitespace();
                if (!parseItem())
                {
                    return false;
                }
                SkipWhitespace();
                if (index >= json.Length)
                {
                    return false;
                }
                char next = json[index++];
                if (next == close)
                {
                    return true;
                }
                if (next != ',')
                {
                    return false;
                }
            }
        }

        private bool TryParseString(out string text)
        {
            text = null;
            var builder = new StringBuilder();
            index++;
            while (index < json.Length)
            {
                char c = json[index++];
                if (c == '"')
                {
                    text = builder.ToString();
                    return true;
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                if (index >= json.Length)
                {
                    return false;
                }
                char escape = json[index++];
                switch (escape)
                {
                    case '"': builder.Append('"'); break;
                    case '\\': builder.Append('\\'); break;
                    case '/': builder.Append('/'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        int code;
                        if (index + 4 > json.Length
                            || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        {
                            return false;
                        }
                        builder.Append((char)code);
                        index += 4;
                        break;
                    default:
                        return false;
                }
            }
            return false;
        }

        private bool TryParseNumber(out object value)
        {
            value = null;
            int start = index;
            bool whole = true;
            if (json[index] == '-')
            {
                index++;
            }
            while (index < json.Length)
            {
                char c = json[index];
                if (c >= '0' && c <= '9')
                {
                    index++;
                }
                else if (c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-')
                {
                    whole = false;
                    index++;
                }
                else
                {
                    break;
                }
            }
            string token = json.Substring(start, index - start);
            if (whole)
            {
                int asInt;
                if (int.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out asInt))
                {
                    value = asInt;
                    return true;
                }
                long asLong;
                if (long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out asLong))
                {
                    value = asLong;
                    return true;
                }
            }
            double asDouble;
            if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out asDouble))
            {
                return false;
            }
            value = asDouble;
            return true;
        }
    }
}
