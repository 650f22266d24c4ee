namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// Turn the monitor's server garbage collection on or off.
    /// </summary>
    public class GcServerModeRequestToMonitor : RequestToMonitor
    {
        public bool GcServer { get; set; }
    }
}
