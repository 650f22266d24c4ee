/*
 * Holds the counter calculation settings of one table, identified by TableName, mapping counter
 * names to their CounterConfig.
 */
using System.Xml.Serialization;
using CalnoRix.Collections;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Config.CountersSettings
{
    [ConfigElementKey("TableName")]
    public class TableCountersCalcSettings
    {
        public TableCountersCalcSettings()
        {
            // Starts with an empty dictionary, so IsCounter gives false rather than failing before
            // any settings are loaded.
            CountersSettings = new SynchronizedDictionary<string, CounterConfig>();
        }

        [ConfigElement(IsCollection = true)]
        public SynchronizedDictionary<string, CounterConfig> CountersSettings { get; set; }

        [ConfigAttribute(NotNull=true)]
        public string TableName { get; set; }

        [ConfigAttribute]
        public bool IsTableStressByVisibility { get; set; }

        /// <summary>
        /// Reads through the indexer with no existence check; use IsCounter first for names that
        /// may be missing.
        /// </summary>
        public bool IsCounterInStress(string sCounterName)
        {
            return CountersSettings[sCounterName].IsInStress;
        }

        public bool IsCounter(string sColumnName)
        {
            return CountersSettings.ContainsKey(sColumnName);
        }
    }
}
