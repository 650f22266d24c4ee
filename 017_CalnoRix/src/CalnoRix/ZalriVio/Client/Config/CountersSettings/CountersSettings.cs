/*
 * Holds the counters configuration as two config elements, one for display and one for
 * calculation, with the calculation part placed in the CountersStress category; Default builds it
 * from each part's own defaults.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Config.CountersSettings
{
    public class CountersSettings
    {
        public CountersSettings()
        {
        }

        [ConfigElement]
        public CountersDisplaySettings CountersDisplaySettings { get; set; }

        [ConfigElement(Category = "CountersStress")]
        public CountersCalcSettings CountersCalcSettings { get; set; }

        /// <summary>
        /// Builds a new top-level object on every read.
        /// </summary>
        public static CountersSettings Default
        {
            get
            {
                return new CountersSettings()
                {
                    CountersCalcSettings = CountersCalcSettings.Default,
                    CountersDisplaySettings = CountersDisplaySettings.Default
                };
            }
        }
    }
}
