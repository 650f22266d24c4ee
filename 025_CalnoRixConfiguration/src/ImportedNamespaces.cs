// Namespaces that the configuration adapter, its WCF service and instance descriptor import but
// none of whose classes they use: declared so that those imports resolve.
namespace CalnoRix.CalnoRixMessages.Configurable
{
}
namespace CalnoRix.Classes
{
}
namespace CalnoRix.Configuration.Attributes
{
}
namespace CalnoRix.Configuration.DirectionalSync
{
}
namespace CalnoRix.Configuration.Pools
{
}
namespace CalnoRix.Configuration.Properties
{
}
namespace CalnoRix.Configuration.Storage.Handlers
{
}
namespace CalnoRix.Configuration.WCFInterface
{
}
namespace CalnoRix.Internal.COMInterop.Implementation.Configuration
{
}
namespace IContractGeneral.Managment
{
}
namespace CalnoRix.ZalriVio.Client.Utils
{
}
