using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings
{
    public class UploaderScheduleSettings
    {
        [ConfigAttribute]
        public string ScheduleId { get; set; }
    }
}
