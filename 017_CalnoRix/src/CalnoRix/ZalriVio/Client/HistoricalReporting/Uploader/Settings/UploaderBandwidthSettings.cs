using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings
{
    public class UploaderBandwidthSettings
    {
        [ConfigAttribute]
        public int Limit { get; set; }

        [ConfigAttribute]
        public bool IsLimited { get; set; }
    }
}
