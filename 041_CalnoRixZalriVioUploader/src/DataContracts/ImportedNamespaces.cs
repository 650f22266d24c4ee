// Namespaces that the uploader's data contracts import but none of whose classes they use:
// declared so that those imports resolve.
namespace CalnoRix.ZalriVio.MasterService.Contracts.DataContracts
{
}
namespace CalnoRix.ZalriVio.MasterService.DataContracts
{
}
