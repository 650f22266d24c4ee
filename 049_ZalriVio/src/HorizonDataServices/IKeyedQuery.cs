/*
 * Contract for looking up one IdentityRecord by a key and a filter string.
 */
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IKeyedQuery
	{
		Task<IdentityRecord> QueryByKeys(string key, string filter);
	}
}
