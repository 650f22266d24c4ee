/*
 * Loads the first configuration snapshot with a single unversioned GetPendingUpdates call and
 * hands the response and its correlation id to ComponentsUpdater.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVioEvents.Lib.Collection;
using ICoreClient = ZalriVio.Configuration.Common.Client.ICommonConfigurationServiceClient;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public abstract partial class CoreBaseConfigurationComponentManager<TComponent, TLegacyComponent, TClient> where TComponent : IBaseConfigurationComponent
        where TLegacyComponent : IBaseConfigurationComponentWithLegacyModeSupport where TClient : class
    {
        /// <summary>
        /// Returns the updater's sync status, or null when the protobuf client throws. Other
        /// exceptions, cancellation among them, reach the caller.
        /// </summary>
        public async Task<CoreConfigurationSyncStatus> LoadInitialData(CancellationToken token)
        {
            try
            {
                Log.Info("Loading initial data from configuration service ...");
                // The correlation id returned with the response is passed on to UpdateComponents
                // along with the same token.
                var (pendingUpdatesResponse, correlationId) = await ReadCoreConfigurationClient.GetPendingUpdates(RequestMode.Unversioned, token).ConfigureAwait(false);
                Log.Debug("Updating components with initial data from configuration service ...");
                return ComponentsUpdater.UpdateComponents(pendingUpdatesResponse, token, correlationId);
            }
            catch (global::ZalriVio.Client.Base.BaseProtobufClientException e)
            {
                Log.Error($"Initial GetPendingUpdates call has failed. {CalnoRix.General.sxDebug.GetRecursiveException(e)}");
            }
            return null;
        }
    }
}
