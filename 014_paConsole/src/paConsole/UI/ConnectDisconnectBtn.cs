using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI
{
    /// <summary>
    /// The tag of the RDP toolbar's connect/disconnect operation. As a state notice it carries
    /// whether one machine is selected and its RDP state; with PerformConnectDisconnect set it asks
    /// for a connect (Connect set) or a disconnect.
    /// </summary>
    public class ConnectDisconnectBtn
    {
        public bool IsSingleMachine { get; set; }

        public RDPState RDPState { get; set; }

        public bool PerformConnectDisconnect { get; set; }

        public bool Connect { get; set; }
    }
}
