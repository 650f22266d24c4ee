/*
 * Contract for fetching one VgpuProfile by id, scope id and item id.
 */
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IMultiKeyQuery
	{
		Task<VgpuProfile> QueryByThreeKeys(string id, string scopeId, string itemId);
	}
}
