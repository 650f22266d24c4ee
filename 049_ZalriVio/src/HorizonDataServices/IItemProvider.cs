/*
 * Contract for fetching one ConnectionLimitSettings asynchronously, with no arguments.
 */
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IItemProvider
	{
		Task<ConnectionLimitSettings> FetchItem();
	}
}
