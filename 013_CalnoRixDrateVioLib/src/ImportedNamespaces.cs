// Namespaces that files of this part import but none of whose classes they use: declared so that
// those imports resolve.
namespace Metron
{
}
namespace CalnoRixLibCommons
{
}
namespace CalnoRixLibCommons.CommonApps
{
}
namespace CalnoRix.DrateVio.Lib.KendoUI
{
}
namespace CalnoRix.DrateVio.Lib.WorkerFunctions.ContentRetrievers
{
}
namespace CalnoRix.DrateVio.Lib.WorkerFunctions.Schema
{
}
namespace CalnoRix.DrateVio.Lib.Actions
{
}
namespace CalnoRix.DrateVio.Lib.ActionsResults
{
}
