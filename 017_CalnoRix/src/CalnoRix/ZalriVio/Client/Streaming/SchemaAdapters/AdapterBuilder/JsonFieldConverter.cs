/*
 * Serializes any source object to a JSON string regardless of the requested target type. A failure
 * is logged and reported as false with a null result instead of being thrown.
 */
using Newtonsoft.Json;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.Converters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder
{ 
    public class JsonFieldConverter : ISchemaFieldConverter
    {
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder.WeightedSummaryJsonConverter");

        /// <summary>
        /// Reference loops are skipped instead of raising an error, and dates are written in ISO
        /// 8601 form.
        /// </summary>
        private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat
        };

        public ConverterType ConverterType => ConverterType.Json;
        public bool TryConvert(object sourceObj, Type targetType, out object targetObj)
        {
            try
            {
                targetObj = JsonConvert.SerializeObject(sourceObj, SerializerSettings);
                return true;
            }
            catch (Exception e)
            {
                Log.Error("WeightedSummaryJsonConverter: Failed to convert object to JSON.", e);
                targetObj = null;
                return false;
            }
        }
    }
}
