// Namespace that the View API accessor imports.
namespace HorizonCommon.ZalriVioEvents
{
}
