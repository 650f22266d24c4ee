/*
 * Write client contract that is activated with a service client factory and an audit logger
 * factory. It then publishes module component state or applies typed changes, and each call
 * asynchronously returns an ApplyChangesResponse. Three events report the start of applying
 * changes, an audit failure and completion.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface IWriteCoreConfigurationClient: IDeactivatable
    {
        event EventHandler<CommitingChangesEventArgs> ApplyChangesStarted;
        event EventHandler<ApplyChangesAuditFailedEventArgs> ApplyChangesAuditFailed;
        event EventHandler<ApplyChangesCompletedEventArgs> ApplyChangesCompleted;

        void Activate(IServiceClientFactory<IConfigurationServiceClient> configServiceClientFactory, ICoreAuditLoggerFactory auditLoggerFactory);

         Task<ApplyChangesResponse> PublishComponentsState(
            ModuleUpdateRequestData data, 
            int configurationVersion, 
            ConfigurationItemIconType moduleIconType,
            OperationDescriptor operationDescriptor);

         /// <summary>
         /// TModel must be a reference type that implements ICoreKeyedModel, the same constraint
         /// IChangesetChangesProvider uses.
         /// </summary>
         Task<ApplyChangesResponse> ApplyChanges<TModel>(
            ApplyChangesData<TModel> data,
            OperationDescriptor operationDescriptor)
             where TModel : class, ICoreKeyedModel;
    }
}
