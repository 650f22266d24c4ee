/*
 * A BlackListInfoMap subtype that describes a threshold test: the column to check, a condition
 * written as its enum name, a comparison value kept as text, the extractor for the property value
 * and an optional type name. Empty or default members are left out of the JSON.
 */
#region Imports

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using System;
using System.ComponentModel;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class ThresholdInfo : BlackListInfoMap
    {
        #region Public Properties

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ColumnName { get; set; }

        /// <summary>
        /// This property has no DefaultValueHandling setting, so it is always written, even at the
        /// enum's zero value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ThresholdConditionEnum Condition { get; set; }

        /// <summary>
        /// Kept as a string whatever the column's type; it is omitted when null.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Value { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(ValueExtractorType.Primitive)]
        public ValueExtractorType PropertyValueExtractor { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TypeString { get; set; }

        /// <summary>
        /// Returns null when TypeString is null instead of calling Type.GetType. A name that does
        /// not resolve also gives null.
        /// </summary>
        [JsonIgnore]
        public Type Type => TypeString != null ? Type.GetType(TypeString) : null;

        #endregion Public Properties
    }
}
