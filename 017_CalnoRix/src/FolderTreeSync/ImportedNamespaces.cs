// Namespaces that these files import and that nothing declares: declared so that the imports resolve and
// the files are listed under the classes they really miss (which are written in these namespaces as they come).
namespace CalnoRix.Configuration.Core.Changes
{
}
namespace CalnoRix.Configuration.Core.Provider
{
}
namespace CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules
{
}
namespace CalnoRix.ZalriVio.AgentEventsProcessing
{
}
namespace CalnoRix.ZalriVio.Client.Business
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ServiceModel
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Telemetry
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.SystemDirector
{
}
namespace CalnoRix.ZalriVio.Client.Records.Discovered
{
}
namespace CalnoRix.ZalriVio.Client.Records.Discovered.Session
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.UM
{
}
namespace CalnoRix.ZalriVio.Client.Util
{
}
namespace CalnoRix.ZalriVio.Client.ZalriVio_Legacy_Folder_Configs
{
}
namespace CalnoRix.ZalriVio.ConfigService.Async
{
}
namespace CalnoRix.ZalriVio.CoreAdapter.Models
{
}
namespace CalnoRix.ZalriVio.CoreComponents.DataContracts
{
}
namespace CalnoRix.ZalriVio.Kernel
{
}
namespace CalnoRix.ZalriVio.RemoteAppAndDesktop.Common.Helpers
{
}
namespace CalnoRix.ZalriVio.Store.Contracts.Stats
{
}
namespace CalnoRix.ZalriVio.UM
{
}
namespace CalnoRix.ZalriVio.XML
{
}
namespace ZalriVio.Auditing.Models.AuditDetails
{
}
namespace ZalriVio.Auditing.Models.AuditDetails.Definitions
{
}
namespace ZalriVio.BrokerDiscovery.Contracts
{
}
namespace ZalriVio.ClusterMonitor.Server.DataAggregation
{
}
namespace ZalriVio.ClusterMonitor.Shared.Extentions
{
}
namespace ZalriVio.ConfigurationModels.Models.AuthenticationKeyManager
{
}
namespace ZalriVio.ConfigurationModels.Models.GlobalStress
{
}
namespace ZalriVio.OutboundSecurity.Client.Exceptions
{
}
namespace ZalriVio.PowerShell.Common.Enums
{
}
namespace ZalriVio.UserManagement.Contracts.AddAccounts.Request
{
}
namespace ZalriVio.UserManagement.Contracts.AddAccounts.Response
{
}
namespace paClient.Core.Gcache.VirtualMachine
{
}
