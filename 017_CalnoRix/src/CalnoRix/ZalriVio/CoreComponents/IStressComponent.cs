/*
 * Declares the stress settings contract. Single updates and batch removals are submitted
 * asynchronously, and a collection of settings can be removed under an OperationDescriptor.
 * Separate events report success and failure, and the failure event uses plain EventArgs.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.Stress;

#endregion

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IStressComponent
    {
        event EventHandler<StressSettingsUpdatedEventsArgs> StressSettingsUpdated;
        event EventHandler StressSettingsUpdateFailed;

        Task SubmitChanges(StressUpdate update);
        Task SubmitChanges(BatchStressRemoval batchStressRemoval);
        Task RemoveStressSettings(IReadOnlyCollection<StressModel> removedStressSettings, OperationDescriptor operationDescriptor);
    }
}
