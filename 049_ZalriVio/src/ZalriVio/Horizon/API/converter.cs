/*
 * Declares a connection-server data service with a primary-server lookup, and a generic converter
 * from T1 to T.
 */
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API
{
	public interface IConnectionServerDataService : IDataService<ConnectionServer>
	{
		Task<ConnectionServer> GetPrimaryConnectionServer();
	}

	public interface IConverter<T, T1>
	{
		T Convert(T1 obj);
	}
}
