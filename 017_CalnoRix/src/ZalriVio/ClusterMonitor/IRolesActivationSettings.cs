/*
 * Reports whether each of three aggregation and incident-manager roles is disabled.
 */
namespace ZalriVio.ClusterMonitor
{
    public interface IRolesActivationSettings
    {
        bool FolderAggregatorIsDisabled();
        bool GlobalAggregatorIsDisabled();
        bool CitrixIncidentManagerIsDisabled();
    }
}
