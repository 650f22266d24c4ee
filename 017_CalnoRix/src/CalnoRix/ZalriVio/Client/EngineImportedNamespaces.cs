// Namespaces that the engine's files import (client top-level files, core components and adapter, login,
// auditing, the WCF connector, ...) but none of whose classes they use: declared so that those imports resolve.
namespace CalnoRix.Common.Runspace
{
}
namespace CalnoRix.Common.Utilities
{
}
namespace CalnoRix.ComponentModel
{
}
namespace CalnoRix.ComponentModel.Composition
{
}
namespace CalnoRix.Configuration.AmazonS3Configuration
{
}
namespace CalnoRix.Configuration.Lib.PublicConfigurationLock
{
}
namespace CalnoRix.Core.CalnoRix.Utilities
{
}
namespace CalnoRix.Core.Common
{
}
namespace CalnoRix.DS.Cache.Delegates
{
}
namespace CalnoRix.DrateVio.Lib.Execution
{
}
namespace CalnoRix.DrateVio.Lib.QueryDataSource
{
}
namespace CalnoRix.DrateVio.Studio.UI.Controls.RuleDescriptor
{
}
namespace CalnoRix.ExportToPlatforms
{
}
namespace CalnoRix.InvariantUtilities
{
}
namespace CalnoRix.Jsondata
{
}
namespace CalnoRix.Maths
{
}
namespace CalnoRix.PasswordChange
{
}
namespace CalnoRix.PlugIns
{
}
namespace CalnoRix.RPCFileProvider
{
}
namespace CalnoRix.ServiceRuntime
{
}
namespace CalnoRix.Services.Settings
{
}
namespace CalnoRix.Sql
{
}
namespace CalnoRix.XMAP
{
}
namespace CalnoRix.XMAP.ADOProvider
{
}
namespace CalnoRix.XMAP.Configuration
{
}
namespace CalnoRix.XMAP.Database
{
}
namespace CalnoRix.XMAP.TabularStream
{
}
namespace CalnoRix.ZalriVio.ArtifactoryClient
{
}
namespace CalnoRix.ZalriVio.BestPractices.Studio.Controls.ChecklistPickerControl
{
}
namespace CalnoRix.ZalriVio.Client.AppUsageTracking
{
}
namespace CalnoRix.ZalriVio.Client.BestPractices.Scheduler
{
}
namespace CalnoRix.ZalriVio.Client.Chat
{
}
namespace CalnoRix.ZalriVio.Client.Common.API
{
}
namespace CalnoRix.ZalriVio.Client.Common.Logging
{
}
namespace CalnoRix.ZalriVio.Client.Config.Users
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Common
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Scheduling
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.Tagging
{
}
namespace CalnoRix.ZalriVio.Client.Configuration.WebsocketService
{
}
namespace CalnoRix.ZalriVio.Client.Contoller
{
}
namespace CalnoRix.ZalriVio.Client.ControllersManagement
{
}
namespace CalnoRix.ZalriVio.Client.Encryption
{
}
namespace CalnoRix.ZalriVio.Client.Forms
{
}
namespace CalnoRix.ZalriVio.Client.Group
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.Settings
{
}
namespace CalnoRix.ZalriVio.Client.Mobile
{
}
namespace CalnoRix.ZalriVio.Client.PasswordAndCreds.Data
{
}
namespace CalnoRix.ZalriVio.Client.PlugIns
{
}
namespace CalnoRix.ZalriVio.Client.Records.Aws
{
}
namespace CalnoRix.ZalriVio.Client.RuleEngine
{
}
namespace CalnoRix.ZalriVio.Client.SecondarySessionService.Message
{
}
namespace CalnoRix.ZalriVio.Components.Filtering
{
}
namespace CalnoRix.ZalriVio.Configuration.Common.Client
{
}
namespace CalnoRix.ZalriVio.Configuration.Components.Common.AwsIntegration
{
}
namespace CalnoRix.ZalriVio.Configuration.Components.Common.OAuthIntegration
{
}
namespace CalnoRix.ZalriVio.Configuration.Components.ConfigurationServiceClient
{
}
namespace CalnoRix.ZalriVio.Configuration.Components.ServiceDiscovery
{
}
namespace CalnoRix.ZalriVio.Configuration.Considerations
{
}
namespace CalnoRix.ZalriVio.Configuration.Lib
{
}
namespace CalnoRix.ZalriVio.Configuration.Models.DataExport
{
}
namespace CalnoRix.ZalriVio.Configuration.Models.ServicesMonitoring
{
}
namespace CalnoRix.ZalriVio.Configuration.VMProviders
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.DataContract
{
}
namespace CalnoRix.ZalriVio.Configurations
{
}
namespace CalnoRix.ZalriVio.Configurations.Data
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Client.Services.Models.Configuration
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Gui
{
}
namespace CalnoRix.ZalriVio.CoreComponents.OrganizationTreeControl
{
}
namespace CalnoRix.ZalriVio.DataStructures
{
}
namespace CalnoRix.ZalriVio.Encryption
{
}
namespace CalnoRix.ZalriVio.Incidents.Model
{
}
namespace CalnoRix.ZalriVio.Interfaces.Logger
{
}
namespace CalnoRix.ZalriVio.MasterService.Dto
{
}
namespace CalnoRix.ZalriVio.Schema.Variables
{
}
namespace CalnoRix.ZalriVio.Stats.Telemetry
{
}
namespace CalnoRix.ZalriVio.Store.Attributes
{
}
namespace CalnoRix.ZalriVio.UIInfrastructure
{
}
namespace CalnoRix.ZalriVio.UIInfrastructure.TypeConverters
{
}
namespace CalnoRix.ZalriVio.eEntityTypeExtensions
{
}
namespace Dashboards.Shared.Tracing
{
}
namespace UserManagement.Agent.DataContracts
{
}
namespace UserManagement.DataContracts.ClientVersion
{
}
namespace UserManagement.Payment
{
}
namespace ZalriVio.AgentState.Client
{
}
namespace ZalriVio.Auditing.Contracts
{
}
namespace ZalriVio.Common.Client.Settings
{
}
namespace ZalriVio.Common.Core.Definitions
{
}
namespace ZalriVio.Common.Enums.Localization
{
}
namespace ZalriVio.Common.Validation
{
}
namespace ZalriVio.Configuration.Contracts.DataContracts
{
}
namespace ZalriVio.ConfigurationModels.BackendStore.Definitions
{
}
namespace ZalriVio.ConfigurationModels.Contracts
{
}
namespace ZalriVio.ConfigurationModels.Models.ActiveRoles
{
}
namespace ZalriVio.ConfigurationModels.Models.AlertCategories
{
}
namespace ZalriVio.ConfigurationModels.Models.AlertRules
{
}
namespace ZalriVio.ConfigurationModels.Models.ControlPoints
{
}
namespace ZalriVio.ConfigurationModels.Models.CredentialProfiles
{
}
namespace ZalriVio.ConfigurationModels.Models.Credentials
{
}
namespace ZalriVio.ConfigurationModels.Models.EnvironmentExpert
{
}
namespace ZalriVio.ConfigurationModels.Models.Extensions
{
}
namespace ZalriVio.ConfigurationModels.Models.Filters
{
}
namespace ZalriVio.ConfigurationModels.Models.GroupPolicy
{
}
namespace ZalriVio.ConfigurationModels.Models.Integrations
{
}
namespace ZalriVio.ConfigurationModels.Models.LoadBalancingGroups
{
}
namespace ZalriVio.ConfigurationModels.Models.LocalPrivateConfig
{
}
namespace ZalriVio.ConfigurationModels.Models.OnboardingApp
{
}
namespace ZalriVio.ConfigurationModels.Models.PerformanceCounters
{
}
namespace ZalriVio.ConfigurationModels.Models.ProcessPolicies
{
}
namespace ZalriVio.ConfigurationModels.Models.Records
{
}
namespace ZalriVio.ConfigurationModels.Models.SBA
{
}
namespace ZalriVio.ConfigurationModels.Models.XASites
{
}
namespace ZalriVio.ConfigurationModels.Options
{
}
namespace ZalriVio.PowerShell.Common.Invoker
{
}
namespace ZalriVio.PowerShell.Monitor
{
}
namespace ZalriVio.SnapshotEngineCloud.Client
{
}
namespace ZalriVio.UiTextManager.Enum
{
}
namespace ZalriVio.Unlicensed.PA
{
}
namespace ZalriVio.UserManagement.Contracts.AddAccounts.Request
{
}
namespace ZalriVio.UserManagement.Contracts.AddAccounts.Request.Enums
{
}
namespace ZalriVio.UserManagement.Contracts.AddAccounts.Response
{
}
namespace ZalriVio.UserManagement.Contracts.Assets
{
}
namespace ZalriVio.UserManagement.Contracts.Base.Models
{
}
namespace ZalriVio.UserManagement.Contracts.Base.Models.Policy
{
}
namespace ZalriVio.UserManagement.Contracts.Services
{
}
namespace ZalriVio.WCFConnector.DataContracts.Base
{
}
namespace ZalriVio.WCFConnector.DataContracts.Performance.DataCompression
{
}
namespace CalnoRix.ZalriVio.Client.Analytics
{
}
namespace CalnoRix.ZalriVio.Client.Auditing.DataStorageProviders
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration
{
}
