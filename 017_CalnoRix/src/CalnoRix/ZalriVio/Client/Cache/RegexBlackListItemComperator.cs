/*
 * Reports whether a value matches any wildcard blacklist entry, with each entry used as a
 * case-insensitive, culture-invariant regular expression. A null or empty list never matches.
 */
using CalnoRix.ZalriVio.Uploader;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class RegexBlackListItemComperator : IBlackListItemComperator
	{
		public bool Contains(BlackListInfo blackListInfo, string propValue)
		{
			if (blackListInfo.WildCardsBlackList?.Count > 0)
			{
				return blackListInfo.WildCardsBlackList.Any(delegate(BlackListItem blackListItem)
				{
					// IsMatch is unanchored, so a match anywhere in the value counts.
					return Regex.IsMatch(propValue, blackListItem.Value, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				});
			}
			return false;
		}
	}
}
