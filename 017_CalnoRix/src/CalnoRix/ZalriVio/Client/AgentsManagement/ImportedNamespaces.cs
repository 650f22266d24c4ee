// Namespaces that these files import and that nothing declares: declared so that the imports resolve and
// the files are listed under the classes they really miss (which are written in these namespaces as they come).
namespace CalnoRix.Aggregation
{
}
namespace CalnoRix.Common.Functional
{
}
namespace CalnoRix.Common.Logging
{
}
namespace CalnoRix.Common.Utils
{
}
namespace CalnoRix.Configuration.Helpers
{
}
namespace CalnoRix.Configuration.Lib.Interfaces
{
}
namespace CalnoRix.DataAccess
{
}
namespace CalnoRix.DataAccess.DataTransformation
{
}
namespace CalnoRix.DataAccess.DataTransformation.Json
{
}
namespace CalnoRix.Fibular.Client.PerfRow
{
}
namespace CalnoRix.Http
{
}
namespace CalnoRix.OsLite
{
}
namespace CalnoRix.Pa.SmartMaster.Client.Instructions
{
}
namespace CalnoRix.SmartMaster.Client.Gui.Agents
{
}
namespace CalnoRix.SmartMaster.Core
{
}
namespace CalnoRix.SmartMaster.Core.Agents
{
}
namespace CalnoRix.SmartMaster.Core.Authentication
{
}
namespace CalnoRix.SmartMaster.Core.Configuration
{
}
namespace CalnoRix.SmartMaster.Core.Configuration.Enums
{
}
namespace CalnoRix.SmartMaster.Core.Execution
{
}
namespace CalnoRix.SmartMaster.Core.ScriptExecutions
{
}
namespace CalnoRix.WinLite
{
}
namespace CalnoRix.ZalriVio.AWS.Entities.Settings
{
}
namespace CalnoRix.ZalriVio.AgentInvocation
{
}
namespace CalnoRix.ZalriVio.AgentManagement
{
}
namespace CalnoRix.ZalriVio.Azure.Enums
{
}
namespace CalnoRix.ZalriVio.AzureMonitor.Extensions
{
}
namespace CalnoRix.ZalriVio.ChromiumExtension
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Agent
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Agentless
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.BaseCollectors
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections.Providers
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections.Settings
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections.TransportProtocols
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections.TransportProtocols.Grpc
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections.TransportProtocols.WebSocket
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.ExtensionConnections
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Monitors.data_classes
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.Contracts
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.ScriptsExecution
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.ScriptsExecution.Implementations
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Connections
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Endpoints
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation.AggregationResults
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.HistoricalData
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IconAggregation
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IdleApplications
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LogOffTimes
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Processes
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.ResourceUtilization
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.SessionState
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.Models
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Sys
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Jobs
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterStatus
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.Models
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Restrictions
{
}
namespace CalnoRix.ZalriVio.Client.Database.Types.Recording
{
}
namespace CalnoRix.ZalriVio.Client.Diagnostics
{
}
namespace CalnoRix.ZalriVio.Client.Entities.Business
{
}
namespace CalnoRix.ZalriVio.Client.Events.Logging
{
}
namespace CalnoRix.ZalriVio.Client.Extension
{
}
namespace CalnoRix.ZalriVio.Client.Helpers.ComputerModel
{
}
namespace CalnoRix.ZalriVio.Client.Interaction
{
}
namespace CalnoRix.ZalriVio.Client.Legacy
{
}
namespace CalnoRix.ZalriVio.Client.LocationService
{
}
namespace CalnoRix.ZalriVio.Client.Modules.Repository.AuditRecords
{
}
namespace CalnoRix.ZalriVio.Client.Operations
{
}
namespace CalnoRix.ZalriVio.Client.Other
{
}
namespace CalnoRix.ZalriVio.Client.PerfRow
{
}
namespace CalnoRix.ZalriVio.Client.PerfRow.UpdateRunners
{
}
namespace CalnoRix.ZalriVio.Client.Records.CustomManagementProtocol
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Events
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Persistence
{
}
namespace CalnoRix.ZalriVio.Client.Records.EntityModel
{
}
namespace CalnoRix.ZalriVio.Client.Records.Enums
{
}
namespace CalnoRix.ZalriVio.Client.Records.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.Records.Licenses
{
}
namespace CalnoRix.ZalriVio.Client.Records.States
{
}
namespace CalnoRix.ZalriVio.Client.Records.Store
{
}
namespace CalnoRix.ZalriVio.Client.Records.Store.Loader
{
}
namespace CalnoRix.ZalriVio.Client.Records.VMWareHorizon
{
}
namespace CalnoRix.ZalriVio.Client.RepetitiveJobProcessing
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Fields
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Formatting
{
}
namespace CalnoRix.ZalriVio.Client.ScriptExecution.Outbound.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.ScriptExecution.Outbox
{
}
namespace CalnoRix.ZalriVio.Client.Shared.Providers.Connections
{
}
namespace CalnoRix.ZalriVio.Client.Threading
{
}
namespace CalnoRix.ZalriVio.Client.Throttling.ConnectionsManagement
{
}
namespace CalnoRix.ZalriVio.Client.Tracers
{
}
namespace CalnoRix.ZalriVio.Client.Types
{
}
namespace CalnoRix.ZalriVio.Client.Types.Database.Agent
{
}
namespace CalnoRix.ZalriVio.Client.WebInterface.ControllerData
{
}
namespace CalnoRix.ZalriVio.Client.WebInterface.ControllerData.DB
{
}
namespace CalnoRix.ZalriVio.Client.WmiInfo
{
}
namespace CalnoRix.ZalriVio.Cloud.AmazonServices
{
}
namespace CalnoRix.ZalriVio.Communication.DataContracts.WCFContracts
{
}
namespace CalnoRix.ZalriVio.ConfigurationManagement
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Settings
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Tree
{
}
namespace CalnoRix.ZalriVio.ConnectivityTest
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Utilities
{
}
namespace CalnoRix.ZalriVio.Entities.Agent
{
}
namespace CalnoRix.ZalriVio.Environments
{
}
namespace CalnoRix.ZalriVio.Fluxshell.Records.Summary
{
}
namespace CalnoRix.ZalriVio.GUI
{
}
namespace CalnoRix.ZalriVio.GUIObjects
{
}
namespace CalnoRix.ZalriVio.ITOperations
{
}
namespace CalnoRix.ZalriVio.Instructions.Abstractions
{
}
namespace CalnoRix.ZalriVio.Instructions.Contracts
{
}
namespace CalnoRix.ZalriVio.Instructions.Instructions.AgentsManagement
{
}
namespace CalnoRix.ZalriVio.Instructions.Instructions.AgentsManagement.GetStatsImplementations
{
}
namespace CalnoRix.ZalriVio.Instructions.Manager
{
}
namespace CalnoRix.ZalriVio.Instructions.Reports
{
}
namespace CalnoRix.ZalriVio.InstructionsModel.Interfaces
{
}
namespace CalnoRix.ZalriVio.Jobs
{
}
namespace CalnoRix.ZalriVio.LicensingModel.Contracts
{
}
namespace CalnoRix.ZalriVio.LucyAgents
{
}
namespace CalnoRix.ZalriVio.MinuteCache.Log
{
}
namespace CalnoRix.ZalriVio.MinuteCache.Sessions
{
}
namespace CalnoRix.ZalriVio.Network
{
}
namespace CalnoRix.ZalriVio.Orchestration.Client
{
}
namespace CalnoRix.ZalriVio.Protocol
{
}
namespace CalnoRix.ZalriVio.Replication
{
}
namespace CalnoRix.ZalriVio.SDK
{
}
namespace CalnoRix.ZalriVio.SQLite
{
}
namespace CalnoRix.ZalriVio.Schema.DataTypes
{
}
namespace CalnoRix.ZalriVio.Schema.Enums
{
}
namespace CalnoRix.ZalriVio.ScriptHosts.Plugin.Common
{
}
namespace CalnoRix.ZalriVio.SharedFunctionalities
{
}
namespace CalnoRix.ZalriVio.Store.Contracts.Inventory
{
}
namespace CalnoRix.ZalriVio.Store.StatsData
{
}
namespace CalnoRix.ZalriVio.Store.StatsEngine.Results
{
}
namespace CalnoRix.ZalriVio.Store.StatsEngine.Statements
{
}
namespace CalnoRix.ZalriVio.Store.StatsEngine.Values
{
}
namespace CalnoRix.ZalriVio.T1.Manager
{
}
namespace CalnoRix.ZalriVio.T1.Manager.Client.Managers
{
}
namespace CalnoRix.ZalriVio.Tasks
{
}
namespace CalnoRix.ZalriVio.Tenant.Common
{
}
namespace CalnoRix.ZalriVio.Traymon.Common
{
}
namespace CalnoRix.ZalriVio.UMPrivateCloud.Service
{
}
namespace CalnoRix.ZalriVio.UsageCache
{
}
namespace CalnoRix.ZalriVio.UserLinkageDataStore
{
}
namespace CalnoRix.ZalriVio.WebsocketCommands
{
}
namespace CalnoRix.ZalriVio.WmiInfo.Extensions
{
}
namespace SplunkReporter.EventsGathering.Guards
{
}
namespace SplunkReporter.EventsGathering.Providers
{
}
namespace SplunkReporter.Exceptions
{
}
namespace SplunkReporter.Extensions
{
}
namespace SplunkReporter.Span.Factories
{
}
namespace SplunkReporter.Span.Loggers
{
}
namespace SplunkReporter.Span.Models
{
}
namespace SplunkReporter.Span.RelatedServices
{
}
namespace System.Blade.SCOM
{
}
namespace ZalriVio.AgentProbing.Common
{
}
namespace ZalriVio.AgentProbing.Common.Channel
{
}
namespace ZalriVio.AgentProbing.Common.Channel.Service
{
}
namespace ZalriVio.AgentState.Client
{
}
namespace ZalriVio.AgentsManagement
{
}
namespace ZalriVio.AgentsManagement.Common
{
}
namespace ZalriVio.AgentsManagement.Common.ExtensionsInformation.Implementation
{
}
namespace ZalriVio.AgentsManagement.ScriptsExecution.Implementations
{
}
namespace ZalriVio.AgentsManagement.ScriptsExecution.Implementations.ParameterValuesProviders
{
}
namespace ZalriVio.Client.Base.Extensions
{
}
namespace ZalriVio.Client.Base.Jobs.RepetitiveAsyncJobs
{
}
namespace ZalriVio.Client.Common.Helpers
{
}
namespace ZalriVio.ClusterMonitor.Shared.Objects
{
}
namespace ZalriVio.Common.UI
{
}
namespace ZalriVio.Configuration.Common.Client.Exceptions
{
}
namespace ZalriVio.Configuration.Common.Shared
{
}
namespace ZalriVio.Configuration.Contracts.Messages
{
}
namespace ZalriVio.ConfigurationModels.FilteringModels
{
}
namespace ZalriVio.ConfigurationModels.GeneralModels
{
}
namespace ZalriVio.ConfigurationModels.JsonExtensions
{
}
namespace ZalriVio.ConfigurationModels.Logic
{
}
namespace ZalriVio.ConfigurationModels.Responses
{
}
namespace ZalriVio.Core.Agent
{
}
namespace ZalriVio.Core.ClientServerWebApiProxy
{
}
namespace ZalriVio.Core.General.Abstractions
{
}
namespace ZalriVio.Core.Interfaces
{
}
namespace ZalriVio.Core.Menu
{
}
namespace ZalriVio.GenericHosts.ScriptParameters
{
}
namespace ZalriVio.HorizonEvents
{
}
namespace ZalriVio.IndependentSites.Contracts
{
}
namespace ZalriVio.IndependentSites.Contracts.FolderAggregation
{
}
namespace ZalriVio.IndependentSites.Contracts.LicenseAggregation
{
}
namespace ZalriVio.Logic
{
}
namespace ZalriVio.Logic.Calculators
{
}
namespace ZalriVio.Logic.Models
{
}
namespace ZalriVio.OutboundSecurity.Contracts
{
}
namespace ZalriVio.PowerShell.Agent.CmdLets.Sites
{
}
namespace ZalriVio.SecurityUtils.Models.UserRights
{
}
namespace ZalriVio.Server
{
}
namespace ZalriVio.UserManagement.Client
{
}
namespace paClient.Code
{
}
namespace CalnoRix.ZalriVio.XenDesktop
{
}
namespace ZalriVio.Configuration.Client.Common
{
}
namespace ZalriVio.Configuration.Client.Common.Models
{
}
namespace ZalriVio.Configuration.Contracts.Common
{
}
namespace CalnoRix.Configuration.Models.Common
{
}
namespace CalnoRix.ZalriVio.Azure.Communication
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenApp
{
}
namespace CalnoRix.ZalriVio.Infrastructure.Common.Client
{
}
namespace CalnoRix.ZalriVio.Infrastructure.Common.Agent.Tasks
{
}
namespace CalnoRix.ZalriVio.Infrastructure.Common.Compoennts
{
}
namespace ZalriVio.WebSocket.Common
{
}
namespace CalnoRix.Logging.Common
{
}
namespace CalnoRix.Common.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.AWS
{
}
namespace CalnoRix.ZalriVio.Client.Records.Events
{
}
namespace CalnoRix.ZalriVio.Client.Records.Members
{
}
