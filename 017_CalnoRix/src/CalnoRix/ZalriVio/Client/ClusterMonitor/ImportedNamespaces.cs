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
// More namespaces that the cluster monitor's files import and that no file declares (seen when all files
// compile together): declared for the same reason.
namespace CalnoRix.Bcl
{
}
namespace CalnoRix.ClusterMonitor.Client.RemoteExecution
{
}
namespace CalnoRix.ClusterMonitor.NodesManager
{
}
namespace CalnoRix.Common.CalnoRix.DataBase.Struct
{
}
namespace CalnoRix.Common.CalnoRix.EasyOperationTracking.DataContract
{
}
namespace CalnoRix.Common.DataStructure.DebugDataGate
{
}
namespace CalnoRix.Core.Common.Helpers
{
}
namespace CalnoRix.Globalization
{
}
namespace CalnoRix.HealthCheck
{
}
namespace CalnoRix.Json
{
}
namespace CalnoRix.Locking
{
}
namespace CalnoRix.MasterLib
{
}
namespace CalnoRix.OLog
{
}
namespace CalnoRix.SystemMetadata
{
}
namespace CalnoRix.TypeExtensions
{
}
namespace CalnoRix.UM.Clients
{
}
namespace CalnoRix.UMHelp.Net
{
}
namespace CalnoRix.UMPrivateCloud.Contracts.Drilldown
{
}
namespace CalnoRix.UMPrivateCloud.Contracts.PropertyChange
{
}
namespace CalnoRix.UMPrivateCloud.Lib.ExtensionMethods.Core
{
}
namespace CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.R18Models
{
}
namespace CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.VDIData
{
}
namespace CalnoRix.ZalriVio.AmbientContext
{
}
namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.Admin.Licensing.Clusters
{
}
namespace CalnoRix.ZalriVio.Client.AgentApi
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Inbound
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Providers
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.RemoteControl.CommandResult.Class
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.JobProcessor
{
}
namespace CalnoRix.ZalriVio.Client.Auth
{
}
namespace CalnoRix.ZalriVio.Client.Auxiliaries
{
}
namespace CalnoRix.ZalriVio.Client.CUCatalog
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.AD
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Authentication
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Authorization
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Cluster
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Configuration
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Diagnostics
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Instructions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Monitor
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Caches
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Driver
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.View
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Driver
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Driver.DataProcessor
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Driver.DataProcessor.WorkflowProcessors
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Entities
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Messages.Cache
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Messages.Cache.ResultFilters
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Messages.Cache.ResultsHandlers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Monitoring
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Providers
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Sites
{
}
namespace CalnoRix.ZalriVio.Client.CommonTypes
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Nutanix
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Repository
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.WCT
{
}
namespace CalnoRix.ZalriVio.Client.ConnectionTools
{
}
namespace CalnoRix.ZalriVio.Client.ConsoleApp
{
}
namespace CalnoRix.ZalriVio.Client.Contracts.Master
{
}
namespace CalnoRix.ZalriVio.Client.Contracts.XenDesktop.LinkedClone
{
}
namespace CalnoRix.ZalriVio.Client.ControlModels
{
}
namespace CalnoRix.ZalriVio.Client.CredentialsSync.DataStructure
{
}
namespace CalnoRix.ZalriVio.Client.DataCollection.DataAccessLayer.DTO
{
}
namespace CalnoRix.ZalriVio.Client.Entity
{
}
namespace CalnoRix.ZalriVio.Client.Folders.Converters
{
}
namespace CalnoRix.ZalriVio.Client.Global.DataContracts
{
}
namespace CalnoRix.ZalriVio.Client.HorizonDM.Contracts
{
}
namespace CalnoRix.ZalriVio.Client.HorizonDM.DrilldownProxy
{
}
namespace CalnoRix.ZalriVio.Client.HorizonDM.StressProxy
{
}
namespace CalnoRix.ZalriVio.Client.HorizonIntegration
{
}
namespace CalnoRix.ZalriVio.Client.HorizonIntegration.Models
{
}
namespace CalnoRix.ZalriVio.Client.InfrastructureAlerts.Communications
{
}
namespace CalnoRix.ZalriVio.Client.InstructionsWebLoader
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.Web.Verticalization
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.Web.ZeroTrust
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.InformationCenter
{
}
namespace CalnoRix.ZalriVio.Client.Monitoring.SchemaConverters
{
}
namespace CalnoRix.ZalriVio.Client.Observables.DataStructure
{
}
namespace CalnoRix.ZalriVio.Client.Partitions
{
}
namespace CalnoRix.ZalriVio.Client.RBAC
{
}
namespace CalnoRix.ZalriVio.Client.ReVerification.ReportingPolicy
{
}
namespace CalnoRix.ZalriVio.Client.Records.AuthorizationContext
{
}
namespace CalnoRix.ZalriVio.Client.Records.Base
{
}
namespace CalnoRix.ZalriVio.Client.Records.Citrix.Vad
{
}
namespace CalnoRix.ZalriVio.Client.Records.Citrix.Vad.Vad7
{
}
namespace CalnoRix.ZalriVio.Client.Records.CustomRecords
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Serialization
{
}
namespace CalnoRix.ZalriVio.Client.Records.DataContracts
{
}
namespace CalnoRix.ZalriVio.Client.Records.Hpe
{
}
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors.vCenter
{
}
namespace CalnoRix.ZalriVio.Client.Records.Nutanix.v2._0
{
}
namespace CalnoRix.ZalriVio.Client.Records.Nutanix.v3._0
{
}
namespace CalnoRix.ZalriVio.Client.Records.OS
{
}
namespace CalnoRix.ZalriVio.Client.Records.RecordAttributes
{
}
namespace CalnoRix.ZalriVio.Client.Records.Storefront
{
}
namespace CalnoRix.ZalriVio.Client.Records.SystemApp
{
}
namespace CalnoRix.ZalriVio.Client.Records.SystemHardware
{
}
namespace CalnoRix.ZalriVio.Client.Records.VMWare
{
}
namespace CalnoRix.ZalriVio.Client.Records.VMWare.Horizon
{
}
namespace CalnoRix.ZalriVio.Client.Records.ViewPools
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenApp
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenApp.XenApp2._3
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenApp.XenDesktop4._9
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenApp.XenDesktop5
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenApp.zzUntested76.XenDesktop7._0
{
}
namespace CalnoRix.ZalriVio.Client.Security.Log
{
}
namespace CalnoRix.ZalriVio.Client.Server
{
}
namespace CalnoRix.ZalriVio.Client.SmartClients
{
}
namespace CalnoRix.ZalriVio.Client.SplunkConectorModule
{
}
namespace CalnoRix.ZalriVio.Client.Support
{
}
namespace CalnoRix.ZalriVio.Client.SyslogProvider.ZalriVio
{
}
namespace CalnoRix.ZalriVio.Client.SystemSettings
{
}
namespace CalnoRix.ZalriVio.Client.UI.DataContracts
{
}
namespace CalnoRix.ZalriVio.Client.UserManagementForBackOffice
{
}
namespace CalnoRix.ZalriVio.Client.WebSocket
{
}
namespace CalnoRix.ZalriVio.Client.paApplication
{
}
namespace CalnoRix.ZalriVio.Common.AgentSiteData.Businesslogic.Core
{
}
namespace CalnoRix.ZalriVio.Common.EventLogging
{
}
namespace CalnoRix.ZalriVio.Common.EventLogging.Models
{
}
namespace CalnoRix.ZalriVio.Common.SiteStructure.Class
{
}
namespace CalnoRix.ZalriVio.Common.SortFilters
{
}
namespace CalnoRix.ZalriVio.Common.SortSettings
{
}
namespace CalnoRix.ZalriVio.Common.TenantSupport
{
}
namespace CalnoRix.ZalriVio.Configuration.Contracts
{
}
namespace CalnoRix.ZalriVio.ConfigurationInfra.ChangeManager
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Abstractions.ModelBuilders
{
}
namespace CalnoRix.ZalriVio.CrossCutting.Contracts
{
}
namespace CalnoRix.ZalriVio.DataContracts
{
}
namespace CalnoRix.ZalriVio.DataContracts.Common
{
}
namespace CalnoRix.ZalriVio.DataContracts.Inventory
{
}
namespace CalnoRix.ZalriVio.Database.ZalriVio
{
}
namespace CalnoRix.ZalriVio.Framework.FreeVersionLimitations.RemoteData
{
}
namespace CalnoRix.ZalriVio.Framework.SOFlow.RemoteData
{
}
namespace CalnoRix.ZalriVio.GeneralLicensingInfra.HealthCheckManager.Common.Client.Providers
{
}
namespace CalnoRix.ZalriVio.GeneralLicensingInfra.HealthCheckManager.Common.Client.Providers.Interfaces
{
}
namespace CalnoRix.ZalriVio.InfluxD
{
}
namespace CalnoRix.ZalriVio.Instructions.Actions
{
}
namespace CalnoRix.ZalriVio.Instructions.Common.Models
{
}
namespace CalnoRix.ZalriVio.Instructions.GrpcModels.Solve
{
}
namespace CalnoRix.ZalriVio.Instructions.Interfaces
{
}
namespace CalnoRix.ZalriVio.Instructions.Literals
{
}
namespace CalnoRix.ZalriVio.Instructions.LogicalFunctions
{
}
namespace CalnoRix.ZalriVio.Instructions.Policies
{
}
namespace CalnoRix.ZalriVio.Instructions.Redis
{
}
namespace CalnoRix.ZalriVio.Instructions.Variables
{
}
namespace CalnoRix.ZalriVio.Licensing
{
}
namespace CalnoRix.ZalriVio.LogParser
{
}
namespace CalnoRix.ZalriVio.Manager.Context
{
}
namespace CalnoRix.ZalriVio.Master.DiagnosticsData
{
}
namespace CalnoRix.ZalriVio.MasterService.Messages
{
}
namespace CalnoRix.ZalriVio.MonitorData.Entities.Common.IPForm
{
}
namespace CalnoRix.ZalriVio.MonitorData.Entities.Common.IPForm.Actions
{
}
namespace CalnoRix.ZalriVio.NetworkModels
{
}
namespace CalnoRix.ZalriVio.Nodes.Common.Messages
{
}
namespace CalnoRix.ZalriVio.Nodes.Common.Models
{
}
namespace CalnoRix.ZalriVio.Nodes.Status
{
}
namespace CalnoRix.ZalriVio.NutanixMonitor
{
}
namespace CalnoRix.ZalriVio.OpcUa
{
}
namespace CalnoRix.ZalriVio.PipeChannel
{
}
namespace CalnoRix.ZalriVio.Presets.Common
{
}
namespace CalnoRix.ZalriVio.ProtocolData
{
}
namespace CalnoRix.ZalriVio.ProtocolData.Persistor
{
}
namespace CalnoRix.ZalriVio.Puzzle
{
}
namespace CalnoRix.ZalriVio.Records.DB
{
}
namespace CalnoRix.ZalriVio.SPJsonAPIModels
{
}
namespace CalnoRix.ZalriVio.Schema.CustomTypes
{
}
namespace CalnoRix.ZalriVio.Schema.Importers
{
}
namespace CalnoRix.ZalriVio.Schema.Modules
{
}
namespace CalnoRix.ZalriVio.Schema.Queries
{
}
namespace CalnoRix.ZalriVio.Schema.Serialization
{
}
namespace CalnoRix.ZalriVio.SecurityGroupPolicy.Common.Shared.SecurityGroupPolicyManager
{
}
namespace CalnoRix.ZalriVio.ServiceChannel
{
}
namespace CalnoRix.ZalriVio.Shared.Cache
{
}
namespace CalnoRix.ZalriVio.Storage.CListQuery
{
}
namespace CalnoRix.ZalriVio.TelemetryReportHelper
{
}
namespace CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure
{
}
namespace CalnoRix.ZalriVio.TelemetryReportHelper.ReportClients
{
}
namespace CalnoRix.ZalriVio.TransportEngine
{
}
namespace CalnoRix.ZalriVio.TriState
{
}
namespace CalnoRix.ZalriVio.UI.Extesnsions
{
}
namespace CalnoRix.ZalriVio.View.Screens
{
}
namespace Calnorix.ZalriVio.Master.Client.Protos
{
}
namespace Calnorix.ZalriVio.MasterService.Enums
{
}
namespace ClusterGateway.Cluster
{
}
namespace ClusterGateway.Contract
{
}
namespace ClusterGateway.Interfaces
{
}
namespace ClusterGateway.NodeLocation
{
}
namespace ClusterGateway.Sorting
{
}
namespace ZalriVio.Auditing.Sinks
{
}
namespace ZalriVio.AuditingContracts
{
}
namespace ZalriVio.Client.Base.Contracts
{
}
namespace ZalriVio.Client.Common.ClusterTraits
{
}
namespace ZalriVio.ClusterMonitor
{
}
namespace ZalriVio.ClusterMonitor.DB.Impl.Managers.MonitorRecord
{
}
namespace ZalriVio.ClusterMonitor.Shared.ClusterMonitor.DTO.Responses.Abstractions
{
}
namespace ZalriVio.Common.Agent.TelemetryReportHelper.DataStructure
{
}
namespace ZalriVio.Common.Stats
{
}
namespace ZalriVio.CommonData
{
}
namespace ZalriVio.Configuration.Common.Client.Providers
{
}
namespace ZalriVio.Configuration.Contracts.ConnectionDiagnostics
{
}
namespace ZalriVio.Configuration.Contracts.MonitorConfiguration
{
}
namespace ZalriVio.Configuration.Contracts.MonitorConfiguration.IndependentSite
{
}
namespace ZalriVio.Configuration.Contracts.MonitorConfiguration.IndependentSite.ConfigurationSyncData
{
}
namespace ZalriVio.ConfigurationModels.Abstractions.Dto.ConfigurationModels
{
}
namespace ZalriVio.ConfigurationModels.Agents
{
}
namespace ZalriVio.ConfigurationModels.ClusterModels.NodeSetupTemplate
{
}
namespace ZalriVio.ConfigurationModels.Engine
{
}
namespace ZalriVio.ConfigurationModels.Models.Enums
{
}
namespace ZalriVio.ConfigurationModels.Models.Folders
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorCloudConnectors
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorRemediation
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorRemediation.ManualRemediations
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorRemediation.MonitorRemediations
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorSites
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorTrees
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorTrees.TriggerTypes
{
}
namespace ZalriVio.ConfigurationModels.Models.SystemSettings
{
}
namespace ZalriVio.ConfigurationModels.Tags
{
}
namespace ZalriVio.Core.Server.UserJourney.DataStructure
{
}
namespace ZalriVio.DataAccessLayer.Contracts
{
}
namespace ZalriVio.Instructions.Shared.Schema
{
}
namespace ZalriVio.Interop.ProtectedAPI
{
}
namespace ZalriVio.Interop.ProtectedAPI.ExtendedSynchronization
{
}
namespace ZalriVio.SDK.Common
{
}
namespace ZalriVio.ServiceDiscovery.Client.Registry.Registrator
{
}
namespace ZalriVio.ServiceDiscovery.Client.Registry.SelfDiscovery
{
}
namespace ZalriVio.ServiceDiscovery.Client.WorldModel.NodesManager
{
}
namespace ZalriVio.ServiceDiscovery.Common.News
{
}
namespace ZalriVio.ServiceDiscovery.Common.Structs
{
}
namespace ZalriVio.ServiceDiscovery.UI.Common
{
}
namespace ZalriVio.WebSocket.Server
{
}
