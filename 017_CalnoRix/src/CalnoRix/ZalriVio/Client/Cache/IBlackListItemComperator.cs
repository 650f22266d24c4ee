/*
 * Contract testing whether a property value is contained in a blacklist entry.
 */
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.Cache
{
    public interface IBlackListItemComperator
    {
        bool Contains(BlackListInfo blackListInfo, string propValue);
    }
}
