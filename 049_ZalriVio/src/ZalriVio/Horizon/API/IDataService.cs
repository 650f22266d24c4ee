/*
 * Generic read contract: all records of T, or one by string id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API
{
	public interface IDataService<T>
	{
		Task<IEnumerable<T>> GetAllRecords();
		Task<T> GetRecordById(string id);
	}
}
