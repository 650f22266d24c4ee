// Namespaces of libraries that the whois lookup imports but takes no type from: declared so that
// those imports resolve.
namespace nsLoginManager.Shared
{
}
namespace ScorpioDBDataContracts
{
}
