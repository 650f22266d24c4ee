// Namespaces that the PowerShell server's files (and a few of the engine's) import but none of whose classes
// they use: declared so that those imports resolve.
namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain.Desktop
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.Utils
{
}
namespace CalnoRix.UMPrivateCloud.Lib.SessionProviders
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Registration
{
}
namespace CalnoRix.ZalriVio.Client.Common.Components
{
}
namespace CalnoRix.ZalriVio.Client.EUC_Connections.Share
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Impl
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.SyncState
{
}
namespace CalnoRix.ZalriVio.Client.Infra.AWS
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Logic.Auth
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Logic.Auth.Models
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Logic.EventHub
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Service
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client.AzureVMSync
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client.VMSync.Azure.Auth
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client.VMSync.Azure.Auth.Models
{
}
namespace CalnoRix.ZalriVio.Client.Infra.OperatingSystem
{
}
namespace CalnoRix.ZalriVio.Client.Infra.vCenter
{
}
namespace CalnoRix.ZalriVio.Client.Ioc
{
}
namespace CalnoRix.ZalriVio.Client.Ioc.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.Licensing.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.Local.Store
{
}
namespace CalnoRix.ZalriVio.Client.Records.EUC
{
}
namespace CalnoRix.ZalriVio.Client.Records.EUC.Settings
{
}
namespace CalnoRix.ZalriVio.Client.Records.EUC.Triggers
{
}
namespace CalnoRix.ZalriVio.Client.Records.vCenter
{
}
namespace CalnoRix.ZalriVio.Client.Schedules
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Service
{
}
namespace CalnoRix.ZalriVio.Client.Triggers.Events
{
}
namespace CalnoRix.ZalriVio.Client.Triggers.Events.EventWithAction
{
}
namespace CalnoRix.ZalriVio.Contracts.Triggers
{
}
namespace CalnoRix.ZalriVio.CoreComponents.ConfigurationProvider
{
}
namespace CalnoRix.ZalriVio.Incidents.Triggers
{
}
namespace CalnoRix.ZalriVio.Store.Account_Management
{
}
namespace ZalriVio.Alerts.Contracts
{
}
namespace ZalriVio.AzureUtil
{
}
namespace ZalriVio.CloudFormationTool
{
}
namespace ZalriVio.Common.Core.API
{
}
namespace ZalriVio.Common.Core.API.DetailedProgress
{
}
namespace ZalriVio.Common.Core.Report
{
}
namespace ZalriVio.Common.Entities
{
}
namespace ZalriVio.ComputersProvider
{
}
namespace ZalriVio.ConfigClient.ConfigurationModels
{
}
namespace ZalriVio.Configuration.Web
{
}
namespace ZalriVio.Configuration.Web.Client
{
}
namespace ZalriVio.ConfigurationModels.Models.ChangesLock
{
}
namespace ZalriVio.ConfigurationModels.Models.Design
{
}
namespace ZalriVio.ConfigurationModels.Models.Exports
{
}
namespace ZalriVio.ConfigurationModels.Models.Incidents
{
}
namespace ZalriVio.ConfigurationModels.Models.Organization
{
}
namespace ZalriVio.ConfigurationModels.Models.Sites
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.Records
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.Records.RecordTypes
{
}
namespace ZalriVio.ConfigurationModels.Serialization.JsonSchema
{
}
namespace ZalriVio.ConfigurationModels.Validation.JsonSchema
{
}
namespace ZalriVio.Core.Trace
{
}
namespace ZalriVio.DataCollectorBL.BLCommon
{
}
namespace ZalriVio.Hypervisors.CommonDataStructures
{
}
namespace ZalriVio.Hypervisors.Tester
{
}
namespace ZalriVio.PowerShell.Common.Configuration.Service
{
}
namespace ZalriVio.PowerShell.Common.Constants
{
}
namespace ZalriVio.PowerShell.Common.Contract.CloudDataCenter.Connection
{
}
namespace ZalriVio.PowerShell.Common.Contract.Configuration
{
}
namespace ZalriVio.PowerShell.Common.Contract.Configuration.Exports
{
}
namespace ZalriVio.PowerShell.Common.Contract.Configuration.Incidents
{
}
namespace ZalriVio.PowerShell.Common.Contract.GPU
{
}
namespace ZalriVio.PowerShell.Common.Contract.KeyChain
{
}
namespace ZalriVio.PowerShell.Common.Contract.NortaLor.Interface
{
}
namespace ZalriVio.PowerShell.Common.Contract.TriggerTemplates
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.Records
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.Records.RecordTypesData
{
}
namespace ZalriVio.PowerShell.Common.Contract.TriggersAddOn
{
}
namespace ZalriVio.PowerShell.Common.Extentions
{
}
namespace ZalriVio.PowerShell.Common.Interfaces.GpuMonitoring
{
}
namespace ZalriVio.PowerShell.Common.Mapping
{
}
namespace ZalriVio.PowerShell.Common.Requests.Configuration
{
}
namespace ZalriVio.PowerShell.Common.Schedule
{
}
namespace ZalriVio.PowerShell.Common.ServiceErrors
{
}
namespace ZalriVio.PowerShell.Common.Sites
{
}
namespace ZalriVio.PowerShell.Configuration.Data
{
}
namespace ZalriVio.PowerShell.Server.Constants
{
}
namespace ZalriVio.PowerShell.Server.Elements
{
}
namespace ZalriVio.PowerShell.Server.Extensions
{
}
namespace ZalriVio.PowerShell.Server.Extenstions
{
}
namespace ZalriVio.PowerShell.Server.TriggerConditionParser
{
}
namespace ZalriVio.ServiceDiscovery.Agents
{
}
namespace ZalriVio.Tools.WebSocket.Client
{
}
namespace ZalriVio.UM.ShadowAccounts.Client.Configuration
{
}
namespace ZalriVio.UserManagement.Services
{
}
namespace ZalriVio.WebSocket.Client.Common
{
}
namespace ZalriVio.WebSocket.Client.Contract.Configuration
{
}
namespace ZalriVio.WebSocket.Client.Messaging
{
}
namespace ZalriVio.WebSocket.Client.Util
{
}
namespace ZalriVio.WebSocket.Common.Client
{
}
namespace ZalriVio.WebSocket.Common.DataContracts.Config
{
}
namespace AzureCommon.AzureData
{
}
namespace AzureCommon.AzureObjects
{
}
namespace ZalriVio.PowerShell.Common.Service
{
}
namespace ZalriVio.PowerShell.Common.Contract.IncidentTrigger
{
}
namespace Auditing.WorkflowTasks
{
}
namespace CalnoRix.Core.CalnoRix.ConfigurationItems
{
}
namespace CalnoRix.DS.Domains
{
}
namespace CalnoRix.SSO.CredentialsResolution
{
}
namespace CalnoRix.SSO.Logic
{
}
namespace CalnoRix.UMPrivateCloud.IdentityProvider
{
}
namespace CalnoRix.UMPrivateCloud.IdentityProvider.SCIM
{
}
namespace CalnoRix.ZalriVio.ActiveDirectory.Lib.Exceptions
{
}
namespace CalnoRix.ZalriVio.ActiveDirectory.Lib.Helpers
{
}
namespace CalnoRix.ZalriVio.AgentPackaging
{
}
namespace CalnoRix.ZalriVio.Client.AWSCustomMetrics
{
}
namespace CalnoRix.ZalriVio.Client.BigData
{
}
namespace CalnoRix.ZalriVio.Client.CitrixPrizmBridge
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Configuration.AvmConfiguration
{
}
namespace CalnoRix.ZalriVio.Client.CustomMetricsRules
{
}
namespace CalnoRix.ZalriVio.Client.CustomMetricsRules.GoldenMetric
{
}
namespace CalnoRix.ZalriVio.Client.Dispatcher
{
}
namespace CalnoRix.ZalriVio.Client.EmailNotificationSettingData
{
}
namespace CalnoRix.ZalriVio.Client.ExternalData.ZalriVioDC
{
}
namespace CalnoRix.ZalriVio.Client.GlobalConfidentialSettings
{
}
namespace CalnoRix.ZalriVio.Client.GoldenMetrics
{
}
namespace CalnoRix.ZalriVio.Client.Records.CitrixPrizmBridge
{
}
namespace CalnoRix.ZalriVio.Client.Records.ConnectionGateway
{
}
namespace CalnoRix.ZalriVio.Client.Records.ConnectionGateway.Enum
{
}
namespace CalnoRix.ZalriVio.Client.Records.Eco
{
}
namespace CalnoRix.ZalriVio.Client.Records.EmailNotification
{
}
namespace CalnoRix.ZalriVio.Client.Records.Github
{
}
namespace CalnoRix.ZalriVio.Client.Records.JiraIntegration
{
}
namespace CalnoRix.ZalriVio.Client.Records.MyAssist
{
}
namespace CalnoRix.ZalriVio.Client.Records.Okta
{
}
namespace CalnoRix.ZalriVio.Client.Records.PowerShellService
{
}
namespace CalnoRix.ZalriVio.Client.Records.SetupInfo
{
}
namespace CalnoRix.ZalriVio.Client.Records.SetupInfo.UserConsentEmail
{
}
namespace CalnoRix.ZalriVio.Client.Records.SyslogDestination
{
}
namespace CalnoRix.ZalriVio.Client.Records.Syslogs
{
}
namespace CalnoRix.ZalriVio.Client.Security.AntiXss
{
}
namespace CalnoRix.ZalriVio.Client.Tenancy
{
}
namespace CalnoRix.ZalriVio.Client.UserConsentPortal
{
}
namespace CalnoRix.ZalriVio.Client.ZalriVioLimits
{
}
namespace CalnoRix.ZalriVio.CmdletIncidentsClient
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.BusinessIntelligence
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.DependencyManagement
{
}
namespace CalnoRix.ZalriVio.CoreComponents.SecOps
{
}
namespace CalnoRix.ZalriVio.DIContainerServices
{
}
namespace CalnoRix.ZalriVio.ExternalConfiguration
{
}
namespace CalnoRix.ZalriVio.GodModeSettings
{
}
namespace CalnoRix.ZalriVio.I18n
{
}
namespace CalnoRix.ZalriVio.Identity
{
}
namespace CalnoRix.ZalriVio.ManageDataCollectionWindow.Models.DwaaSAudit
{
}
namespace CalnoRix.ZalriVio.Master.Client.Dispatching
{
}
namespace CalnoRix.ZalriVio.Master.Client.Dispatching.ConnectionBrokering.VdiUnifier
{
}
namespace CalnoRix.ZalriVio.MessageBus.Entities
{
}
namespace CalnoRix.ZalriVio.NewModels
{
}
namespace CalnoRix.ZalriVio.Preferences
{
}
namespace CalnoRix.ZalriVio.Realtime
{
}
namespace CalnoRix.ZalriVio.Store.Repisotry
{
}
namespace CalnoRix.ZalriVio.Zenoss
{
}
namespace Calnorix.ZalriVio.Master.CafSessionMetadata
{
}
namespace LightWebSocketClient
{
}
namespace ZalriVio.Client.Base.Builders
{
}
namespace ZalriVio.Common.EventHub
{
}
namespace ZalriVio.Common.OsProfile
{
}
namespace ZalriVio.Configuration.Models.EucConnections
{
}
namespace ZalriVio.ConfigurationModels.Models.EmailServers
{
}
namespace ZalriVio.ConfigurationModels.Models.JsonEmailTemplate
{
}
namespace ZalriVio.ConfigurationModels.Models.Memberships
{
}
namespace ZalriVio.ConfigurationModels.Models.PlatformConnections
{
}
namespace ZalriVio.ConfigurationModels.Models.RichApplication
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.RuleConditional
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.RuleConditional.Pickers
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.TriggerConfigurationModels
{
}
namespace ZalriVio.Core.Arch.DependencyInjection.Implementations
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.ContextMaps
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records.Entities
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records.Entities.BasicRequests
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records.Interfaces
{
}
namespace ZalriVio.DWaaS.Business.BusinessRules.DebugMechanism
{
}
namespace ZalriVio.LicenseStore
{
}
namespace ZalriVio.PowerShell.Common.Contract.AgentFolder
{
}
namespace ZalriVio.PowerShell.Common.Contract.AthenaComponents
{
}
namespace ZalriVio.PowerShell.Common.Contract.AzureConnectionSettingsCollection
{
}
namespace ZalriVio.PowerShell.Common.Contract.BlackList
{
}
namespace ZalriVio.PowerShell.Common.Contract.CloudConnection.Vendor
{
}
namespace ZalriVio.PowerShell.Common.Contract.DesktopShield.DesktopShieldConfig
{
}
namespace ZalriVio.PowerShell.Common.Contract.DriversHotListSettings
{
}
namespace ZalriVio.PowerShell.Common.Contract.ExportWizard.Requests
{
}
namespace ZalriVio.PowerShell.Common.Contract.FileSystemRedirectors
{
}
namespace ZalriVio.PowerShell.Common.Contract.Freshservice
{
}
namespace ZalriVio.PowerShell.Common.Contract.GpuMonitoring
{
}
namespace ZalriVio.PowerShell.Common.Contract.GpuMonitoring.Requests
{
}
namespace ZalriVio.PowerShell.Common.Contract.HorizonConnection
{
}
namespace ZalriVio.PowerShell.Common.Contract.LicenseStore
{
}
namespace ZalriVio.PowerShell.Common.Contract.LogonProfileTimes
{
}
namespace ZalriVio.PowerShell.Common.Contract.ManageAgentsWindow
{
}
namespace ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow
{
}
namespace ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow.Audit
{
}
namespace ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow.Files
{
}
namespace ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow.Templates
{
}
namespace ZalriVio.PowerShell.Common.Contract.Memberships
{
}
namespace ZalriVio.PowerShell.Common.Contract.MessageBroker
{
}
namespace ZalriVio.PowerShell.Common.Contract.MetricMap
{
}
namespace ZalriVio.PowerShell.Common.Contract.OauthCredentials
{
}
namespace ZalriVio.PowerShell.Common.Contract.PoolLogonLimit
{
}
namespace ZalriVio.PowerShell.Common.Contract.PowerIntegration
{
}
namespace ZalriVio.PowerShell.Common.Contract.ProcessGuard
{
}
namespace ZalriVio.PowerShell.Common.Contract.RemotePingSettings
{
}
namespace ZalriVio.PowerShell.Common.Contract.RemotingPortsUsage
{
}
namespace ZalriVio.PowerShell.Common.Contract.SAML
{
}
namespace ZalriVio.PowerShell.Common.Contract.SiteFolder
{
}
namespace ZalriVio.PowerShell.Common.Contract.SysInternal
{
}
namespace ZalriVio.PowerShell.Common.Contract.TenantOwnership
{
}
namespace ZalriVio.PowerShell.Common.Contract.ThirdPartyLicense.Vendor
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.OutpostDumpViewTemplates
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.RuleConditional
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.RuleConditional.Data.DataModels
{
}
namespace ZalriVio.PowerShell.Common.Contract.UnifiedCustomMetricRuleSettings
{
}
namespace ZalriVio.PowerShell.Common.Contract.UserConsentPortal
{
}
namespace ZalriVio.PowerShell.Configuration.ConfigurationContract
{
}
namespace ZalriVio.PowerShell.Configuration.MessageBroker
{
}
namespace ZalriVio.PowerShell.Configuration.MessageBroker.ObjectAdapters
{
}
namespace ZalriVio.PowerShell.Configuration.OauthCredentials
{
}
namespace ZalriVio.PowerShell.Configuration.OauthCredentials.ObjectAdapters
{
}
namespace ZalriVio.PowerShell.Configuration.RemoteDesktops
{
}
namespace ZalriVio.PowerShell.Configuration.SiteFolder
{
}
namespace ZalriVio.PowerShell.Configuration.SmtpRelaySettings
{
}
namespace ZalriVio.PowerShell.Configuration.SmtpRelaySettings.ObjectAdapters
{
}
namespace ZalriVio.PowerShell.Configuration.SupportingConfiguration.CommonWork
{
}
namespace ZalriVio.PowerShell.Growl
{
}
namespace ZalriVio.PowerShell.ProcessMonitoring
{
}
namespace ZalriVio.PowerShell.Server.UserResourcesAuditing
{
}
namespace ZalriVio.PrismBridge.Configuration.Dal
{
}
namespace ZalriVio.ProcessGuard
{
}
namespace ZalriVio.Propel.Abstraction.Content
{
}
namespace ZalriVio.Propel.Abstraction.Graph
{
}
namespace ZalriVio.ServiceDiscovery.MongoDB
{
}
namespace ZalriVio.UserManagement.Contracts.Models.Products
{
}
namespace ZalriVio.UserManagement.Contracts.Shadow
{
}
namespace ZalriVio.UserManagement.Contracts.Shadow.Avm
{
}
namespace ZalriVio.UserManagement.LoginKeyAdapter
{
}
namespace paClient.Resx
{
}
namespace paClientLibrary.Integrations.Zenoss
{
}
