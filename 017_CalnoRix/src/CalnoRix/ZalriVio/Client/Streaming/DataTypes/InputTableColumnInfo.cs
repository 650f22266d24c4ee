/*
 * Describes one input-table column as a JSON-serializable settings object: its name, parent field,
 * type name, extraction and update options, formatter and rounding. The class-level setting leaves
 * null properties out of the JSON. Enum settings marked with DefaultValue and
 * DefaultValueHandling.Ignore are also omitted when they equal the declared default. When reading,
 * the attribute does not assign that default, so an absent property keeps the value the
 * constructor left.
 */
#region Imports

using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using System;
using System.ComponentModel;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InputTableColumnInfo
    {
        #region Constructors

        public InputTableColumnInfo()
        {
        }

        #endregion Constructors

        #region Public Properties

        public string ColumnName { get; set; }
        public string ParentEntityFieldName { get; set; }
        /// <summary>
        /// A nested column of the same shape, written inline; it is omitted when null because of
        /// the class-level null handling.
        /// </summary>
        public InputTableColumnInfo FallbackColumn { get; set; }
        public string TypeString { get; set; }

        /// <summary>
        /// Not serialized; Type.GetType resolves TypeString again on every read, and a name that
        /// does not resolve gives null.
        /// </summary>
        [JsonIgnore]
        public Type Type => Type.GetType(TypeString);

        [DefaultValue(InputTablesColumnsType.Simple)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public InputTablesColumnsType ColumnType { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(DataUpdaterEnum.Simple)]
        public DataUpdaterEnum UpdaterType { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(UpdatePolicyEnum.Always)]
        public UpdatePolicyEnum UpdatePolicy { get; set; }

        [DefaultValue(InputTablesSourceType.RecordProperty)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public InputTablesSourceType SourceType { get; set; }

        /// <summary>
        /// Include overrides the class-level Ignore, so a null DefaultValueString is still written
        /// as an explicit JSON null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string DefaultValueString { get; set; }

        public FormatterInfo Formatter { get; set; }


        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(RecordValueExtractorType.Primitive)]
        public RecordValueExtractorType ValueExtractor { get; set; }

        /// <summary>
        /// Omitted when null, since null is the default for a reference type.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ComplexExtractorParams ValueExtractorParams { get; set; }

        [DefaultValue(ValueExtractorType.Primitive)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ValueExtractorType PropertyValueExtractor { get; set; }
        [DefaultValue(ValueExtractorType.Primitive)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ValueExtractorType[] PropertyValueExtractors { get; set; }

        /// <summary>
        /// Nullable, so null means no rounding value was given and the property is left out of the
        /// JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public float? RoundingPrecision { get; set; }

        #endregion Public Properties
    }
}
