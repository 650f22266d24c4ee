namespace CalnoRix.ZalriVio.Communication.Outbound
{
    /// <summary>
    /// The monitor that the broker allocated to an agent, and the reservation the agent presents
    /// to that monitor when it connects.
    /// </summary>
    public class MonitorConnectionData
    {
        public MonitorEndpointData MonitorEndpoint { get; set; }

        public string ReservationId { get; set; }
    }
}
