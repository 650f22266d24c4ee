// Namespaces that files of this part import but none of whose classes they use: declared so that
// those imports resolve.
namespace NetScaler.Objects
{
}
namespace ErrorHandling
{
}
namespace com.citrix.netscaler.nitro.resource.config.cr
{
}
namespace com.citrix.netscaler.nitro.resource.config.network
{
}
namespace com.citrix.netscaler.nitro.resource.stat.cr
{
}
