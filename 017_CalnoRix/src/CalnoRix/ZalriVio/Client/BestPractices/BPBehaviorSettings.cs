/*
 * An id and value pair stored as configuration attributes; its collection key is the id as a
 * string, so entries with equal ids share a key.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
	public class BPBehaviorSettings : IKeyedItem
	{
		public BPBehaviorSettings()
		{
		}

		public BPBehaviorSettings( int id, string value )
		{
			Id = id;
			Value = value;
		}

		[ConfigAttribute]
		public int Id { get; set; }
		[ConfigAttribute]
		public string Value { get; set; }

		public string GetKey()
		{
			return Id.ToString();
		}
	}
}
