// Namespaces that the information-source engine, source event handlers and aggregation files import and that nothing declares (no class of
// them is used): declared so that the imports resolve and those files are listed under the types they really miss.
namespace AgentDataFlow.DataFlow.Session
{
}
namespace BellaTra.ZalriVio.Common.LogManager.Hypervisors
{
}
namespace CALNORIXRecords
{
}
namespace CU.AWS.Cost
{
}
namespace CU.AWS.Cost.AWSControllers
{
}
namespace CalnoRix.ActionHandling
{
}
namespace CalnoRix.ActionHandling.ActionDelegates
{
}
namespace CalnoRix.ActionHandling.Actions
{
}
namespace CalnoRix.Categories
{
}
namespace CalnoRix.Common.PS.Contract
{
}
namespace CalnoRix.Common.VersionControl.Remoting.Dto
{
}
namespace CalnoRix.Configuration.Interactions
{
}
namespace CalnoRix.Configuration.Locations
{
}
namespace CalnoRix.Core.ExtensibilityConfiguration.InformationSource
{
}
namespace CalnoRix.Core.ExtensibilityConfiguration.Models
{
}
namespace CalnoRix.Core.ExtensibilityConfiguration.OutputActions
{
}
namespace CalnoRix.Core.ExtensibilityConfiguration.Source
{
}
namespace CalnoRix.Core.ExtensibilityConfiguration.SourceQuery
{
}
namespace CalnoRix.Core.ExtensibilityConfiguration.TargetQuery
{
}
namespace CalnoRix.DataModels
{
}
namespace CalnoRix.Diagnostics
{
}
namespace CalnoRix.HorizonAPI
{
}
namespace CalnoRix.SmartAudit
{
}
namespace CalnoRix.SmartAudit.ZalriVioAudit
{
}
namespace CalnoRix.ZalriVio.Acd
{
}
namespace CalnoRix.ZalriVio.CTXMonitor
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections.Security
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.DataStreaming
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.DataStreaming.FileTransfer
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.DataProcessors
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.DataTypes
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.ServiceMessages
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.VMwareTracing
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.LicenseManagement
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.NSX.InformationSources
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Tasks
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Tasks
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Telemetry
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Tree
{
}
namespace CalnoRix.ZalriVio.Client.BLL
{
}
namespace CalnoRix.ZalriVio.Client.CU
{
}
namespace CalnoRix.ZalriVio.Client.CU.EMS
{
}
namespace CalnoRix.ZalriVio.Client.CU.InformationSources.AggregationFolders
{
}
namespace CalnoRix.ZalriVio.Client.CacheDataStore
{
}
namespace CalnoRix.ZalriVio.Client.Connectivity
{
}
namespace CalnoRix.ZalriVio.Client.Extensions.DataTransferProtocols
{
}
namespace CalnoRix.ZalriVio.Client.Extensions.Events
{
}
namespace CalnoRix.ZalriVio.Client.Factories
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.BranchInvolvement
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Rules
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.Connectivity
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.LayoutProvider
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.ModelCreation
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.RecordProvider
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.Rules
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.UsersConf
{
}
namespace CalnoRix.ZalriVio.Client.Healing
{
}
namespace CalnoRix.ZalriVio.Client.InformationSources.Extension.Data
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Remote
{
}
namespace CalnoRix.ZalriVio.Client.LinuxAgent.Data
{
}
namespace CalnoRix.ZalriVio.Client.MetricsTransferring
{
}
namespace CalnoRix.ZalriVio.Client.Records.HorizonView
{
}
namespace CalnoRix.ZalriVio.Client.Records.NetScaler.NetScalerNode
{
}
namespace CalnoRix.ZalriVio.Client.Records.Types
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenDesktop.HorizonServer
{
}
namespace CalnoRix.ZalriVio.Client.Remote.RemoteControl
{
}
namespace CalnoRix.ZalriVio.Client.Remote.RemoteControl.Messages
{
}
namespace CalnoRix.ZalriVio.Client.Remote.RemoteControl.Records
{
}
namespace CalnoRix.ZalriVio.Client.ScriptEngine
{
}
namespace CalnoRix.ZalriVio.Client.SecurityManagement
{
}
namespace CalnoRix.ZalriVio.Client.Splunk
{
}
namespace CalnoRix.ZalriVio.Client.SyslogClients
{
}
namespace CalnoRix.ZalriVio.Client.Tasks
{
}
namespace CalnoRix.ZalriVio.Client.Tasks.SolutionActions
{
}
namespace CalnoRix.ZalriVio.Client.Tasks.SolutionActions.CustomActions.Interactions
{
}
namespace CalnoRix.ZalriVio.Client.UniqueID
{
}
namespace CalnoRix.ZalriVio.Client.Update
{
}
namespace CalnoRix.ZalriVio.Client.WorkItems
{
}
namespace CalnoRix.ZalriVio.ClientConnection
{
}
namespace CalnoRix.ZalriVio.Common.DataPrimitives.Models
{
}
namespace CalnoRix.ZalriVio.Common.InformationSourceContract
{
}
namespace CalnoRix.ZalriVio.Common.ZalriVioFramework
{
}
namespace CalnoRix.ZalriVio.Communication.Zmq
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Deployment
{
}
namespace CalnoRix.ZalriVio.Connectivity.CrossConnectNetwork
{
}
namespace CalnoRix.ZalriVio.Connectivity.Secured
{
}
namespace CalnoRix.ZalriVio.Connectivity.Secured.Contracts.WCF
{
}
namespace CalnoRix.ZalriVio.Connectivity.Secured.Exceptions
{
}
namespace CalnoRix.ZalriVio.CoreProto
{
}
namespace CalnoRix.ZalriVio.DisconnectReasonsReporting
{
}
namespace CalnoRix.ZalriVio.Helpers
{
}
namespace CalnoRix.ZalriVio.HyperV.Client.InformationSource
{
}
namespace CalnoRix.ZalriVio.HyperV.SendV.Senders
{
}
namespace CalnoRix.ZalriVio.Hypervisors.BaseStrucrures
{
}
namespace CalnoRix.ZalriVio.Hypervisors.GPU
{
}
namespace CalnoRix.ZalriVio.IDataAccess
{
}
namespace CalnoRix.ZalriVio.Incidents.ActionsPool
{
}
namespace CalnoRix.ZalriVio.Incidents.NotificationsPool
{
}
namespace CalnoRix.ZalriVio.Instructions.Clients
{
}
namespace CalnoRix.ZalriVio.Instructions.Tasks.TestComputerExpectedExecutionResult
{
}
namespace CalnoRix.ZalriVio.MachineCreation
{
}
namespace CalnoRix.ZalriVio.MasterService.Factory
{
}
namespace CalnoRix.ZalriVio.OsProcesses
{
}
namespace CalnoRix.ZalriVio.PACServiceSystem.Productivity
{
}
namespace CalnoRix.ZalriVio.PAForSBC.QoE
{
}
namespace CalnoRix.ZalriVio.Protos
{
}
namespace CalnoRix.ZalriVio.ServiceModel
{
}
namespace CalnoRix.ZalriVio.Storm.AWS.Controllers
{
}
namespace CalnoRix.ZalriVio.Sync
{
}
namespace CalnoRix.ZalriVio.TelemetryCollector
{
}
namespace CalnoRix.ZalriVio.Threading
{
}
namespace CalnoRix.ZalriVio.UpdatesDataSender
{
}
namespace CalnoRix.ZalriVio.Versioning
{
}
namespace CalnoRix.ZalriVio.WCFConnector.Engines
{
}
namespace CalnoRix.ZalriVio.nHypervisorData
{
}
namespace CalnoRix.ZalriVioAppLoadTime.AppTracingCommon
{
}
namespace CalnoRix.ZalriVioInmemorydb.Dto
{
}
namespace CalnoRixConfig
{
}
namespace ClientShell
{
}
namespace Common.Services
{
}
namespace Entities.InformationSources.Settings
{
}
namespace ExtensionServicesCommonTypes.Exceptions
{
}
namespace HorizonManager.Adapters
{
}
namespace LibUserManagement.Client.WS
{
}
namespace License.WS.Shared.License.ClassicLicense
{
}
namespace LogFileManager.Interfaces
{
}
namespace OperativeSystem
{
}
namespace OutboundConnectivity
{
}
namespace ProtosMessages
{
}
namespace Setting
{
}
namespace SocketWatchdogLib
{
}
namespace System.Threading.Tasks.Schedulers
{
}
namespace ZalriVio.Auditing.Svc.Model
{
}
namespace ZalriVio.Client.AWS
{
}
namespace ZalriVio.Client.CU.ConfigurationModels
{
}
namespace ZalriVio.Common.Utilities
{
}
namespace ZalriVio.Configuration.CatalogService.Common.Collections
{
}
namespace ZalriVio.Configuration.Client.Authentication
{
}
namespace ZalriVio.Configuration.Client.Core.ConfigurationClient
{
}
namespace ZalriVio.Configuration.Client.HttpSynchronization
{
}
namespace ZalriVio.Configuration.Client.Repository
{
}
namespace ZalriVio.Configuration.Common.Constants
{
}
namespace ZalriVio.Configuration.Common.Constants.AWS
{
}
namespace ZalriVio.Configuration.Models.Enums
{
}
namespace ZalriVio.ConfigurationModels.ConnectionModels
{
}
namespace ZalriVio.ConfigurationModels.ConsoleUI
{
}
namespace ZalriVio.ConfigurationModels.Enums
{
}
namespace ZalriVio.ConfigurationModels.Exceptions
{
}
namespace ZalriVio.ConfigurationModels.Interactions
{
}
namespace ZalriVio.ConfigurationModels.MasterServer
{
}
namespace ZalriVio.ConfigurationModels.Server
{
}
namespace ZalriVio.Core.Aws.Cost.Client
{
}
namespace ZalriVio.Core.Jobs
{
}
namespace ZalriVio.Core.Jobs.Consecutive
{
}
namespace ZalriVio.Core.Users
{
}
namespace ZalriVio.PowerShell.Common.Contracts
{
}
namespace ZalriVio.SolutionActions.Abstractions
{
}
namespace ZalriVio.UserManagement.Protos
{
}
namespace ZalriVio.Users
{
}
namespace ZalriVio.WCFConnector.Contracts.NonWCF
{
}
namespace ZalriVio.WCFConnector.Contracts.NonWCF.Machines
{
}
namespace ZalriVio.WCFConnector.Credentials
{
}
namespace ZalriVio.WCFConnector.Credentials.LocalDB
{
}
namespace ZalriVio.WCFConnector.PinningIssues
{
}
namespace ZalriVio.WCFConnector.TempConfiguration
{
}
namespace ZalriVio.WebSocket.Contracts.V1
{
}
namespace ZalriVio.WebSocket.Grpc.Services
{
}
namespace ZalriVio.Windows
{
}
namespace nHypervisor.Logic.Hypervisors
{
}
namespace paClient.Actions.NoActions
{
}
namespace paClient.CamCore
{
}
namespace paClient.Common
{
}
namespace paClient.Core.Artifactory.Data
{
}
namespace paClient.Core.Outbound
{
}
namespace paClient.Core.Shared.Models.Cache
{
}
namespace paManager
{
}
namespace paManager.Threading.Scheduler
{
}
namespace CalnoRix.ZalriVio.Client.Updates
{
}
