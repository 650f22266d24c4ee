using CalnoRix.Configuration;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings
{
    /// <summary>
    /// The legacy uploader section of the public configuration: whether data is uploaded and
    /// streamed, the bandwidth limit, and the schedule of the uploads.
    /// </summary>
    public class UploaderSettings
    {
        [ConfigAttribute]
        public bool Enable { get; set; }

        [ConfigAttribute]
        public bool StreamingEnable { get; set; }

        [ConfigElement]
        public UploaderBandwidthSettings BandwidthSettings { get; set; }

        [ConfigElement]
        public UploaderScheduleSettings ScheduleSettings { get; set; }

        /// <summary>
        /// Uploading and streaming off, no bandwidth limit (the limit set to the highest allowed)
        /// and no schedule; the bandwidth and schedule parts are set, as the conversion to the
        /// store model needs them.
        /// </summary>
        public static UploaderSettings Default
        {
            get
            {
                return new UploaderSettings
                {
                    BandwidthSettings = new UploaderBandwidthSettings { Limit = UploaderBandwidthSettingsModel.MAXBandwidth },
                    ScheduleSettings = new UploaderScheduleSettings()
                };
            }
        }
    }
}
