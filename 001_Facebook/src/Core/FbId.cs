/*
 * Wraps a graph object id string with value equality, so ids compare and hash by their text.
 * Create is the only way to make one and maps null to null, so every instance holds a non-null
 * Value. The nested converter reads and writes ids through JSON.
 */
using System;
using Newtonsoft.Json;

namespace Facebook.Core
{
    /// <summary>
    /// The id of an object of the social graph; two ids are equal when their values are.
    /// </summary>
    [JsonConverter(typeof(FbIdJsonConverter))]
    internal sealed class FbId : IEquatable<FbId>
    {
        private FbId(string value)
        {
            this.Value = value;
        }

        public string Value { get; private set; }

        public static FbId Create(string value)
        {
            return value == null ? null : new FbId(value);
        }

        public static bool operator ==(FbId left, FbId right)
        {
            // Both null, or the same object, gives true; a null left with a non-null right gives
            // false; otherwise Equals decides, which treats a null right as unequal.
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(FbId left, FbId right)
        {
            return !(left == right);
        }

        public bool Equals(FbId other)
        {
            return !ReferenceEquals(other, null) && this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as FbId);
        }

        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        public override string ToString()
        {
            return this.Value;
        }

        /// <summary>
        /// Ids come as strings or as numbers.
        /// </summary>
        private class FbIdJsonConverter : JsonConverter<FbId>
        {
            public override FbId ReadJson(JsonReader reader, Type objectType, FbId existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // A numeric token such as 12345 becomes the string "12345", formatted without
                // culture; a null token gives a null id.
                return reader.TokenType == JsonToken.Null ? null : Create(Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
            }

            public override void WriteJson(JsonWriter writer, FbId value, JsonSerializer serializer)
            {
                writer.WriteValue(value.Value);
            }
        }
    }
}
