namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// Change how many records a monitor takes.
    /// </summary>
    public class CapacityRequestToMonitor : RequestToMonitor
    {
        public int Capacity { get; set; }
    }
}
