namespace Calnorix.ZalriVio.Master.Client
{
    /// <summary>
    /// The caller's independent-sites mode and the sequence number of that state, sent with each
    /// master request.
    /// </summary>
    public class IndependentSitesMasterData
    {
        public bool IsIndependentSiteMode { get; set; }
        public long IsIndependentSiteModeSqn { get; set; }
    }
}
