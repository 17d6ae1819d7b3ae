using System;
using System.Globalization;
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Converters
{
    public sealed class UnixDateTimeConverter : JsonConverter
    {
        /// <summary>
        /// Every timestamp is counted from 1970-01-01 UTC.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Accepts both integer and fractional JSON numbers.
            var timestamp = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
            return UnixEpoch.AddMilliseconds(timestamp);
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A local time is converted to UTC before subtracting; other kinds are taken as UTC.
            // Fractional milliseconds can appear, for example 1500.5. InvariantCulture keeps the
            // decimal point as '.'.
            var dateTime = (DateTime)value;
            writer.WriteRawValue(((dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime) - UnixEpoch).TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
        }
    }
}
