// Namespaces that the engine core's files import (the client's top-level files, Login, the licence and
// restrictions managers, the core components and adapter, the WCF connector, ...) but none of whose
// classes they use: declared so that those imports resolve.
namespace AgentConfiguration
{
}
namespace AgentConfiguration.ServicesMonitoring
{
}
namespace AppLoadTimeTracing
{
}
namespace AppLoadTimeTracing.Common
{
}
namespace Auditing.EntriesDataStorageProviders
{
}
namespace Auditing.Extensions
{
}
namespace Auditing.Models
{
}
namespace Auditing.SharedLogic
{
}
namespace CUCatalog.Contracts
{
}
namespace CalnoRix.ADWrapper
{
}
namespace CalnoRix.AIAssistant
{
}
namespace CalnoRix.AIAssistant.Models
{
}
namespace CalnoRix.ApplicationClient.BootstrapService
{
}
namespace CalnoRix.Async
{
}
namespace CalnoRix.Audit
{
}
namespace CalnoRix.Authorization
{
}
namespace CalnoRix.CUCatalog.Contracts
{
}
namespace CalnoRix.CUCatalog.Contracts.DataContracts
{
}
namespace CalnoRix.CUCatalog.Contracts.ServiceContracts
{
}
namespace CalnoRix.Collections.AddRemove
{
}
namespace CalnoRix.Collections.AddRemove.HashCodeKeyed
{
}
namespace CalnoRix.Common.Events
{
}
namespace CalnoRix.Common.LoggingUtils
{
}
namespace CalnoRix.Common.Serialization
{
}
namespace CalnoRix.Configuration.Common.Wrappers
{
}
namespace CalnoRix.Configuration.Event
{
}
namespace CalnoRix.Configuration.Events
{
}
namespace CalnoRix.Configuration.Interfaces
{
}
namespace CalnoRix.Configuration.ModelExtentions
{
}
namespace CalnoRix.Configuration.Models.SharedModels
{
}
namespace CalnoRix.Configuration.ModelsExtentions
{
}
namespace CalnoRix.Configuration.Services.ParamsCollecitons
{
}
namespace CalnoRix.ConfigurationAuditing
{
}
namespace CalnoRix.ConfigurationModels
{
}
namespace CalnoRix.ConfigurationModels.Models.SolveConfiguration
{
}
namespace CalnoRix.ConfigurationServices.ProtocolBuffers
{
}
namespace CalnoRix.ControlXenAppWcfServices.Infrastructure
{
}
namespace CalnoRix.Controls.Login
{
}
namespace CalnoRix.Core.CalnoRix.CloudLogger
{
}
namespace CalnoRix.Core.CalnoRix.CrossPlatform
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.Security
{
}
namespace CalnoRix.Core.CalnoRix.DataTypes.General
{
}
namespace CalnoRix.Core.CalnoRix.Interfaces
{
}
namespace CalnoRix.Core.CalnoRix.Miscellaneous.Exceptions
{
}
namespace CalnoRix.Core.CalnoRix.Schedule
{
}
namespace CalnoRix.Core.CalnoRix.Security.Sessions.Data
{
}
namespace CalnoRix.Core.CalnoRix.Security.Sessions.Services
{
}
namespace CalnoRix.Core.CalnoRix.Threading
{
}
namespace CalnoRix.Core.CalnoRix.UM
{
}
namespace CalnoRix.Core.Contract
{
}
namespace CalnoRix.Core.Data.Interfaces
{
}
namespace CalnoRix.Core.Factory
{
}
namespace CalnoRix.Core.Http
{
}
namespace CalnoRix.Core.Managers
{
}
namespace CalnoRix.Core.Utils
{
}
namespace CalnoRix.Core.WorkerPool
{
}
namespace CalnoRix.Cryptography
{
}
namespace CalnoRix.DataSources
{
}
namespace CalnoRix.EndpointAdapter.Common
{
}
namespace CalnoRix.EndpointAdapter.Contracts.Common.Agents
{
}
namespace CalnoRix.EndpointAdapter.Contracts.Credentials
{
}
namespace CalnoRix.EndpointAdapter.Contracts.Query
{
}
namespace CalnoRix.EndpointAdapter.Models.Common.Agents
{
}
namespace CalnoRix.EndpointAdapter.Models.Common.Deployers
{
}
namespace CalnoRix.EndpointAdapter.Models.Common.Machines
{
}
namespace CalnoRix.Enterprise.Exceptions
{
}
namespace CalnoRix.FileMasterShared
{
}
namespace CalnoRix.General.Common
{
}
namespace CalnoRix.General.Exceptions
{
}
namespace CalnoRix.General.Helpers
{
}
namespace CalnoRix.General.Reflection
{
}
namespace CalnoRix.General.ZalriVioContext
{
}
namespace CalnoRix.Global
{
}
namespace CalnoRix.IServiceContracts
{
}
namespace CalnoRix.Impl
{
}
namespace CalnoRix.Impl.Collections
{
}
namespace CalnoRix.InstalledSoftwareControllerShared
{
}
namespace CalnoRix.Interfaces
{
}
namespace CalnoRix.Intero
{
}
namespace CalnoRix.Kernel
{
}
namespace CalnoRix.LibCalnoRixCommon.UiCommon
{
}
namespace CalnoRix.Licensing
{
}
namespace CalnoRix.LocalFileID
{
}
namespace CalnoRix.Logging
{
}
namespace CalnoRix.Mathematics
{
}
namespace CalnoRix.Messaging
{
}
namespace CalnoRix.Messaging.DataBroadcast
{
}
namespace CalnoRix.Messaging.Messages.Common
{
}
namespace CalnoRix.Perf.Reporting
{
}
namespace CalnoRix.Perf.Reporting.Reflection
{
}
namespace CalnoRix.Providers
{
}
namespace CalnoRix.RemoteControl.Client.Implementation
{
}
namespace CalnoRix.RemoteControl.Client.Interfaces
{
}
namespace CalnoRix.Remoting
{
}
namespace CalnoRix.Runtime
{
}
namespace CalnoRix.Security.KeyChain
{
}
namespace CalnoRix.Security.MultiLicense
{
}
namespace CalnoRix.Services.AppServicesDirectory.Repository
{
}
namespace CalnoRix.Services.Discovery.Interfaces
{
}
namespace CalnoRix.Services.LicenseManager
{
}
namespace CalnoRix.Services.UM.Client
{
}
namespace CalnoRix.Services.UM.Client.FeatureFlags
{
}
namespace CalnoRix.ServicesDashboardShared
{
}
namespace CalnoRix.SmartXUIControls.Common
{
}
namespace CalnoRix.SmartXUIControls.Login
{
}
namespace CalnoRix.SmartXUIControls.Login.WcfMonitorServices
{
}
namespace CalnoRix.Stats.Contracts
{
}
namespace CalnoRix.Threading.Diagnostics
{
}
namespace CalnoRix.Threading.Jobs
{
}
namespace CalnoRix.Threading.Runspaces
{
}
namespace CalnoRix.UMPrivateCloud.Common
{
}
namespace CalnoRix.UMPrivateCloud.Common.Config
{
}
namespace CalnoRix.UMPrivateCloud.Common.Config.Curator
{
}
namespace CalnoRix.UMPrivateCloud.Common.Config.Endpoint
{
}
namespace CalnoRix.UMPrivateCloud.Common.Config.Machine
{
}
namespace CalnoRix.UMPrivateCloud.Common.Config.RegularObjects
{
}
namespace CalnoRix.UMPrivateCloud.Common.DiscoveryNoSql
{
}
namespace CalnoRix.UMPrivateCloud.Common.DiscoveryNoSql.Models
{
}
namespace CalnoRix.UMPrivateCloud.Lib.Helper
{
}
namespace CalnoRix.UMPrivateCloud.Lib.Shared
{
}
namespace CalnoRix.UMPrivateCloud.Models
{
}
namespace CalnoRix.UserManagementLib.SxUserManagement
{
}
namespace CalnoRix.Utilities
{
}
namespace CalnoRix.W3
{
}
namespace CalnoRix.Windows.Forms
{
}
namespace CalnoRix.ZalriVio.AWS
{
}
namespace CalnoRix.ZalriVio.AWSProxy
{
}
namespace CalnoRix.ZalriVio.Actions
{
}
namespace CalnoRix.ZalriVio.Admin.MonitorService
{
}
namespace CalnoRix.ZalriVio.AgentConfiguration
{
}
namespace CalnoRix.ZalriVio.AgentConfiguration.Models
{
}
namespace CalnoRix.ZalriVio.AgentsManagement
{
}
namespace CalnoRix.ZalriVio.AgentsManagement.Agents
{
}
namespace CalnoRix.ZalriVio.Analytic
{
}
namespace CalnoRix.ZalriVio.Api.VectorSharedConfig.VectorNodeHeartbeat
{
}
namespace CalnoRix.ZalriVio.ApplicationCore
{
}
namespace CalnoRix.ZalriVio.ApplicationCore.View
{
}
namespace CalnoRix.ZalriVio.Arci.Contracts
{
}
namespace CalnoRix.ZalriVio.Arci.Models
{
}
namespace CalnoRix.ZalriVio.Audit
{
}
namespace CalnoRix.ZalriVio.Auth.Data.Extensions
{
}
namespace CalnoRix.ZalriVio.Authentication
{
}
namespace CalnoRix.ZalriVio.Azure.Extensions
{
}
namespace CalnoRix.ZalriVio.BLL
{
}
namespace CalnoRix.ZalriVio.BundleActions
{
}
namespace CalnoRix.ZalriVio.BusinessLogic
{
}
namespace CalnoRix.ZalriVio.CUCatalog
{
}
namespace CalnoRix.ZalriVio.ChromiumDataCollection
{
}
namespace CalnoRix.ZalriVio.Client.ADManagementTools
{
}
namespace CalnoRix.ZalriVio.Client.AdvancedRules
{
}
namespace CalnoRix.ZalriVio.Client.Agents.RemoteUpdate
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Shared
{
}
namespace CalnoRix.ZalriVio.Client.Ai
{
}
namespace CalnoRix.ZalriVio.Client.Alerts
{
}
namespace CalnoRix.ZalriVio.Client.Alerts.ScheduledTriggers
{
}
namespace CalnoRix.ZalriVio.Client.AmazonDB
{
}
namespace CalnoRix.ZalriVio.Client.AmazonDB.Records.DashboardSchema
{
}
namespace CalnoRix.ZalriVio.Client.Api
{
}
namespace CalnoRix.ZalriVio.Client.AppLoadTimeTracer
{
}
namespace CalnoRix.ZalriVio.Client.ApplicationViewModels
{
}
namespace CalnoRix.ZalriVio.Client.AuthenticationServices
{
}
namespace CalnoRix.ZalriVio.Client.BranchMapping
{
}
namespace CalnoRix.ZalriVio.Client.Caching.Impl
{
}
namespace CalnoRix.ZalriVio.Client.CalnoRixFiles
{
}
namespace CalnoRix.ZalriVio.Client.ClientServices.NetScalerHandling
{
}
namespace CalnoRix.ZalriVio.Client.Cloud.Services
{
}
namespace CalnoRix.ZalriVio.Client.Cloud.Services.Credentials
{
}
namespace CalnoRix.ZalriVio.Client.Cloud.Services.Rest.API
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.EventsReceiving
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Exceptions
{
}
namespace CalnoRix.ZalriVio.Client.Clusters.Publication
{
}
namespace CalnoRix.ZalriVio.Client.Collections
{
}
namespace CalnoRix.ZalriVio.Client.Com
{
}
namespace CalnoRix.ZalriVio.Client.Com.Calnorix.Zalrivio.V2
{
}
namespace CalnoRix.ZalriVio.Client.Commands
{
}
namespace CalnoRix.ZalriVio.Client.Common.DataContracts
{
}
namespace CalnoRix.ZalriVio.Client.Configuration
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.DataStructure
{
}
namespace CalnoRix.ZalriVio.Client.Connect
{
}
namespace CalnoRix.ZalriVio.Client.ConnectionsManagement
{
}
namespace CalnoRix.ZalriVio.Client.Console
{
}
namespace CalnoRix.ZalriVio.Client.Contracts
{
}
namespace CalnoRix.ZalriVio.Client.ControlletsSchemaSettings
{
}
namespace CalnoRix.ZalriVio.Client.CoreComponents
{
}
namespace CalnoRix.ZalriVio.Client.CoreExtension
{
}
namespace CalnoRix.ZalriVio.Client.CoreUI
{
}
namespace CalnoRix.ZalriVio.Client.CountersProvider
{
}
namespace CalnoRix.ZalriVio.Client.CustomActions
{
}
namespace CalnoRix.ZalriVio.Client.CustomConnections
{
}
namespace CalnoRix.ZalriVio.Client.Customer
{
}
namespace CalnoRix.ZalriVio.Client.DataAccess
{
}
namespace CalnoRix.ZalriVio.Client.DataItems
{
}
namespace CalnoRix.ZalriVio.Client.DataRetriever
{
}
namespace CalnoRix.ZalriVio.Client.Decisions
{
}
namespace CalnoRix.ZalriVio.Client.Dialogs
{
}
namespace CalnoRix.ZalriVio.Client.Dialogs.CustomAction
{
}
namespace CalnoRix.ZalriVio.Client.DisconnectionRules
{
}
namespace CalnoRix.ZalriVio.Client.EmailTemplates
{
}
namespace CalnoRix.ZalriVio.Client.Engine
{
}
namespace CalnoRix.ZalriVio.Client.Entities
{
}
namespace CalnoRix.ZalriVio.Client.EntitiesWorkspace
{
}
namespace CalnoRix.ZalriVio.Client.FUT
{
}
namespace CalnoRix.ZalriVio.Client.Features
{
}
namespace CalnoRix.ZalriVio.Client.FileSystemRegistry
{
}
namespace CalnoRix.ZalriVio.Client.FileTransfer.Uploader
{
}
namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Citrix
{
}
namespace CalnoRix.ZalriVio.Client.ForceUpdateOnNextConsoleStart
{
}
namespace CalnoRix.ZalriVio.Client.GUI
{
}
namespace CalnoRix.ZalriVio.Client.GUI.Login
{
}
namespace CalnoRix.ZalriVio.Client.GUI.OfflineMode
{
}
namespace CalnoRix.ZalriVio.Client.GroupPolicy
{
}
namespace CalnoRix.ZalriVio.Client.Incidents.CommonSettings
{
}
namespace CalnoRix.ZalriVio.Client.Incidents.Schema
{
}
namespace CalnoRix.ZalriVio.Client.Incidents.WSProtocol
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Core.Settings
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Core.StatisticalReports.ConfigurationLoader
{
}
namespace CalnoRix.ZalriVio.Client.Instructions.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.Interactions
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.ClientSecurityPolicy
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Components
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.LocalInstructions
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Paths
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.TriggerMappers
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Models
{
}
namespace CalnoRix.ZalriVio.Client.Items
{
}
namespace CalnoRix.ZalriVio.Client.ItsmConnectionManager
{
}
namespace CalnoRix.ZalriVio.Client.KnowledgeBase
{
}
namespace CalnoRix.ZalriVio.Client.LegacyScriptBasedActions.External
{
}
namespace CalnoRix.ZalriVio.Client.LegacyScriptBasedActions.Zalrivio
{
}
namespace CalnoRix.ZalriVio.Client.LicenseChecker.DataModels
{
}
namespace CalnoRix.ZalriVio.Client.LicenseManagement
{
}
namespace CalnoRix.ZalriVio.Client.Licensing
{
}
namespace CalnoRix.ZalriVio.Client.LocalHost
{
}
namespace CalnoRix.ZalriVio.Client.Localization
{
}
namespace CalnoRix.ZalriVio.Client.Logging.Configuration
{
}
namespace CalnoRix.ZalriVio.Client.Logging.Splunk
{
}
namespace CalnoRix.ZalriVio.Client.Login.Api
{
}
namespace CalnoRix.ZalriVio.Client.Login.UnZip
{
}
namespace CalnoRix.ZalriVio.Client.Machines
{
}
namespace CalnoRix.ZalriVio.Client.Managers
{
}
namespace CalnoRix.ZalriVio.Client.MetricAlertSettings
{
}
namespace CalnoRix.ZalriVio.Client.Misc
{
}
namespace CalnoRix.ZalriVio.Client.Models
{
}
namespace CalnoRix.ZalriVio.Client.MonitorManagement.Gpu
{
}
namespace CalnoRix.ZalriVio.Client.MonitorManagement.KVMMode
{
}
namespace CalnoRix.ZalriVio.Client.Monitors
{
}
namespace CalnoRix.ZalriVio.Client.Netscaler
{
}
namespace CalnoRix.ZalriVio.Client.NewFeatureAssigner
{
}
namespace CalnoRix.ZalriVio.Client.NotificationRules
{
}
namespace CalnoRix.ZalriVio.Client.Notifications
{
}
namespace CalnoRix.ZalriVio.Client.OS
{
}
namespace CalnoRix.ZalriVio.Client.OSTime
{
}
namespace CalnoRix.ZalriVio.Client.Objects
{
}
namespace CalnoRix.ZalriVio.Client.ObserversManagement.Observers
{
}
namespace CalnoRix.ZalriVio.Client.Pluggins
{
}
namespace CalnoRix.ZalriVio.Client.PluginsManager
{
}
namespace CalnoRix.ZalriVio.Client.PluginsManager.DataModels
{
}
namespace CalnoRix.ZalriVio.Client.PowerShellHost
{
}
namespace CalnoRix.ZalriVio.Client.PublicAPI
{
}
namespace CalnoRix.ZalriVio.Client.QuickActions
{
}
namespace CalnoRix.ZalriVio.Client.REST
{
}
namespace CalnoRix.ZalriVio.Client.Records.Alerts
{
}
namespace CalnoRix.ZalriVio.Client.Records.Association
{
}
namespace CalnoRix.ZalriVio.Client.Records.Citrix
{
}
namespace CalnoRix.ZalriVio.Client.Records.GLAccelerator
{
}
namespace CalnoRix.ZalriVio.Client.Records.Machines
{
}
namespace CalnoRix.ZalriVio.Client.Records.Messages
{
}
namespace CalnoRix.ZalriVio.Client.Records.NetScalers
{
}
namespace CalnoRix.ZalriVio.Client.Records.Processes
{
}
namespace CalnoRix.ZalriVio.Client.Records.Sessions
{
}
namespace CalnoRix.ZalriVio.Client.Records.WMEvents
{
}
namespace CalnoRix.ZalriVio.Client.Records.WMMetrics
{
}
namespace CalnoRix.ZalriVio.Client.Records.eDataCollectors
{
}
namespace CalnoRix.ZalriVio.Client.Registration
{
}
namespace CalnoRix.ZalriVio.Client.RemoteDataAccess
{
}
namespace CalnoRix.ZalriVio.Client.Remoting
{
}
namespace CalnoRix.ZalriVio.Client.Reports
{
}
namespace CalnoRix.ZalriVio.Client.RestToSpa
{
}
namespace CalnoRix.ZalriVio.Client.Ribbon.SearchBox.Queries
{
}
namespace CalnoRix.ZalriVio.Client.Roles
{
}
namespace CalnoRix.ZalriVio.Client.Roles.Management
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.ActionsPack
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.DataRetriever
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Engine
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.SupportingClasses
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.UI.RunActions
{
}
namespace CalnoRix.ZalriVio.Client.Security
{
}
namespace CalnoRix.ZalriVio.Client.Security.TrustedBrowsers
{
}
namespace CalnoRix.ZalriVio.Client.SecurityEventsAnalyzer
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Handlers
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Records
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Repositories
{
}
namespace CalnoRix.ZalriVio.Client.SelfServiceSupport.DataModels
{
}
namespace CalnoRix.ZalriVio.Client.ServiceDiscoveryCommon.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.ServiceLocator
{
}
namespace CalnoRix.ZalriVio.Client.ServicesMgmt
{
}
namespace CalnoRix.ZalriVio.Client.SessionControl
{
}
namespace CalnoRix.ZalriVio.Client.Shadowing
{
}
namespace CalnoRix.ZalriVio.Client.Sidecar.WrappedClients
{
}
namespace CalnoRix.ZalriVio.Client.SolVE.Private
{
}
namespace CalnoRix.ZalriVio.Client.SolVE.Private.BusinessLogic.MachinesFilter.Models
{
}
namespace CalnoRix.ZalriVio.Client.SplunkEvent
{
}
namespace CalnoRix.ZalriVio.Client.Stats
{
}
namespace CalnoRix.ZalriVio.Client.StructuredScripts
{
}
namespace CalnoRix.ZalriVio.Client.SupportedServices
{
}
namespace CalnoRix.ZalriVio.Client.SystemTray
{
}
namespace CalnoRix.ZalriVio.Client.Tracing
{
}
namespace CalnoRix.ZalriVio.Client.UI.Dashboards.Controls.ControlletsRibbon
{
}
namespace CalnoRix.ZalriVio.Client.Uploader
{
}
namespace CalnoRix.ZalriVio.Client.UserExperience.ImpactCompare.Persistence
{
}
namespace CalnoRix.ZalriVio.Client.UserSessions
{
}
namespace CalnoRix.ZalriVio.Client.Users
{
}
namespace CalnoRix.ZalriVio.Client.Users.SwitchUsers
{
}
namespace CalnoRix.ZalriVio.Client.Validation
{
}
namespace CalnoRix.ZalriVio.Client.Views
{
}
namespace CalnoRix.ZalriVio.Client.Virtual.Services
{
}
namespace CalnoRix.ZalriVio.Client.VirtualExpert
{
}
namespace CalnoRix.ZalriVio.Client.VirtualExpert.Remoting
{
}
namespace CalnoRix.ZalriVio.Client.WcfClientProxy
{
}
namespace CalnoRix.ZalriVio.Client.WcfMonitor.BL
{
}
namespace CalnoRix.ZalriVio.Client.WcfMonitor.Server
{
}
namespace CalnoRix.ZalriVio.Client.WebScript.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.WebScript.Web.AppServers
{
}
namespace CalnoRix.ZalriVio.Client.ZalriVioServices
{
}
namespace CalnoRix.ZalriVio.Client.vSphere
{
}
namespace CalnoRix.ZalriVio.ClientMetrics
{
}
namespace CalnoRix.ZalriVio.Cloud
{
}
namespace CalnoRix.ZalriVio.Common.Access
{
}
namespace CalnoRix.ZalriVio.Common.CloudConnectors.Services.External
{
}
namespace CalnoRix.ZalriVio.Common.Enums
{
}
namespace CalnoRix.ZalriVio.Common.Exceptions
{
}
namespace CalnoRix.ZalriVio.Common.Extensions
{
}
namespace CalnoRix.ZalriVio.Common.GUI
{
}
namespace CalnoRix.ZalriVio.Common.Helpers
{
}
namespace CalnoRix.ZalriVio.Common.Interfaces
{
}
namespace CalnoRix.ZalriVio.Common.TriggerInstructions
{
}
namespace CalnoRix.ZalriVio.Common.Uploader
{
}
namespace CalnoRix.ZalriVio.Common.Utils
{
}
namespace CalnoRix.ZalriVio.Common.YouTube
{
}
namespace CalnoRix.ZalriVio.CommonComponents.FSLogixVhdArchiver
{
}
namespace CalnoRix.ZalriVio.CommonExtensions
{
}
namespace CalnoRix.ZalriVio.Communication.Contracts
{
}
namespace CalnoRix.ZalriVio.Communication.Data
{
}
namespace CalnoRix.ZalriVio.Communication.Exceptions
{
}
namespace CalnoRix.ZalriVio.Communication.GRPC.Server
{
}
namespace CalnoRix.ZalriVio.Communication.Models
{
}
namespace CalnoRix.ZalriVio.Communication.Services
{
}
namespace CalnoRix.ZalriVio.Components.Common.Interface
{
}
namespace CalnoRix.ZalriVio.Config
{
}
namespace CalnoRix.ZalriVio.Config.Interfaces
{
}
namespace CalnoRix.ZalriVio.Configuration
{
}
namespace CalnoRix.ZalriVio.Configuration.Client
{
}
namespace CalnoRix.ZalriVio.Configuration.Common
{
}
namespace CalnoRix.ZalriVio.Configuration.Components
{
}
namespace CalnoRix.ZalriVio.Configuration.Utilities
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ConnectionSettings
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.AwsContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.EscalateContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.ExternalToolContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.FetchConfigContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.HttpContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.MsGraphContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.PowerShellContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.ScriptActionContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.ScriptFilter
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.SignAssertionContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.SshContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.SsmContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.WebContextualNavigationConfiguration
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.Widgets
{
}
namespace CalnoRix.ZalriVio.Console.ClientLib
{
}
namespace CalnoRix.ZalriVio.Console.Export
{
}
namespace CalnoRix.ZalriVio.Console.GUI
{
}
namespace CalnoRix.ZalriVio.Console.RemoteAccess
{
}
namespace CalnoRix.ZalriVio.Console.ServerInteractions
{
}
namespace CalnoRix.ZalriVio.Console.StandardIntegrations
{
}
namespace CalnoRix.ZalriVio.Console.ToolTabActions
{
}
namespace CalnoRix.ZalriVio.ConsoleUI
{
}
namespace CalnoRix.ZalriVio.ConsoleUI.Controls.Login
{
}
namespace CalnoRix.ZalriVio.Controllers
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.AlertsConditions
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.CustomDynamicColumns
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.DataProviders
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.EventHandling
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.Inventory
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.MetricsProviders
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.Notifications
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.OpenTelemetry
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Common.Security
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Infra
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Infra.Interface
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Interface
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Monitor
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Components.Monitor.EnvironmentTypes
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Exceptions
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces.Configuration
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Abstract
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Adapters.ConfigService.Helpers
{
}
namespace CalnoRix.ZalriVio.CoreComponents.ComponentsData
{
}
namespace CalnoRix.ZalriVio.CoreComponents.CoreExtension
{
}
namespace CalnoRix.ZalriVio.CoreComponents.DrilldownConfiguration.Interfaces
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Entities
{
}
namespace CalnoRix.ZalriVio.CoreComponents.LiveTriggers
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Messages
{
}
namespace CalnoRix.ZalriVio.CoreComponentsInterfaces
{
}
namespace CalnoRix.ZalriVio.CoreInfrastructureInterfaces
{
}
namespace CalnoRix.ZalriVio.CoreInterfaces
{
}
namespace CalnoRix.ZalriVio.CoreInterfaces.CommonConfig
{
}
namespace CalnoRix.ZalriVio.DB
{
}
namespace CalnoRix.ZalriVio.Database
{
}
namespace CalnoRix.ZalriVio.DependencyInjection
{
}
namespace CalnoRix.ZalriVio.DeploymentTemplates
{
}
namespace CalnoRix.ZalriVio.DesktopFeatureConfiguration.DesktopFeatureAccess.Utility
{
}
namespace CalnoRix.ZalriVio.Diagnostics
{
}
namespace CalnoRix.ZalriVio.DiagnosticsView.Model
{
}
namespace CalnoRix.ZalriVio.DiagnosticsView.View
{
}
namespace CalnoRix.ZalriVio.ETW
{
}
namespace CalnoRix.ZalriVio.EUC.CoreComponents
{
}
namespace CalnoRix.ZalriVio.Engine
{
}
namespace CalnoRix.ZalriVio.Entities
{
}
namespace CalnoRix.ZalriVio.EntitlementPrecheck
{
}
namespace CalnoRix.ZalriVio.Exceptions
{
}
namespace CalnoRix.ZalriVio.Export.Data
{
}
namespace CalnoRix.ZalriVio.ExpressionsEvaluator
{
}
namespace CalnoRix.ZalriVio.ExpressionsEvaluator.Engine
{
}
namespace CalnoRix.ZalriVio.Flow
{
}
namespace CalnoRix.ZalriVio.FolderTreeCommon.TableColumnConfigs
{
}
namespace CalnoRix.ZalriVio.GARVIDEX.M1.v_06_00.TriggerManagement
{
}
namespace CalnoRix.ZalriVio.Home.Entities
{
}
namespace CalnoRix.ZalriVio.Hypervisors
{
}
namespace CalnoRix.ZalriVio.Hypervisors.ObviNex
{
}
namespace CalnoRix.ZalriVio.Incidents.Clients
{
}
namespace CalnoRix.ZalriVio.Incidents.ConfigurationMapper.CustomLocationMapper
{
}
namespace CalnoRix.ZalriVio.Incidents.Domain
{
}
namespace CalnoRix.ZalriVio.Incidents.Incidents
{
}
namespace CalnoRix.ZalriVio.Incidents.Reports
{
}
namespace CalnoRix.ZalriVio.IncidentsAPI
{
}
namespace CalnoRix.ZalriVio.Infrastructure
{
}
namespace CalnoRix.ZalriVio.Infrastructure.Configuration
{
}
namespace CalnoRix.ZalriVio.Installer
{
}
namespace CalnoRix.ZalriVio.Installer.Data
{
}
namespace CalnoRix.ZalriVio.Instructions.Devices
{
}
namespace CalnoRix.ZalriVio.Instructions.ExtensionInstructions
{
}
namespace CalnoRix.ZalriVio.Instructions.ExtensionInstructions.Requests
{
}
namespace CalnoRix.ZalriVio.Instructions.GreenIT
{
}
namespace CalnoRix.ZalriVio.Instructions.Handlers.MonitorGcServerMode
{
}
namespace CalnoRix.ZalriVio.Instructions.Security
{
}
namespace CalnoRix.ZalriVio.Instructions.Storage
{
}
namespace CalnoRix.ZalriVio.InstructionsChannel
{
}
namespace CalnoRix.ZalriVio.Interactive
{
}
namespace CalnoRix.ZalriVio.Interactive.ViewModel
{
}
namespace CalnoRix.ZalriVio.Interfaces
{
}
namespace CalnoRix.ZalriVio.Interfaces.Actions
{
}
namespace CalnoRix.ZalriVio.Items
{
}
namespace CalnoRix.ZalriVio.LBManagement
{
}
namespace CalnoRix.ZalriVio.LDAP
{
}
namespace CalnoRix.ZalriVio.LabTechWizard
{
}
namespace CalnoRix.ZalriVio.LogServer
{
}
namespace CalnoRix.ZalriVio.Logic
{
}
namespace CalnoRix.ZalriVio.Logs
{
}
namespace CalnoRix.ZalriVio.MachineSetup
{
}
namespace CalnoRix.ZalriVio.MainViews
{
}
namespace CalnoRix.ZalriVio.Master.Client
{
}
namespace CalnoRix.ZalriVio.MasterService.Contracts.Exceptions
{
}
namespace CalnoRix.ZalriVio.MasterService.MonikerService.Data
{
}
namespace CalnoRix.ZalriVio.MasterServiceClient
{
}
namespace CalnoRix.ZalriVio.MasterShared.DTOs.Exporter
{
}
namespace CalnoRix.ZalriVio.MasterShared.DTOs.Logging
{
}
namespace CalnoRix.ZalriVio.MasterShared.DTOs.Master.Contracts
{
}
namespace CalnoRix.ZalriVio.Miscellaneous
{
}
namespace CalnoRix.ZalriVio.Miscellaneous.Extensions
{
}
namespace CalnoRix.ZalriVio.Models.Templates
{
}
namespace CalnoRix.ZalriVio.MonikerService
{
}
namespace CalnoRix.ZalriVio.Monitor
{
}
namespace CalnoRix.ZalriVio.NodeActions
{
}
namespace CalnoRix.ZalriVio.NodeDataActions
{
}
namespace CalnoRix.ZalriVio.Nuxeo
{
}
namespace CalnoRix.ZalriVio.OperationBase
{
}
namespace CalnoRix.ZalriVio.OrganizationService
{
}
namespace CalnoRix.ZalriVio.Params
{
}
namespace CalnoRix.ZalriVio.PasswordManagement
{
}
namespace CalnoRix.ZalriVio.Plugin
{
}
namespace CalnoRix.ZalriVio.PluginBase
{
}
namespace CalnoRix.ZalriVio.ProductManagement
{
}
namespace CalnoRix.ZalriVio.PropertiesGrid
{
}
namespace CalnoRix.ZalriVio.ProtoMessages
{
}
namespace CalnoRix.ZalriVio.Provision
{
}
namespace CalnoRix.ZalriVio.Proxies
{
}
namespace CalnoRix.ZalriVio.Records
{
}
namespace CalnoRix.ZalriVio.Reporting.Historical
{
}
namespace CalnoRix.ZalriVio.Repositories.Client.Repositories
{
}
namespace CalnoRix.ZalriVio.Schema.Expressions
{
}
namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
}
namespace CalnoRix.ZalriVio.ScriptBasedActions.Domain
{
}
namespace CalnoRix.ZalriVio.ScriptRunner
{
}
namespace CalnoRix.ZalriVio.ScriptedDiagnostics
{
}
namespace CalnoRix.ZalriVio.Security
{
}
namespace CalnoRix.ZalriVio.Security.Certificate
{
}
namespace CalnoRix.ZalriVio.ServiceDiscovery.Common.Configuration
{
}
namespace CalnoRix.ZalriVio.ServiceInterfaces.ARM
{
}
namespace CalnoRix.ZalriVio.SessionCollector
{
}
namespace CalnoRix.ZalriVio.SessionProviders.Login
{
}
namespace CalnoRix.ZalriVio.SharedCode
{
}
namespace CalnoRix.ZalriVio.SharedCode.FolderTree
{
}
namespace CalnoRix.ZalriVio.SharedCode.OpenTelemetry
{
}
namespace CalnoRix.ZalriVio.Storage
{
}
namespace CalnoRix.ZalriVio.Store.Client
{
}
namespace CalnoRix.ZalriVio.Store.Client.Parsers
{
}
namespace CalnoRix.ZalriVio.Store.DataAccess
{
}
namespace CalnoRix.ZalriVio.Store.EndpointHosts
{
}
namespace CalnoRix.ZalriVio.Store.EndpointHosts.Private
{
}
namespace CalnoRix.ZalriVio.Store.Interfaces
{
}
namespace CalnoRix.ZalriVio.Store.Services.Implementations
{
}
namespace CalnoRix.ZalriVio.Store.Services.Models
{
}
namespace CalnoRix.ZalriVio.Store.Services.Models.DTO
{
}
namespace CalnoRix.ZalriVio.Store.Services.StoreService.Interface
{
}
namespace CalnoRix.ZalriVio.Store.Services.StoreService.Models
{
}
namespace CalnoRix.ZalriVio.Store.Services.StoreService.WcfClients
{
}
namespace CalnoRix.ZalriVio.Store.Synchronization
{
}
namespace CalnoRix.ZalriVio.StyleGuide
{
}
namespace CalnoRix.ZalriVio.StyleGuide.Controls
{
}
namespace CalnoRix.ZalriVio.StyleGuide.Controls.Grid
{
}
namespace CalnoRix.ZalriVio.StyleGuide.Controls.Grid.Columns
{
}
namespace CalnoRix.ZalriVio.SubNavigation
{
}
namespace CalnoRix.ZalriVio.Synchronization
{
}
namespace CalnoRix.ZalriVio.Technology
{
}
namespace CalnoRix.ZalriVio.Terminal.Common.GA
{
}
namespace CalnoRix.ZalriVio.Terminal.Common.ProtoMessages
{
}
namespace CalnoRix.ZalriVio.Tracing
{
}
namespace CalnoRix.ZalriVio.TrackingService
{
}
namespace CalnoRix.ZalriVio.TreeView
{
}
namespace CalnoRix.ZalriVio.TypeMapper
{
}
namespace CalnoRix.ZalriVio.Typing
{
}
namespace CalnoRix.ZalriVio.UI
{
}
namespace CalnoRix.ZalriVio.UI.Auditing
{
}
namespace CalnoRix.ZalriVio.UI.Dialogs
{
}
namespace CalnoRix.ZalriVio.UI.OrganizationTree
{
}
namespace CalnoRix.ZalriVio.UI.Settings
{
}
namespace CalnoRix.ZalriVio.UMPrivateCloud.ProxyManagement
{
}
namespace CalnoRix.ZalriVio.Util
{
}
namespace CalnoRix.ZalriVio.WCF.DataContracts
{
}
namespace CalnoRix.ZalriVio.WebSocket.Interface
{
}
namespace CalnoRix.ZalriVio.WebSocket.Models
{
}
namespace CalnoRix.ZalriVio.Windows
{
}
namespace CalnoRix.ZalriVio.Wrappers
{
}
namespace CalnoRix.ZalriVio.paTrace.ObjectTracing
{
}
namespace CalnoRix.ZalriVioEvents.Lib
{
}
namespace CalnoRix.ZalriVioEvents.Lib.Collection
{
}
namespace CalnoRixConfigurationLIB
{
}
namespace Calnorix.Exceptions
{
}
namespace Calnorix.WCF.Framework
{
}
namespace Calnorix.WindowsCryptoKeyChain
{
}
namespace Calnorix.ZalriVio.Analytic
{
}
namespace Calnorix.ZalriVio.Master.Client.Session
{
}
namespace Common.Security.Impl.Configuration.Facade
{
}
namespace Dashboards.Shared.ControlletsRibbon
{
}
namespace Dashboards.Shared.Helpers
{
}
namespace EventsMicroService.WS.Shared.DataContracts
{
}
namespace HistoricalReporting.Uploader.Settings
{
}
namespace HistoricalReportingProtoMessages
{
}
namespace HorizonCommon.HelperClasses
{
}
namespace IdentityManagement.Config
{
}
namespace LibUserManagement.Models
{
}
namespace LicensingClient.Models
{
}
namespace LicensingClient.Models.Responses
{
}
namespace MasterService.Common
{
}
namespace PowerShellCommonPortable
{
}
namespace SC.Configuration.Client
{
}
namespace SequentialGuid
{
}
namespace SyslogNet.Client
{
}
namespace SyslogNet.Client.Serialization
{
}
namespace SyslogNet.Client.Transport
{
}
namespace UserManagement.Clients
{
}
namespace UserManagement.Clients.Contract
{
}
namespace UserManagement.DataContracts.Models
{
}
namespace UserManagement.DataContracts.Processor
{
}
namespace UserManagement.ScreenShotRestrictionLevel
{
}
namespace VirtualTreeConfiguration.Models
{
}
namespace XenApp.Registration
{
}
namespace ZalriVio.Auditing.Agent.Abstractions.Metrics
{
}
namespace ZalriVio.Auditing.Infra
{
}
namespace ZalriVio.BrokerDiscovery.Client
{
}
namespace ZalriVio.Client.Base.AlertManager
{
}
namespace ZalriVio.Client.Base.Interfaces
{
}
namespace ZalriVio.ClusterMonitor.RemoteDataAccess.Shared
{
}
namespace ZalriVio.Common.Alerts
{
}
namespace ZalriVio.Common.Caching
{
}
namespace ZalriVio.Common.DataContracts.Service
{
}
namespace ZalriVio.Common.Deployment.RemoteInstallation
{
}
namespace ZalriVio.Common.Enums
{
}
namespace ZalriVio.Common.Enums.SecurityPolicy
{
}
namespace ZalriVio.Common.Extensions
{
}
namespace ZalriVio.Common.Interfaces
{
}
namespace ZalriVio.Common.Miscellaneous
{
}
namespace ZalriVio.Common.Notifications
{
}
namespace ZalriVio.Common.Parameters
{
}
namespace ZalriVio.Common.ValueObjects
{
}
namespace ZalriVio.Configuration.Client
{
}
namespace ZalriVio.Configuration.Client.EntityFlow
{
}
namespace ZalriVio.Configuration.Client.Events
{
}
namespace ZalriVio.Configuration.Client.SystemConfig
{
}
namespace ZalriVio.Configuration.Common.Client
{
}
namespace ZalriVio.Configuration.Common.Client.Abstractions
{
}
namespace ZalriVio.Configuration.Common.Client.Abstractions.Models
{
}
namespace ZalriVio.Configuration.Contracts.GetConfigurationVersion
{
}
namespace ZalriVio.Configuration.Contracts.Interfaces
{
}
namespace ZalriVio.Configuration.Contracts.Results
{
}
namespace ZalriVio.Configuration.Contracts.SystemConfig
{
}
namespace ZalriVio.Configuration.Models
{
}
namespace ZalriVio.ConfigurationModels
{
}
namespace ZalriVio.ConfigurationModels.Abstractions.Models
{
}
namespace ZalriVio.ConfigurationModels.AlertsCondition.V3
{
}
namespace ZalriVio.ConfigurationModels.Base
{
}
namespace ZalriVio.ConfigurationModels.ConfigsVersions
{
}
namespace ZalriVio.ConfigurationModels.ConnectionSettings
{
}
namespace ZalriVio.ConfigurationModels.Extensions
{
}
namespace ZalriVio.ConfigurationModels.Helpers
{
}
namespace ZalriVio.ConfigurationModels.HypervisorSettings
{
}
namespace ZalriVio.ConfigurationModels.Interface
{
}
namespace ZalriVio.ConfigurationModels.Models
{
}
namespace ZalriVio.ConfigurationModels.Models.AIConnections
{
}
namespace ZalriVio.ConfigurationModels.Models.Accounts
{
}
namespace ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.AgentDeployment
{
}
namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.AlertsCondition
{
}
namespace ZalriVio.ConfigurationModels.Models.CDRSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.CentralizedAuditing
{
}
namespace ZalriVio.ConfigurationModels.Models.CncActivityMonitor
{
}
namespace ZalriVio.ConfigurationModels.Models.ComputerGroup
{
}
namespace ZalriVio.ConfigurationModels.Models.ComputerItem
{
}
namespace ZalriVio.ConfigurationModels.Models.ConfigurationUserSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.DataExport
{
}
namespace ZalriVio.ConfigurationModels.Models.DataProviders
{
}
namespace ZalriVio.ConfigurationModels.Models.DeliveryAgents
{
}
namespace ZalriVio.ConfigurationModels.Models.EventLog
{
}
namespace ZalriVio.ConfigurationModels.Models.EventLog.Models
{
}
namespace ZalriVio.ConfigurationModels.Models.Events
{
}
namespace ZalriVio.ConfigurationModels.Models.ExportScheduler
{
}
namespace ZalriVio.ConfigurationModels.Models.FolderTreeCustomFields
{
}
namespace ZalriVio.ConfigurationModels.Models.GeneralProperties
{
}
namespace ZalriVio.ConfigurationModels.Models.GeneralSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs
{
}
namespace ZalriVio.ConfigurationModels.Models.Metrics
{
}
namespace ZalriVio.ConfigurationModels.Models.Metrics.MetricPacks
{
}
namespace ZalriVio.ConfigurationModels.Models.MetricsProviders
{
}
namespace ZalriVio.ConfigurationModels.Models.MonitorClients
{
}
namespace ZalriVio.ConfigurationModels.Models.Notifications
{
}
namespace ZalriVio.ConfigurationModels.Models.OpenTelemetry
{
}
namespace ZalriVio.ConfigurationModels.Models.PerOrganizationSettings
{
}
namespace ZalriVio.ConfigurationModels.Models.Policies
{
}
namespace ZalriVio.ConfigurationModels.Models.ScreenSnapShotRestrictionModels
{
}
namespace ZalriVio.ConfigurationModels.Models.SecurityPolicies.ValueModels
{
}
namespace ZalriVio.ConfigurationModels.Models.SecurityPolicyModels
{
}
namespace ZalriVio.ConfigurationModels.Models.SecurityPolicyModels.ControlsModels
{
}
namespace ZalriVio.ConfigurationModels.Models.SharedCredentials.References
{
}
namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
}
namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
}
namespace ZalriVio.ConfigurationModels.Models.UserPreferences
{
}
namespace ZalriVio.ConfigurationModels.Models.VirtualExpertConfigurations
{
}
namespace ZalriVio.ConfigurationModels.Records.Base
{
}
namespace ZalriVio.ConfigurationModels.Services.Client
{
}
namespace ZalriVio.ConfigurationModels.VectorSharedConfig
{
}
namespace ZalriVio.Contracts.Security
{
}
namespace ZalriVio.Core.AuditLog.Events.AccessRights
{
}
namespace ZalriVio.Core.AuditLog.Models
{
}
namespace ZalriVio.Core.AuditLog.Models.AccessRights
{
}
namespace ZalriVio.Core.Configuration
{
}
namespace ZalriVio.Core.Configuration.TemplateProcess
{
}
namespace ZalriVio.Core.ConfigurationModels
{
}
namespace ZalriVio.Core.Swagger
{
}
namespace ZalriVio.CuCatalog.Client
{
}
namespace ZalriVio.EX.Monitor.Common
{
}
namespace ZalriVio.IncidentsReporter.Client
{
}
namespace ZalriVio.IndependentSites.Client
{
}
namespace ZalriVio.Licensing
{
}
namespace ZalriVio.Local.Alerts.Lib
{
}
namespace ZalriVio.Logging
{
}
namespace ZalriVio.MasterService
{
}
namespace ZalriVio.OutboundSecurity.Client
{
}
namespace ZalriVio.PowerShell.Common.Broker.Helpers
{
}
namespace ZalriVio.PowerShell.Common.Exceptions
{
}
namespace ZalriVio.PulsarClient.Interfaces
{
}
namespace ZalriVio.PulsarClient.Models
{
}
namespace ZalriVio.PulsarClient.Models.ServiceContracts
{
}
namespace ZalriVio.SBA.Store.Client
{
}
namespace ZalriVio.SDLBridge.Client.Exceptions
{
}
namespace ZalriVio.ServiceDiscovery.Common
{
}
namespace ZalriVio.ServiceDiscovery.Common.Consumer
{
}
namespace ZalriVio.ServiceDiscovery.Common.Enums
{
}
namespace ZalriVio.ServiceDiscovery.Common.Models
{
}
namespace ZalriVio.StreamingSchema.Clients
{
}
namespace ZalriVio.Terminal.Common.DataContracts.To_Be_Deleted_Soon
{
}
namespace ZalriVio.UM.ShadowAccounts.Client
{
}
namespace ZalriVio.UM.ShadowAccounts.Client.Proto
{
}
namespace ZalriVio.UserManagement.Contracts
{
}
namespace ZalriVio.WCFConnector.Contracts.LicenseRestrictions
{
}
namespace ZalriVio.WCFConnector.DataContracts.Extensions
{
}
namespace ZalriVio.WCFConnector.Syslog
{
}
namespace ZalriVio.WS.Shared
{
}
namespace ZalriVio.WidgetFramework.Common.DataModel
{
}
namespace ZalriVio.Zipper
{
}
namespace ZalriVioEvents.Lib
{
}
namespace ZalriVioEvents.Lib.Contract
{
}
namespace ZalriVioEvents.Lib.Factory.Contract
{
}
namespace ZalriVioEvents.Lib.Facts
{
}
namespace ZalriVioEvents.Lib.Facts.AccessRights
{
}
namespace ZalriVioForms.Models.VirtualExpert
{
}
namespace cuCommon
{
}
namespace libCalnoRixCommon.CalnoRix.Crypto
{
}
namespace libCalnoRixCommon.CalnoRix.Threading
{
}
namespace libCalnoRixCommon.Core
{
}
namespace libCalnoRixCommonLIB
{
}
namespace paClient.Core.AgentConfigurationUpdates
{
}
namespace paClient.Core.Artifactory
{
}
namespace paClient.Core.Artifactory.DexManagement
{
}
namespace paClient.Core.Artifactory.Impl
{
}
namespace paClient.Core.ClientServices.SecurityPolicy
{
}
namespace paClient.Core.Commands.Requests.MasterServiceAPI
{
}
namespace paClient.Core.Commands.Requests.MasterServiceLAPI
{
}
namespace paClient.Core.Commands.Responses
{
}
namespace paClient.Core.Configuration.DataModelAdaptors
{
}
namespace paClient.Core.Configuration.Models
{
}
namespace paClient.Core.ConfigurationCommon
{
}
namespace paClient.Core.ConfigurationModels.Interfaces
{
}
namespace paClient.Core.ConnectionPropertyResolvers
{
}
namespace paClient.Core.CoreComponents
{
}
namespace paClient.Core.CoreComponents.Security.Configuration.Facade
{
}
namespace paClient.Core.Engine
{
}
namespace paClient.Core.ExecuteCommandFromText.cuDataHandler
{
}
namespace paClient.Core.Helpers
{
}
namespace paClient.Core.Interfaces.Infra
{
}
namespace paClient.Core.Managers
{
}
namespace paClient.Core.Models
{
}
namespace paClient.Core.SARA.ConfigurationExtensions
{
}
namespace paClient.Core.Security
{
}
namespace paClient.Core.SecurityPolicy
{
}
namespace paClient.Core.UMAdapter
{
}
namespace paClient.Resources.Strings
{
}
namespace paClient.Statistics
{
}
namespace paCommon
{
}
namespace paCommon.Core
{
}
namespace paCommon.Core.HelperClasses
{
}
namespace paCommon.Core.Helpers
{
}
namespace paCommon.Core.Records
{
}
namespace paCommon.Core.ScriptBasedActions.Zalrivio
{
}
namespace paCommon.Core.Security
{
}
namespace paCommon.Core.ServiceDiscovery
{
}
namespace paCommon.Interfaces
{
}
namespace paCommon.Models
{
}
namespace paCommon.Models.Metrics
{
}
namespace paCompute.Core
{
}
namespace paConsole.Interfaces.Web.PrivateCloud
{
}
namespace paConsole.UI.PostLoginTasksManager
{
}
namespace paConsole.UI.PublicCloud.IntuneReportingImpl
{
}
namespace paDB.OfflineClient.API
{
}
namespace paEncryption
{
}
namespace paManaging.Core
{
}
namespace paSettings
{
}
namespace smartCommon.Helpers
{
}
namespace CalnoRix.ZalriVio.TraceLog.enums
{
}
