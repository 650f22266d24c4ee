/*
 * Declares a queue of index match events tied to a link id that raises MatchRemoved, and a factory
 * that builds one per ILocalAssociationIndex, with isLocal defaulting to true.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public interface IMatchEventsQueue
    {
        void Enqueue(IndexMatchEvent m);
        event EventHandler<MatchRemovedEventArgs> MatchRemoved;
        string LinkId { get; }
    }

    public interface IMatchEventsQueueFactory
    {
        IMatchEventsQueue Create(ILocalAssociationIndex index, bool isLocal = true);
    }
}
