// Namespace that the console's environment settings dialog imports.
namespace HorizonCommon.HorizonRestAPI.HorizonRest_5_3
{
}
