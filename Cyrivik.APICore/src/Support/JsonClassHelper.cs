using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Cyrivik.APICore.Support
{
    /// <summary>
    /// Reads typed values out of the web service's JSON replies. A missing key, a JSON null or an
    /// empty string reads as no value.
    /// </summary>
    public static class JsonClassHelper
    {
        /// <summary>
        /// The token under the key, or null when it is absent or of another kind than T.
        /// </summary>
        public static T GetJToken<T>(JObject Source, string Key) where T : JToken
        {
            return Source[Key] as T;
        }

        private static bool IsEmpty(JToken Token)
        {
            return Token == null || Token.Type == JTokenType.Null || (Token.Type == JTokenType.String && string.IsNullOrEmpty((string)Token));
        }

        public static string ReadString(JToken Token)
        {
            return Token == null || Token.Type == JTokenType.Null ? null : Token.ToString();
        }

        /// <summary>
        /// Numbers and numeric strings alike, for example 12 or "12"; anything else is null.
        /// </summary>
        public static int? ReadNullableInteger(JToken Token)
        {
            int Value;
            if (IsEmpty(Token)) return null;
            return int.TryParse(Token.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out Value) ? Value : (int?)null;
        }

        public static int ReadInteger(JToken Token)
        {
            return ReadNullableInteger(Token) ?? 0;
        }

        /// <summary>
        /// true, 1, "1" and "true" (any case) are true; anything else, absent included, is false.
        /// </summary>
        public static bool ReadBoolean(JToken Token)
        {
            if (IsEmpty(Token)) return false;
            if (Token.Type == JTokenType.Boolean) return (bool)Token;
            string Text = Token.ToString();
            return Text == "1" || string.Compare(Text, "true", true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// A JSON date or a date string such as "2026-01-31 17:45:00"; text that is no date,
        /// such as "0000-00-00 00:00:00", is null.
        /// </summary>
        public static DateTime? ReadNullableDate(JToken Token)
        {
            DateTime Value;
            if (IsEmpty(Token)) return null;
            if (Token.Type == JTokenType.Date) return (DateTime)Token;
            return DateTime.TryParse(Token.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out Value) ? Value : (DateTime?)null;
        }

        public static DateTime ReadDate(JToken Token)
        {
            return ReadNullableDate(Token) ?? DateTime.MinValue;
        }

        /// <summary>
        /// Parses a reply and throws when its status is the failure value, with the reply's
        /// message after the given text.
        /// </summary>
        public static JObject ReadReply(string Reply, string FailureText)
        {
            JObject JSONNode = JObject.Parse(Reply);
            if (string.Compare((string)JSONNode["status"], Constants._CONST_RESTRESPONSE_STATUS_VALUE_FAIL, false) == 0)
                throw new ApplicationException(FailureText + " " + (string)JSONNode["result"]["message"]);
            return JSONNode;
        }
    }
}
