// Namespaces that the View collector provider's parts import but none of whose classes they use:
// declared so that those imports resolve.
namespace CalnoRix.Common.CalnoRix.Common_Definition.ZalriVio.Performance_Counters
{
}
namespace HorizonViewAccessor.Cryptography
{
}
namespace HorizonViewAccessor.Modules
{
}
namespace HorizonViewAccessor.ViewServiceWcfClient
{
}
