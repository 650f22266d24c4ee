/*
 * Extends IDataService for ConnectionHealthInfo with lookup by string key and a dictionary of
 * records keyed by string.
 */
using ZalriVio.Horizon.API;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IKeyedRecordService : IDataService<ConnectionHealthInfo>
	{
		Task<ConnectionHealthInfo> GetRecordByKey(string key);
		Task<Dictionary<string, ConnectionHealthInfo>> GetRecordDictionary();
	}
}
