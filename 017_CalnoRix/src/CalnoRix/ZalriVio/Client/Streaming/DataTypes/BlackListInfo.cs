/*
 * Holds one field's name with two case-insensitive sets of blocked items: exact names and wildcard
 * patterns.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class BlackListInfo
	{
		public string FieldName { get; set; }
		public HashSet<BlackListItem> NamesBlackList { get; set; }
		public HashSet<BlackListItem> WildCardsBlackList { get; set; }
	}
}
