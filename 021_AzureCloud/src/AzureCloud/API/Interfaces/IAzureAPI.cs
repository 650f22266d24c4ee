/*
 * Declares a disposable cloud accessor and the factory that creates one from connection settings.
 * The accessor exposes AVD settings, a request counter and a token balancer, and it fetches
 * subscriptions, resource groups and locations asynchronously. It starts and stops collection and
 * runs virtual machine and session host actions synchronously, each returning an
 * AzureQueryResultItem. Status changes, received items, raw responses, errors and query statistics
 * reach subscribers through its five events.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Settings;
using AzureCloud.API.Services;
using AzureCloud.API.Settings.Avd.Models;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Interfaces
{
    public interface ICloudAccessor : System.IDisposable
    {
        AvdSettings AvdSettings { get; }
        IRequestCounter RequestCounter { get; }
        IAccessTokenBalancer AccessTokenBalancer { get; }

        Task<IReadOnlyCollection<Subscription>> GetSubscriptions(CancellationToken cancellationToken);
        Task<IReadOnlyCollection<ResourceGroup>> GetResourceGroups(CancellationToken cancellationToken);
        Task<IReadOnlyCollection<Location>> GetLocations(CancellationToken cancellationToken);

        Task Start();
        Task StartWithSnapshot();
        void Stop();
        void SetChunkSize(int chunkSize);
        AzureQueryResultItem StartAzureMachine(string machineId);
        AzureQueryResultItem StopAzureMachine(string machineId);
        AzureQueryResultItem DeallocateAzureMachine(string machineId);
        AzureQueryResultItem RestartAzureMachine(string machineId);
        AzureQueryResultItem ReapplyAzureMachine(string machineId);
        AzureQueryResultItem EnableDrainModeForSessionHost(string sessionHostId);
        AzureQueryResultItem DisableDrainModeForSessionHost(string sessionHostId);
        /// <summary>
        /// Takes logical zone values together with a resource id and a location name, and returns
        /// physical zone values as an array.
        /// </summary>
        string[] GetPhysicalZones(string[] logicalZones, string resourceId, string locationName);

        event System.EventHandler<SimpleMessageArgs> StatusChanged;
        event System.EventHandler<AzureItemsReceivedEventArgs> ItemsReceived;
        event System.EventHandler<AzureResponseEventArgs> RawItemsReceived;
        /// <summary>
        /// Because this is a System.IO.ErrorEventHandler, handlers read the exception through
        /// ErrorEventArgs.GetException().
        /// </summary>
        event System.IO.ErrorEventHandler ErrorOccurred;
        event System.EventHandler<QueryStatisticsEventArgs> QueryStatisticsReceived;
    }

    public interface ICloudAccessorFactory
    {
        /// <summary>
        /// When the proxy argument is omitted, null is passed.
        /// </summary>
        ICloudAccessor Create(AzureConnectionSettings connectionSettings, IWebProxy proxy = null);
    }
}
