using System.Collections.Generic;

namespace paConsole.UI.Services.FolderTree
{
    /// <summary>
    /// Finds the host pools of a subscription.
    /// </summary>
    interface IHostPoolQueryExecutor
    {
        IEnumerable<AzureRegion> GetHostPools(string subscriptionName);
    }
}
