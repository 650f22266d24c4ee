// Namespaces that the cluster monitor's files import and that no file declares: declared so that those
// imports resolve, and a class a file uses from one of them is reported missing by its own name.
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.AdditionalActions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.AgentsHealthInfo
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters.business
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters.business.ClusterDiscovery
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters.business.ClusterRegistration
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.BackupAndRestore
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Browser
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Browser.Itemizers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.ClusterHealth
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.ClusterViewNodeRoleActivator
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Discovery
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.InstructionsManagement
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Licensing
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Monitoring
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Replication
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration.DataAccess.Adapters.MasterNode
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterControllers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealth
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck.ClusterHealthCheckInfo
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck.ClusterHealthCheckInfo.Data
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterJoin
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterJoin.Claims
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterJoin.JoinRejections
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterStateMachines
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigManager
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Configurations.Sites
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Context.ClusterManagement
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts.ClusterRemoteProcedureCalls.RequestParams
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataModels.ClusterState
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataModels.Gateway
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Configuration
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Notifications
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.NetworkCommunication
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.InstructionsManagement
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.LicensingManager
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MachineManagement
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MachineManagement.Proxies
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MasterService
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ModuleActions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Network.Controllers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterAgent.OutOfProc
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterDBProvider.ClusterProcessedDataProviders
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.Leader
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.Messages
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Notifications
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.OPCUA
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.EngineInstructionsHandlers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.MiddlewareInstructionsHandlers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.QueryInstructionsHandlers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.Validators
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Models
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.business
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Remediations
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.AdminUsageData
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CatalogManager
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CmWsEndpoint
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CollectedDataConversion
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CommunicationExceptions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Cursor
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Factories
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.ResultCache
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Store.Indexer
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts.SerializableParameters
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts.SerializableResults
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataAccess
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection.ConnectionData
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection.ConnectionData.ClusterGateway
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataTables
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions.Astrizk
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.Pipelines
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.Profile
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.QueriedData
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Partitioning
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ProfileIterator
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Services.UserManagementService
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.SortSettings
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.EntityWrappers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Models
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.AWS
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Azure
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Citrix
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Hyper
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.Nutanix
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.VMware
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.ProviderStrategies.VMware.Horizon
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Utils
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebTemplates
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataMapping
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataMapping.CPResultsRemoteEntities.UI
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RolesAssigner
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.UserAccounts
{
}
namespace ZalriVio.ClusterMonitor.Abstractions
{
}
namespace ZalriVio.ClusterMonitor.Common.Managers
{
}
namespace ZalriVio.ClusterMonitor.DataStructure
{
}
namespace ZalriVio.ClusterMonitor.RemoteDataAccess.Websocket
{
}
namespace ZalriVio.ClusterMonitor.Shared.Addresses
{
}
namespace ZalriVio.ClusterMonitor.Shared.ConcurrentAccess.ExclusiveContext
{
}
namespace ZalriVio.ClusterMonitor.Shared.Consts
{
}
namespace ZalriVio.ClusterMonitor.Shared.Exceptions
{
}
namespace ZalriVio.ClusterMonitor.Shared.JsonProviders
{
}
namespace ZalriVio.ClusterMonitor.Shared.Logger
{
}
namespace ZalriVio.ClusterMonitor.Shared.Logging
{
}
namespace ZalriVio.ClusterMonitor.Shared.Managers
{
}
namespace ZalriVio.ClusterMonitor.Shared.Messages
{
}
namespace ZalriVio.ClusterMonitor.Shared.Models.JsonQuery
{
}
namespace ZalriVio.ClusterMonitor.Shared.Models.MonitorStore
{
}
namespace ZalriVio.ClusterMonitor.Shared.RemoteDataAccess.JsonProviders.NodeIterators
{
}
namespace ZalriVio.ClusterMonitor.Shared.RemoteDataAccess.Topology
{
}
namespace ZalriVio.ClusterMonitor.Shared.SerializedStructure
{
}
namespace ZalriVio.ClusterMonitor.Shared.UploadFiles
{
}
namespace ZalriVio.ClusterMonitor.Shared.Utilities
{
}
namespace ZalriVio.ClusterMonitor.Shared.Utils
{
}
namespace ZalriVio.WebSocket.Attributes
{
}
