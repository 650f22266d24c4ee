/*
 * Groups the general counter display settings with a synchronized dictionary that maps a string
 * key to a collection of counter paint styles.
 */
using System.ComponentModel.Design.Serialization;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class ColumnsPaintSettings
    {
        public CountersDisplaySettings GeneralSettings { get; set; }

        public SynchronizedDictionary<string, CounterPaintStyleCollection> Tables { get; set; }
    }
}
