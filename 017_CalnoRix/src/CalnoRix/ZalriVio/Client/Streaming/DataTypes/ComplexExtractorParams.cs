/*
 * Settings for extracting a record value, serialized with Json.NET. The two extractor kinds are
 * left out of the output when they equal Primitive, and the nullable inner extractor and rounding
 * precision are left out when null. Conditions is always written.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class ComplexExtractorParams
    {
        [DefaultValue(RecordValueExtractorType.Primitive)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public RecordValueExtractorType ValueExtractor { get; set; }

        [DefaultValue(CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors.ValueExtractorType.Primitive)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors.ValueExtractorType PropertyValueExtractor { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors.ValueExtractorType? InnerValueExtractor { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public float? RoundingPrecision { get; set; }

        public BlackListInfoMap[] Conditions { get; set; }
    }
}
