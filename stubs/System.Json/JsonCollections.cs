// Stand-in for Mono's System.Json (JsonObject/JsonArray), handing on to System.Text.Json for parsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace System.Json
{
    /// <summary>
    /// Keys keep insertion order here, both when enumerated and when written by WriteTo. Mono's
    /// JsonObject holds its entries in a SortedDictionary with ordinal comparison, so its ToString
    /// lists keys in sorted order.
    /// </summary>
    public class JsonObject : JsonValue, IDictionary<string, JsonValue>
    {
        // Keeps insertion order.
        private readonly OrderedDictionary<string, JsonValue> map = new OrderedDictionary<string, JsonValue>(StringComparer.Ordinal);

        public JsonObject(params KeyValuePair<string, JsonValue>[] items)
        {
            // A null items array throws ArgumentNullException here. Mono's constructor skips
            // adding instead and gives an empty object.
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            foreach (KeyValuePair<string, JsonValue> item in items)
                Add(item);
        }

        public override JsonType JsonType
        {
            get { return JsonType.Object; }
        }

        public override int Count
        {
            get { return map.Count; }
        }

        public override JsonValue this[string key]
        {
            get { return map[key]; }
            set { map[key] = value; }
        }

        public ICollection<string> Keys
        {
            get { return map.Keys; }
        }

        public ICollection<JsonValue> Values
        {
            get { return map.Values; }
        }

        public override bool ContainsKey(string key)
        {
            return map.ContainsKey(key);
        }

        public void Add(string key, JsonValue value)
        {
            map.Add(key, value);
        }

        public void Add(KeyValuePair<string, JsonValue> pair)
        {
            map.Add(pair.Key, pair.Value);
        }

        public bool Remove(string key)
        {
            return map.Remove(key);
        }

        public bool TryGetValue(string key, out JsonValue value)
        {
            return map.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator()
        {
            return map.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return map.GetEnumerator();
        }

        bool ICollection<KeyValuePair<string, JsonValue>>.IsReadOnly
        {
            get { return false; }
        }

        void ICollection<KeyValuePair<string, JsonValue>>.Clear()
        {
            map.Clear();
        }

        bool ICollection<KeyValuePair<string, JsonValue>>.Contains(KeyValuePair<string, JsonValue> item)
        {
            return ((ICollection<KeyValuePair<string, JsonValue>>)map).Contains(item);
        }

        void ICollection<KeyValuePair<string, JsonValue>>.CopyTo(KeyValuePair<string, JsonValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, JsonValue>>)map).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, JsonValue>>.Remove(KeyValuePair<string, JsonValue> item)
        {
            return ((ICollection<KeyValuePair<string, JsonValue>>)map).Remove(item);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JsonValue> pair in map)
            {
                if (!first)
                    sb.Append(", ");
                first = false;
                WriteString(sb, pair.Key);
                sb.Append(": ");
                WriteValue(sb, pair.Value);
            }
            sb.Append('}');
        }
    }

    public class JsonArray : JsonValue, IList<JsonValue>
    {
        private readonly List<JsonValue> list;

        public JsonArray(params JsonValue[] items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            list = new List<JsonValue>(items);
        }

        public override JsonType JsonType
        {
            get { return JsonType.Array; }
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public JsonValue this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }

        public void Add(JsonValue item)
        {
            list.Add(item);
        }

        public IEnumerator<JsonValue> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        bool ICollection<JsonValue>.IsReadOnly
        {
            get { return false; }
        }

        int IList<JsonValue>.IndexOf(JsonValue item)
        {
            return list.IndexOf(item);
        }

        void IList<JsonValue>.Insert(int index, JsonValue item)
        {
            list.Insert(index, item);
        }

        void IList<JsonValue>.RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        void ICollection<JsonValue>.Clear()
        {
            list.Clear();
        }

        bool ICollection<JsonValue>.Contains(JsonValue item)
        {
            return list.Contains(item);
        }

        void ICollection<JsonValue>.CopyTo(JsonValue[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        bool ICollection<JsonValue>.Remove(JsonValue item)
        {
            return list.Remove(item);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                WriteValue(sb, list[i]);
            }
            sb.Append(']');
        }
    }
}
