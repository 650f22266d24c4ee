// Namespace that the console's computers repository imports.
namespace HorizonCommon.Models
{
}
