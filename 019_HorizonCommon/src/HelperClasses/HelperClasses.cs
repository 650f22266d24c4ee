// Namespace that the monitor's public cloud session provider imports.
namespace HorizonCommon.HelperClasses
{
}
