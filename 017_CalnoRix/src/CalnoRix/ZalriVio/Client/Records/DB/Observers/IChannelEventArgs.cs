/*
 * Describes a channel being added or removed, with a timestamp and a time frame.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    public interface IChannelEventArgs
        : ITimeStamped
        , ITimeFramed
    {
        bool IsAdd { get; }
        ChannelInfo Channel { get; }
    }
}
