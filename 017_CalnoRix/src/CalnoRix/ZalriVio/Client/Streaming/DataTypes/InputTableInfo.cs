/*
 * Describes one input table as a JSON-serializable object: the entity it belongs to, its name and
 * type, when it is included in activity, the criteria for that, the columns that trigger events
 * and its column definitions. TableType and IncludeInActivityPolicy are written as enum names, and
 * each is omitted when it equals its declared default.
 */
#region Imports

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.ObjectModel;
using System.ComponentModel;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class InputTableInfo
    {
        #region Constructors

        public InputTableInfo()
        {
        }

        public InputTableInfo(string tableName) => TableName = tableName;
        #endregion Constructors

        #region Public Properties

        public string Entity { get; set; }
        public string TableName { get; set; }

        [DefaultValue(TableTypeEnum.Default)]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TableTypeEnum TableType { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DefaultValue(IncludeInActivityPolicyEnum.Always)]
        public IncludeInActivityPolicyEnum IncludeInActivityPolicy { get; set; }

        /// <summary>
        /// Declared as the base type BlackListInfoMap, which ThresholdInfo below extends.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public BlackListInfoMap IncludeInActivityPolicyCriteria { get; set; }
        /// <summary>
        /// This property has no initializer, so it stays null unless it is set, and it is then
        /// omitted from the JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Collection<string> EventTriggeringColumns { get; set; }
        /// <summary>
        /// Starts as an empty collection, so columns can be added to a freshly constructed instance
        /// without a null check.
        /// </summary>
        public Collection<InputTableColumnInfo> Columns { get; set; } = new Collection<InputTableColumnInfo>();

        #endregion Public Properties
    }
}
