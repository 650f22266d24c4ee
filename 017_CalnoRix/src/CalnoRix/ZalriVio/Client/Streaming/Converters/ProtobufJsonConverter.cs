/*
 * Turns a base64-encoded protobuf message into a compact JSON string. TryConvert decodes the text
 * with ProtobufHelper.TryDeserializeBase64, using targetType as the message type, then serializes
 * the message with Newtonsoft.Json. Unlike converters built on SchemaFieldConverterBase, an
 * exception here is logged as a warning and returns false rather than being rethrown.
 */
using System;

using Newtonsoft.Json;
using log4net;

using CalnoRix.ZalriVio.Helpers;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class ProtobufJsonConverter : ISchemaFieldConverter
    {
        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.ProtobufJsonConverter");
        /// <summary>
        /// Shared by every call: reference loops are skipped instead of throwing, and dates are
        /// written in ISO 8601 form normalized to UTC.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        };

        public ConverterType ConverterType { get { return ConverterType.ProtobufJsonConverter; } }

        /// <summary>
        /// targetType names the protobuf message type to decode; on success the result is a JSON
        /// string no matter which type was requested.
        /// </summary>
        public bool TryConvert(object sourceObj, Type targetType, out object targetObj)
        {
            try
            {
                var base64 = sourceObj as string;
                // Non-string sources and empty strings both return false.
                if (string.IsNullOrEmpty(base64))
                {
                    targetObj = null;
                    return false;
                }

                var message = ProtobufHelper.TryDeserializeBase64(base64, targetType);
                // A null message from the helper counts as a failed decode.
                if (message == null)
                {
                    targetObj = null;
                    return false;
                }

                targetObj = JsonConvert.SerializeObject(message, Formatting.None, _jsonSettings);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Warn($"{nameof(ProtobufJsonConverter)}: failed to convert base64 to JSON string. TargetType={targetType.FullName}. Error={ex.Message}");
                targetObj = null;
                return false;
            }
        }
    }
}
