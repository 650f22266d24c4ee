// Namespaces that these files import and that nothing declares: declared so that the imports resolve and
// the files are listed under the classes they really miss (which are written in these namespaces as they come).
namespace CalnoRix.ComponentCore.Extensions
{
}
namespace CalnoRix.Configuration.Client.SqlFiltering.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.WebClients
{
}
namespace CalnoRix.ZalriVio.Helpers
{
}
namespace CalnoRix.ZalriVio.MasterService.AgentsManagement
{
}
namespace CalnoRix.ZalriVio.Metrics.Http
{
}
namespace ZalriVio.Common.Helpers
{
}
namespace ZalriVio.ConfigurationModels.DataObjects
{
}
namespace ZalriVio.ServiceDiscovery.Consumer
{
}
namespace ZalriVio.UserManagement.Contracts.Identities
{
}
namespace ZalriVio.UserManagement.Contracts.Identities.V1.Providers
{
}
namespace ZalriVio.UserManagement.Contracts.Identities.V1.Tokens
{
}
namespace ZalriVio.UserManagement.Contracts.Identities.V2.Users
{
}
namespace ZalriVio.UserManagement.Contracts.Identities.V3.Tokens
{
}
