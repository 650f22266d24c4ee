using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// Tells whether a property value matches an entry of a streaming blacklist.
    /// </summary>
    public interface IStreamingBlackListItemComperator
    {
        bool Contains(BlackListInfo blackListInfo, string propValue);
    }
}
