/*
 * Minimal contract for stored configuration records: id, key, timestamp and a deletion flag.
 */
namespace CalnoRix.Configuration.Communicaton.Models
{
	public interface IConfigurationContract
	{
		long UpdateTimestamp { get; set; }
		bool IsDeleted { get; set; }
		string GetKey();
		int Id { get; set; }
	}
}
