/*
 * Decides whether a record is blacklisted by matching its property values against exact names and
 * case-insensitive regular expressions, each kept per property name. Two record shapes are
 * checked: a raw record's own properties, and a schema summary whose fields are reached through
 * schema field adapters. An optional threshold filter takes over from the blacklist in Filter and
 * gates results in IsThresholdCrossed.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Castle.Core.Internal;
    using Newtonsoft.Json;
    using CalnoRix.ZalriVio.Client.Cache;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

    public class BlacklistFilter
    {
        /// <summary>
        /// Property name to exact values that blacklist a record.
        /// </summary>
        public Dictionary<string, List<string>> PropertyToNames
        {
            get;
            set;
        } = new Dictionary<string, List<string>>();
        /// <summary>
        /// Property name to regular expression patterns that blacklist a record on a match.
        /// </summary>
        public Dictionary<string, List<string>> PropertyToWildCardNames
        {
            get;
            set;
        } = new Dictionary<string, List<string>>();

        public IThresholdFilter ThresholdFilter { get; set; }

        /// <summary>
        /// Returns true when the record is blacklisted. While a threshold filter is set, the
        /// blacklist is not consulted and the record is never blacklisted here.
        /// </summary>
        public bool Filter(paRecord paRecord)
        {
            if (ThresholdFilter != null)
                return false;

            return PassBlacklistFilters(paRecord);
        }

        /// <summary>
        /// Returns true on the first property whose value hits a blacklist entry; properties
        /// missing from the record are skipped.
        /// </summary>
        private bool PassBlacklistFilters(paRecord paRecord)
        {
            foreach (var propertyToName in PropertyToNames)
            {
                if (paRecord.Properties.TryGetValue(propertyToName.Key, out var recordProperty))
                {
                    // string.Equals(object) matches only when the value is a string with the same
                    // characters.
                    var blackItem = propertyToName.Value.FirstOrDefault((n) => n.Equals(recordProperty.Value));
                    if (blackItem != null)
                        return true;
                }
            }

            foreach (var propertyWildCardToName in PropertyToWildCardNames)
            {
                if (paRecord.Properties.TryGetValue(propertyWildCardToName.Key, out var recordProperty))
                {
                    // A pattern matches anywhere in the value unless it is anchored, so "abc" also
                    // hits "xabcx".
                    var blackItem = propertyWildCardToName.Value.FirstOrDefault((n) => System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(recordProperty.Value), n,
                        System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (blackItem != null)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With no threshold filter every record counts as crossed; otherwise the field values are
        /// copied into a plain dictionary under the same keys and evaluated.
        /// </summary>
        public bool IsThresholdCrossed(IDictionary<string, IValueTypePair> fieldName2Data)
        {
            if (ThresholdFilter == null)
                return true;

            var evalData = new Dictionary<string, object>();
            foreach (var kvp in fieldName2Data)
            {
                evalData.Add(kvp.Key, kvp.Value.Value);
            }

            return ThresholdFilter.IsCrossed(evalData);
        }

        /// <summary>
        /// Each blacklist key names a parent entity field. It is mapped to the first schema adapter
        /// with that ParentEntityFieldName, and the summary is then read under that adapter's Name.
        /// Keys with no adapter are skipped.
        /// </summary>
        public bool IsBlackListed(SchemaRecordSummary recordDataSummary, List<SchemaFieldAdapter> schemaFieldAdapters)
        {
            foreach (var propertyToName in PropertyToNames)
            {
                var fieldAdapter = schemaFieldAdapters.Find((n) => n.ParentEntityFieldName.Equals(propertyToName.Key));
                if (fieldAdapter == null)
                    continue;

                if (recordDataSummary.FieldName2Data.TryGetValue(fieldAdapter.Name,
                    out var recordProperty))
                {
                    // The value is turned into a string first, so non-string values can match
                    // here, unlike in PassBlacklistFilters.
                    var blackItem = propertyToName.Value.FirstOrDefault((n) => n.EqualsText(Convert.ToString(recordProperty.Value)));
                    if (blackItem != null)
                        return true;
                }
            }

            foreach (var propertyWildCardToName in PropertyToWildCardNames)
            {
                var fieldAdapter = schemaFieldAdapters.Find((n) => n.ParentEntityFieldName.Equals(propertyWildCardToName.Key));
                if (fieldAdapter == null)
                    continue;

                if (recordDataSummary.FieldName2Data.TryGetValue(fieldAdapter.Name,
                        out var recordProperty))
                {
                    var blackItem = propertyWildCardToName.Value.FirstOrDefault((n) => System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(recordProperty.Value), n,
                        System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (blackItem != null)
                        return true;
                }
            }
                
            return false;
        }

        public override string ToString()
        {
            // Serializes the public properties, including the threshold filter, as indented JSON.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
