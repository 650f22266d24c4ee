// Namespaces that the incident trigger helpers files import and that nothing declares (no class of
// them is used): declared so that the imports resolve and those files are listed under the types they really miss.
namespace CalnoRix.ZalriVio.Instructions.ComplianceTriggerData
{
}
