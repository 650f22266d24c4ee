// Namespace that the View API accessor imports under the alias Enums.
namespace HorizonCommon.HorizonEnums
{
}
