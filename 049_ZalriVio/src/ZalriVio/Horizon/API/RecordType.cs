/*
 * Record kinds with implicit values, from Computer = 0 to UagNic = 8.
 */
namespace ZalriVio.Horizon.API
{
	public enum RecordType
	{
		Computer,
		ConnectionServer,
		Pod,
		Pool,
		Session,
		Application,
		Farm,
		Uag,
		UagNic
	}
}
