/*
 * Holds the names and timestamps of who created and last changed an item, as configuration
 * attributes; both timestamps start at DateTime.MinValue.
 */
using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
	public class BPAttributes
	{
		public BPAttributes()
		{
			CreatedAt = ModifiedAt = DateTime.MinValue;
		}

		[ConfigAttribute]
		public string CreatedBy { get; set; }

		[ConfigAttribute]
		public DateTime CreatedAt { get; set; }

		[ConfigAttribute]
		public string ModifiedBy { get; set; }

		[ConfigAttribute]
		public DateTime ModifiedAt { get; set; }
	}
}
