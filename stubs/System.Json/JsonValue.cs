// Stand-in for Mono's System.Json (JsonValue API), handing on to System.Text.Json for parsing.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace System.Json
{
    public enum JsonType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
    }

    /// <summary>
    /// Text is read only by Parse and written only by ToString here. Mono's JsonValue also has Load
    /// from a Stream or TextReader and Save to a Stream or TextWriter.
    /// </summary>
    public abstract class JsonValue : IEnumerable
    {
        public abstract JsonType JsonType { get; }

        public virtual int Count
        {
            get { throw new InvalidOperationException(); }
        }

        public virtual JsonValue this[string key]
        {
            get { throw new InvalidOperationException(); }
            set { throw new InvalidOperationException(); }
        }

        public virtual bool ContainsKey(string key)
        {
            throw new InvalidOperationException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new InvalidOperationException();
        }

        // ---- Parsing (System.Text.Json does the reading) ----

        public static JsonValue Parse(string jsonString)
        {
            if (jsonString == null)
                throw new ArgumentNullException(nameof(jsonString));
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(jsonString))
                    return FromElement(doc.RootElement);
            }
            catch (JsonException ex)
            {
                throw new ArgumentException(ex.Message, nameof(jsonString), ex);
            }
        }

        private static JsonValue FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = FromElement(p.Value); // a repeated key: the last value wins
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JsonPrimitive(e.GetString());
                case JsonValueKind.Number:
                    return new JsonPrimitive(ParseNumber(e.GetRawText()));
                case JsonValueKind.True:
                    return new JsonPrimitive(true);
                case JsonValueKind.False:
                    return new JsonPrimitive(false);
                default:
                    return null; // JSON null
            }
        }

        // Integers become int, then long; other numbers decimal, or double when decimal cannot hold them.
        private static object ParseNumber(string raw)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            bool hasExp = raw.IndexOf('e') >= 0 || raw.IndexOf('E') >= 0;
            if (!hasExp && raw.IndexOf('.') < 0)
            {
                int i;
                if (int.TryParse(raw, NumberStyles.AllowLeadingSign, ci, out i))
                    return i;
                long l;
                if (long.TryParse(raw, NumberStyles.AllowLeadingSign, ci, out l))
                    return l;
            }
            decimal d;
            if (!hasExp && decimal.TryParse(raw, NumberStyles.Float, ci, out d))
                return d;
            return double.Parse(raw, NumberStyles.Float, ci);
        }

        // ---- Writing ----

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        internal static void WriteValue(StringBuilder sb, JsonValue value)
        {
            if (value == null)
                sb.Append("null");
            else
                value.WriteTo(sb);
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- Conversions from JsonValue ----

        private static object ValueOf(JsonValue value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            return ((JsonPrimitive)value).Value;
        }

        /// <summary>
        /// Conversions exist only for string, int, sbyte, short, long, double and bool out of a
        /// JsonValue, and for string, int, bool, double and long into one. Mono's JsonValue also
        /// converts to and from types such as decimal, float, char, byte, DateTime and Guid.
        /// </summary>
        public static implicit operator string(JsonValue value)
        {
            return value == null ? null : (string)((JsonPrimitive)value).Value;
        }

        public static implicit operator int(JsonValue value)
        {
            return Convert.ToInt32(ValueOf(value), CultureInfo.InvariantCulture);
        }

        public static implicit operator sbyte(JsonValue value)
        {
            return Convert.ToSByte(ValueOf(value), CultureInfo.InvariantCulture);
        }

        public static implicit operator short(JsonValue value)
        {
            return Convert.ToInt16(ValueOf(value), CultureInfo.InvariantCulture);
        }

        public static implicit operator long(JsonValue value)
        {
            return Convert.ToInt64(ValueOf(value), CultureInfo.InvariantCulture);
        }

        public static implicit operator double(JsonValue value)
        {
            return Convert.ToDouble(ValueOf(value), CultureInfo.InvariantCulture);
        }

        public static implicit operator bool(JsonValue value)
        {
            return Convert.ToBoolean(ValueOf(value), CultureInfo.InvariantCulture);
        }

        // ---- Conversions to JsonValue ----

        public static implicit operator JsonValue(string value)
        {
            return value == null ? null : new JsonPrimitive(value);
        }

        public static implicit operator JsonValue(int value)
        {
            return new JsonPrimitive(value);
        }

        public static implicit operator JsonValue(bool value)
        {
            return new JsonPrimitive(value);
        }

        public static implicit operator JsonValue(double value)
        {
            return new JsonPrimitive(value);
        }

        public static implicit operator JsonValue(long value)
        {
            return new JsonPrimitive(value);
        }
    }

    public class JsonPrimitive : JsonValue
    {
        internal readonly object Value;

        /// <summary>
        /// There are public constructors only for these seven types. Mono's JsonPrimitive also has
        /// public constructors for decimal, float, char, byte, DateTime, Guid, Uri and others.
        /// </summary>
        public JsonPrimitive(string value) { Value = value; }
        public JsonPrimitive(int value) { Value = value; }
        public JsonPrimitive(bool value) { Value = value; }
        public JsonPrimitive(double value) { Value = value; }
        public JsonPrimitive(long value) { Value = value; }
        public JsonPrimitive(sbyte value) { Value = value; }
        public JsonPrimitive(short value) { Value = value; }
        internal JsonPrimitive(object value) { Value = value; }

        public override JsonType JsonType
        {
            get
            {
                if (Value == null || Value is string)
                    return JsonType.String;
                if (Value is bool)
                    return JsonType.Boolean;
                return JsonType.Number;
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            if (Value == null)
                sb.Append("null");
            else if (Value is string s)
                WriteString(sb, s);
            else if (Value is bool b)
                sb.Append(b ? "true" : "false");
            else if (Value is double d)
                sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
            else
                sb.Append(Convert.ToString(Value, CultureInfo.InvariantCulture));
        }
    }
}
