// Namespaces that these files import and that nothing declares: declared so that the imports resolve and
// the files are listed under the classes they really miss (which are written in these namespaces as they come).
namespace CalnoRix.Connect
{
}
namespace CalnoRix.Modules
{
}
namespace CalnoRix.Security.Cryptography
{
}
namespace CalnoRix.ZalriVio.BaseCore
{
}
namespace CalnoRix.ZalriVio.BranchMapping
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Agents.AgentsManager.Communication
{
}
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.TcpHandling
{
}
namespace CalnoRix.ZalriVio.Client.DataProviders.FolderStress
{
}
namespace CalnoRix.ZalriVio.Client.Management
{
}
namespace CalnoRix.ZalriVio.Client.PAClient.Configuration
{
}
namespace CalnoRix.ZalriVio.Client.Parsing
{
}
namespace CalnoRix.ZalriVio.Client.Parsing.Formulas
{
}
namespace CalnoRix.ZalriVio.Client.Records.XenDesktop.DataCollection
{
}
namespace CalnoRix.ZalriVio.Instructions.Builder
{
}
namespace CalnoRix.ZalriVio.Instructions.Data.Actions.Agent.Wts
{
}
namespace CalnoRix.ZalriVio.Modules.Logging.Models.DataCollectValues
{
}
namespace CalnoRix.ZalriVio.ZalriVioEngine.Actions.RightMenu.Configuration.ConfigStorePersistency
{
}
namespace ZalriVio.Client.Base.Interactive
{
}
namespace ZalriVio.Client.Base.Interactive.Services
{
}
namespace ZalriVio.Client.Base.Models
{
}
namespace ZalriVio.ClusterMonitor.Shared.Operation
{
}
namespace ZalriVio.Configuration.Common.Client.Threads
{
}
namespace ZalriVio.ConfigurationModels.Enums
{
}
namespace ZalriVio.Core.Models
{
}
