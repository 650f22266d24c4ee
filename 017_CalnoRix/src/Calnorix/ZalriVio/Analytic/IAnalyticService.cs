namespace Calnorix.ZalriVio.Analytic
{
    /// <summary>
    /// The analytics service: whether analytics are on, and one report entry at a time.
    /// </summary>
    public interface IAnalyticService
    {
        void ReportEntry(ReportEntryRequest request);

        GetAnalyticSettingsResponse GetAnalyticSettings(GetAnalyticSettingsRequest request);
    }
}
