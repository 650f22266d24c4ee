// Namespaces that the instruction handlers, the file, registry and services dashboard engines,
// the script-based actions and the PowerShell server's services import and that nothing declares
// (their files name no class of them otherwise): declared so that those imports resolve.
namespace CalnoRix.Common.Logs
{
}
namespace CalnoRix.Common.Processes
{
}
namespace CalnoRix.Configuration.Cache
{
}
namespace CalnoRix.Configuration.Lib.Models
{
}
namespace CalnoRix.Configuration.Model
{
}
namespace CalnoRix.Core.Serialization
{
}
namespace CalnoRix.CtrlUp
{
}
namespace CalnoRix.CtrlUp.StatusObject
{
}
namespace CalnoRix.FileMasterShared.FilesHandler
{
}
namespace CalnoRix.FileMasterShared._local
{
}
namespace CalnoRix.Launcher
{
}
namespace CalnoRix.Launcher.ZalriVio
{
}
namespace CalnoRix.LibUI
{
}
namespace CalnoRix.RPCFileProvider
{
}
namespace CalnoRix.Remote
{
}
namespace CalnoRix.Remote.Action
{
}
namespace CalnoRix.Serialization
{
}
namespace CalnoRix.SyslogNet
{
}
namespace CalnoRix.Windows.Credentials
{
}
namespace CalnoRix.ZalriVio.Agent
{
}
namespace CalnoRix.ZalriVio.Author
{
}
namespace CalnoRix.ZalriVio.BL
{
}
namespace CalnoRix.ZalriVio.CPUThrottling
{
}
namespace CalnoRix.ZalriVio.Client.Actions
{
}
namespace CalnoRix.ZalriVio.Client.Actions.Instructions
{
}
namespace CalnoRix.ZalriVio.Client.Actions.Nik
{
}
namespace CalnoRix.ZalriVio.Client.Base
{
}
namespace CalnoRix.ZalriVio.Client.Base.Registration
{
}
namespace CalnoRix.ZalriVio.Client.Base.Actions
{
}
namespace CalnoRix.ZalriVio.Client.Base.Instructions
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.SerializableModels
{
}
namespace CalnoRix.ZalriVio.Client.Common.Util
{
}
namespace CalnoRix.ZalriVio.Client.Common.Util.cuCommon
{
}
namespace CalnoRix.ZalriVio.Client.ComponentsServices
{
}
namespace CalnoRix.ZalriVio.Client.ExtensionMethods
{
}
namespace CalnoRix.ZalriVio.Client.Language
{
}
namespace CalnoRix.ZalriVio.Client.PowerShellServer.ComponentsHelpers
{
}
namespace CalnoRix.ZalriVio.Client.Providers
{
}
namespace CalnoRix.ZalriVio.Client.Records.Desktops
{
}
namespace CalnoRix.ZalriVio.Client.Records.Providers
{
}
namespace CalnoRix.ZalriVio.Client.Records.VMware
{
}
namespace CalnoRix.ZalriVio.Client.RemoteActions
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Models
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Models
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Models.SecuritySettingsModels
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntriesIds
{
}
namespace CalnoRix.ZalriVio.Client.Store
{
}
namespace CalnoRix.ZalriVio.Client.Store.Records
{
}
namespace CalnoRix.ZalriVio.Client.UI.ActionsManagement
{
}
namespace CalnoRix.ZalriVio.Client.Web
{
}
namespace CalnoRix.ZalriVio.Client.ZalriVioObjects
{
}
namespace CalnoRix.ZalriVio.Configuration.Client.Common
{
}
namespace CalnoRix.ZalriVio.Configuration.Client.PresentationObjects
{
}
namespace CalnoRix.ZalriVio.Configuration.Client.PresentationObjects.Configurations
{
}
namespace CalnoRix.ZalriVio.ConsoleEngine
{
}
namespace CalnoRix.ZalriVio.ConsoleEngine.AppData
{
}
namespace CalnoRix.ZalriVio.Contracts
{
}
namespace CalnoRix.ZalriVio.DataProviders
{
}
namespace CalnoRix.ZalriVio.DataProviders.Common
{
}
namespace CalnoRix.ZalriVio.Enums
{
}
namespace CalnoRix.ZalriVio.Instructions.Abstractions
{
}
namespace CalnoRix.ZalriVio.Instructions.Events
{
}
namespace CalnoRix.ZalriVio.Instructions.Extensions
{
}
namespace CalnoRix.ZalriVio.Instructions.VMPowerManagement
{
}
namespace CalnoRix.ZalriVio.Instructions.Validators
{
}
namespace CalnoRix.ZalriVio.InstructionsExecutor
{
}
namespace CalnoRix.ZalriVio.RepositoryProviders
{
}
namespace CalnoRix.ZalriVio.Store.Models
{
}
namespace CalnoRix.ZalriVio.Store.Repositories
{
}
namespace CalnoRix.ZalriVio.Trigers
{
}
namespace CalnoRix.ZalriVio.Utility
{
}
namespace Dashboards.Shared.DashboardOperation
{
}
namespace Dashboards.Shared.ProtocolBuffers
{
}
namespace ZalriVio.AdvancedAudit
{
}
namespace ZalriVio.Auditing.Library
{
}
namespace ZalriVio.Client.Base.Records
{
}
namespace ZalriVio.Common.Contracts
{
}
namespace ZalriVio.Common.Contracts.ConfigurationShell
{
}
namespace ZalriVio.Common.Core
{
}
namespace ZalriVio.Common.Logging
{
}
namespace ZalriVio.Common.Service
{
}
namespace ZalriVio.Common.WebSocket
{
}
namespace ZalriVio.ConfigClient
{
}
namespace ZalriVio.Configuration.Contracts.Interfaces.ChangesSynchronization
{
}
namespace ZalriVio.ConfigurationModels.Abstractions.Validation
{
}
namespace ZalriVio.ConfigurationModels.Models.BuiltIn
{
}
namespace ZalriVio.ConfigurationModels.Models.Email
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.Serialization
{
}
namespace ZalriVio.ConfigurationModels.Serialization
{
}
namespace ZalriVio.ConfigurationModels.Validation
{
}
namespace ZalriVio.CoreConfiguration
{
}
namespace ZalriVio.PowerShell.Common.Attributes
{
}
namespace ZalriVio.PowerShell.Common.Configuration
{
}
namespace ZalriVio.PowerShell.Common.Contract.ConfigurationService
{
}
namespace ZalriVio.SBA.Store.Contracts.GetSbaActions
{
}
namespace ZalriVio.UserManagement.Contracts.ListAccounts
{
}
namespace ZalriVio.UserManagement.Contracts.Models
{
}
namespace ZalriVio.UserManagement.Contracts.Servicing
{
}
namespace ZalriVio.UserManagement.ObjectModels
{
}
namespace ZalriVio.WebSocket.Client
{
}
namespace ZalriVio.WebSocket.Common
{
}
