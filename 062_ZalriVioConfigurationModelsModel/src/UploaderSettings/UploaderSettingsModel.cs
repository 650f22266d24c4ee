using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.UploaderSettings
{
    /// <summary>
    /// Data upload settings: the historical (packet) upload, the streaming upload, the bandwidth
    /// limit and the upload schedule.
    /// </summary>
    public class UploaderSettingsModel : ICoreKeyedModel, IEquatable<UploaderSettingsModel>
    {
        public UploaderSettingsModel(bool enable, bool streamingEnable, UploaderBandwidthSettingsModel bandwidthSettings, UploaderScheduleSettingsModel scheduleSettings)
        {
            Enable = enable;
            StreamingEnable = streamingEnable;
            BandwidthSettings = bandwidthSettings;
            ScheduleSettings = scheduleSettings;
        }

        /// <summary>
        /// This is static, so it is not compared in Equals.
        /// </summary>
        public static int ConfigurationVersion => 1;

        /// <summary>
        /// Nothing is uploaded until it is turned on; bandwidth is not limited and no schedule is
        /// set.
        /// </summary>
        public static UploaderSettingsModel DefaultModel =>
            new UploaderSettingsModel(false, false,
                new UploaderBandwidthSettingsModel(UploaderBandwidthSettingsModel.MAXBandwidth, false),
                new UploaderScheduleSettingsModel(null));

        public bool Enable { get; }

        public bool StreamingEnable { get; }

        public UploaderBandwidthSettingsModel BandwidthSettings { get; }

        public UploaderScheduleSettingsModel ScheduleSettings { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as UploaderSettingsModel);
        }

        public bool Equals(UploaderSettingsModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return Enable == other.Enable &&
                   StreamingEnable == other.StreamingEnable &&
                   (BandwidthSettings?.Equals(other.BandwidthSettings) ?? other.BandwidthSettings == null) &&
                   (ScheduleSettings?.Equals(other.ScheduleSettings) ?? other.ScheduleSettings == null);
        }

        /// <summary>
        /// There is one uploader settings object, so every instance has the same key.
        /// </summary>
        public string GetKey() => string.Empty;
    }
}
