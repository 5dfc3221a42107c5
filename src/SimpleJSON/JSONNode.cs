using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every JSON node. The defaults here describe an empty leaf; JSONArray, JSONClass
    /// and JSONData override what applies to them.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Text of a leaf value. Containers and missing items read as "".
        /// </summary>
        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return aNode;
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            get { yield break; }
        }

        public override string ToString()
        {
            return "";
        }

        public virtual string ToString(string aPrefix)
        {
            return ToString();
        }

        public virtual void Serialize(BinaryWriter aWriter)
        {
        }

        /// <summary>
        /// Value parsed as an int (invariant culture), or 0 when it is not one.
        /// </summary>
        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        /// <summary>
        /// Value parsed as a float (invariant culture), or 0 when it is not one.
        /// </summary>
        public float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
        }

        /// <summary>
        /// Value parsed as "true"/"false" in any case, or false when it is neither.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) && v;
            }
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? null : new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            // A missing item (JSONLazyCreator) converts to "", only a real null to null.
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        /// <summary>
        /// A JSONLazyCreator equals null; a string compares with Value; anything else by
        /// reference.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(b, null))
                return ReferenceEquals(a, null) || a is JSONLazyCreator;
            if (ReferenceEquals(a, null))
                return b is JSONLazyCreator;
            if (b is string)
                return a.Value == (string)b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Escapes a string for use between JSON double quotes.
        /// </summary>
        public static string Escape(string aText)
        {
            StringBuilder result = new StringBuilder(aText.Length + 8);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default:
                        // Other control characters are not valid raw inside a JSON string.
                        if (c < ' ')
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            result.Append(c);
                        break;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Parses JSON text: objects become JSONClass, arrays JSONArray, and strings, numbers,
        /// true, false and null JSONData holding their text. Returns null for null or blank
        /// input and throws FormatException on malformed input.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null || aJSON.Trim().Length == 0)
                return null;
            int i = 0;
            JSONNode result = ParseElement(aJSON, ref i);
            SkipWhitespace(aJSON, ref i);
            if (i < aJSON.Length)
                throw new FormatException("JSON Parse: unexpected '" + aJSON[i] + "' at " + i);
            return result;
        }

        private static void SkipWhitespace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        private static FormatException Error(string s, int i, string aExpected)
        {
            string found = i < s.Length ? "'" + s[i] + "'" : "end of input";
            return new FormatException("JSON Parse: expected " + aExpected + " but found " + found + " at " + i);
        }

        private static JSONNode ParseElement(string s, ref int i)
        {
            SkipWhitespace(s, ref i);
            if (i >= s.Length)
                throw Error(s, i, "a value");
            char c = s[i];
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                i++;
                SkipWhitespace(s, ref i);
                if (i < s.Length && s[i] == '}')
                {
                    i++;
                    return obj;
                }
                while (true)
                {
                    SkipWhitespace(s, ref i);
                    if (i >= s.Length || s[i] != '"')
                        throw Error(s, i, "a key string");
                    string key = ParseString(s, ref i);
                    SkipWhitespace(s, ref i);
                    if (i >= s.Length || s[i] != ':')
                        throw Error(s, i, "':'");
                    i++;
                    // The indexer keeps an empty key as "" (Add would store it under a GUID) and
                    // lets a repeated key overwrite the earlier value.
                    obj[key] = ParseElement(s, ref i);
                    SkipWhitespace(s, ref i);
                    if (i < s.Length && s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    if (i < s.Length && s[i] == '}')
                    {
                        i++;
                        return obj;
                    }
                    throw Error(s, i, "',' or '}'");
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                i++;
                SkipWhitespace(s, ref i);
                if (i < s.Length && s[i] == ']')
                {
                    i++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(null, ParseElement(s, ref i));
                    SkipWhitespace(s, ref i);
                    if (i < s.Length && s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    if (i < s.Length && s[i] == ']')
                    {
                        i++;
                        return arr;
                    }
                    throw Error(s, i, "',' or ']'");
                }
            }
            if (c == '"')
                return new JSONData(ParseString(s, ref i));

            // A bare literal: true, false, null or a number, kept as its own text.
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
                i++;
            string token = s.Substring(start, i - start);
            double number;
            if (token == "true" || token == "false" || token == "null"
                || (token.Length > 0 && (token[0] == '-' || char.IsDigit(token[0]))
                    && double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number)))
                return new JSONData(token);
            throw Error(s, start, "a value");
        }

        private static string ParseString(string s, ref int i)
        {
            // s[i] is the opening quote.
            StringBuilder result = new StringBuilder();
            i++;
            while (i < s.Length)
            {
                char c = s[i++];
                if (c == '"')
                    return result.ToString();
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }
                if (i >= s.Length)
                    break;
                char e = s[i++];
                switch (e)
                {
                    case '"': result.Append('"'); break;
                    case '\\': result.Append('\\'); break;
                    case '/': result.Append('/'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        int code;
                        if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error(s, i, "four hex digits");
                        result.Append((char)code);
                        i += 4;
                        break;
                    default:
                        throw Error(s, i - 1, "an escape character");
                }
            }
            throw Error(s, i, "a closing '\"'");
        }
    }
}
