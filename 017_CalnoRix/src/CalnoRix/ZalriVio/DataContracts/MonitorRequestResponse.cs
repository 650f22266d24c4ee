namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// A monitor's answer to a request: its status and, when it failed, why.
    /// </summary>
    public class MonitorRequestResponse
    {
        public MonitorRequestResponseStatus Status { get; set; }

        public string Error { get; set; }
    }
}
