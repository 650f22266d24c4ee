namespace CalnoRix.ZalriVio.Client
{
    using global::ZalriVio.ConfigurationModels.Models.AgentDeployment;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Common;
    using System.Threading.Tasks;

    /// <summary>
    /// Queues configuration changes to deployment tree items. The methods do not block, even though
    /// they return void.
    /// </summary>
    public interface IAgentDeplymentRepositoryChangesAdapter
    {
        #region Methods

        /// <summary>
        /// queue an updated config element
        /// </summary>
        /// <param name="item"></param>
        void ApplyConfigurationChangesAsync(cuTreeItem item);

        /// <summary>
        /// this method creates the cloned instance and apply the changes manually
        /// it's the responsibility of the caller to verify the changes sent are actually needed
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <param name="updateAction"></param>
        void ApplyConfigurationChangesAsync<T>(T item, System.Action<T> updateAction) where T : cuTreeItem;

        /// <summary>
        /// Removes the record of a computer the agent was uninstalled from. Await the task to know
        /// when it has finished.
        /// </summary>
        Task RemoveUninstalledComputer(paMachineRecord computer);
        #endregion Methods
    }
}
