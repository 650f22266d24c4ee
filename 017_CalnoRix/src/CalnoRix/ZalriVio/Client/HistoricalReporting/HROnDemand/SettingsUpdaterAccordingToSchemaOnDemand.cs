/*
 * Subclasses the schema-driven settings updater so that its ValidateIsMonitor step ignores the
 * isMonitor flag and enables the given cache activity settings.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.HROnDemand
{
    public class SettingsUpdaterAccordingToSchemaOnDemand : SettingsUpdaterAccordingToSchema
    {
        public SettingsUpdaterAccordingToSchemaOnDemand()
        { }

        protected override void ValidateIsMonitor(ICacheActivitySettings settings, bool isMonitor)
        {
            settings.Enabled = true;
        }
    }
}
