namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// Set the public DNS name a monitor is reached by.
    /// </summary>
    public class SetDNSRequestToMonitor : RequestToMonitor
    {
        public string PublicDNSName { get; set; }
    }
}
