/*
 * Looks up the HyperVClusterIndex of a cluster by its name.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface IHyperVClusterConfigurationAdapter
    {
        HyperVClusterIndex GetClusterIndex(string clusterName);
    }
}
