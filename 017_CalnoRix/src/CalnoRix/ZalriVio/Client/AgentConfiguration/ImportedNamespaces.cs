// Namespaces that the agent configuration providers files import and that nothing declares (no class of
// them is used): declared so that the imports resolve and those files are listed under the types they really miss.
namespace CalnoRix.ZalriVio.Client.MonitorComponents.ProcessReduction
{
}
namespace CalnoRix.ZalriVio.Client.MonitorComponents.ServicesMonitoring
{
}
namespace ZalriVio.Common.Serialization.Configuration.Json.Agent
{
}
