/*
 * Contract for fetching one GuestOsInfo asynchronously by an id together with a scope id.
 */
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface ILookupPair
	{
		Task<GuestOsInfo> LookupPair(string id, string scopeId);
	}
}
