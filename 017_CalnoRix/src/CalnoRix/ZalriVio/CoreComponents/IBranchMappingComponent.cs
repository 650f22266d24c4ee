/*
 * Holds a BranchMappingModel, raises BranchMappingUpdated, and submits a BranchMappingUpdate
 * asynchronously with an optional callback.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IBranchMappingComponent
    {
        BranchMappingModel BranchMappingModel { get; }
        
        event EventHandler<BranchMappingUpdatedEventArgs> BranchMappingUpdated;
        
        Task SubmitChanges(BranchMappingUpdate update, AsyncCallback callback = null);
    }
}
