/*
 * Adds a site identifier to the base remediate-credentials report data.
 */
namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public class TakeCredentialsReporterData : BaseRemediateCredentialsReporterData
    {
        public string SiteId { get; set; }
    }
}
