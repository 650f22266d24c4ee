/*
 * Contract for fetching one MachineInfo. The item id comes first and the scope id second.
 */
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IPairQuery
	{
		Task<MachineInfo> QueryPair(string itemId, string scopeId);
	}
}
