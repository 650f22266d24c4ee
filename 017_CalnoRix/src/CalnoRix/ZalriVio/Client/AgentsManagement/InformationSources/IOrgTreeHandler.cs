/*
 * Contract for an org-tree handler fed by repository configuration change sets. Computer changes
 * and configuration updates arrive as IReadRepositoryTreeConfigurationChanges, while the unload
 * and BuildTree calls take no input.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface IOrgTreeHandler
    {
        void ComputersChanged(IReadRepositoryTreeConfigurationChanges changes);
        void ConfigurationUpdate(IReadRepositoryTreeConfigurationChanges changes);
        void ConfigurationUnloaded();
        void BuildTree();
    }
}
