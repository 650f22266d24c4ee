/*
 * Contract for asynchronously listing RemoteApplication2 items that match a filter string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IListProvider
	{
		Task<IEnumerable<RemoteApplication2>> ListItems(string filter);
	}
}
