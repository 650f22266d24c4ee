/*
 * Checks a value against a streaming blacklist's exact names by lowercasing it and looking up an
 * equal BlackListItem. A null or empty list means no match.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class SimpleStreamingBlackListItemComperator : IStreamingBlackListItemComperator
	{
		public bool Contains(BlackListInfo blackListInfo, string propValue)
		{
			if (blackListInfo.NamesBlackList?.Count > 0)
			{
				BlackListItem item = new BlackListItem(propValue.ToLower());
				if (blackListInfo.NamesBlackList.Contains(item))
				{
					return true;
				}
			}
			return false;
		}
	}
}
