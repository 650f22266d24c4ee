/*
 * Maps uploader settings between the legacy client classes and the core configuration models.
 * Going to the model, each setting is copied through the constructors, with the nested bandwidth
 * and schedule settings converted by their own ToModel overloads. Going back, the top-level legacy
 * object is updated in place, while its nested parts are swapped for new objects built by
 * ToLegacy.
 */
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class UploaderSettingsExtension
    {
        public static UploaderSettingsModel ToModel(this CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderSettings legacySettings)
        {
            // Reads the nested settings directly, so BandwidthSettings and ScheduleSettings must
            // be set on the legacy object, or the ToModel call on them fails.
            return new UploaderSettingsModel(legacySettings.Enable, legacySettings.StreamingEnable, legacySettings.BandwidthSettings.ToModel(),
                                                legacySettings.ScheduleSettings.ToModel());
        }

        public static UploaderBandwidthSettingsModel ToModel(this CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderBandwidthSettings legacySettings)
        {
            return new UploaderBandwidthSettingsModel(legacySettings.Limit, legacySettings.IsLimited);
        }

        public static UploaderScheduleSettingsModel ToModel(this CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderScheduleSettings legacySettings)
        {
            return new UploaderScheduleSettingsModel(legacySettings.ScheduleId);
        }

        /// <summary>
        /// Changes the passed legacy object in place. The bandwidth and schedule objects are
        /// replaced, not updated, so code that still holds the old nested instances will not see
        /// these values.
        /// </summary>
        public static void FillLegacyUploaderSettings(this UploaderSettingsModel coreSettings, CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderSettings legacySettings)
        {
            legacySettings.Enable = coreSettings.Enable;
            legacySettings.StreamingEnable = coreSettings.StreamingEnable;
            legacySettings.BandwidthSettings = coreSettings.BandwidthSettings.ToLegacy();
            legacySettings.ScheduleSettings = coreSettings.ScheduleSettings.ToLegacy();
        }

        /// <summary>
        /// Builds a new legacy object holding the limit and the flag that says whether the limit
        /// applies.
        /// </summary>
        public static CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderBandwidthSettings ToLegacy(this UploaderBandwidthSettingsModel coreSettings)
        {
            return new CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderBandwidthSettings
            {
                Limit = coreSettings.Limit,
                IsLimited = coreSettings.IsLimited
            };
        }

        /// <summary>
        /// Only the schedule id moves across, so a new legacy schedule object holds nothing else
        /// from the model.
        /// </summary>
        public static CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderScheduleSettings ToLegacy(this UploaderScheduleSettingsModel coreSettings)
        {
            return new CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings.UploaderScheduleSettings
            {
                ScheduleId = coreSettings.ScheduleId
            };
        }
    }
}
