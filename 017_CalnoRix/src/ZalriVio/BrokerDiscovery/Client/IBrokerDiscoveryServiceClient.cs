namespace ZalriVio.BrokerDiscovery.Client
{
    /// <summary>
    /// The broker discovery service. Its calls take contracts that no file defines yet, so none is declared here.
    /// </summary>
    public interface IBrokerDiscoveryServiceClient
    {
    }
}
