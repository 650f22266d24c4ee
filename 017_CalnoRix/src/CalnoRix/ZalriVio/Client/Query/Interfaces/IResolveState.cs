/*
 * Tracks a resolve run over a list of entries. Count and Completed hold progress, and Aborted is a
 * settable flag beside Abort and CheckForAbortion. Per-entry completion and refresh each raise an
 * event, and there is also a ResolveDone event.
 */
using System;
using System.Collections.Generic;


namespace CalnoRix.ZalriVio.Client.Query.Interfaces
{
    public interface IResolveState
    {
        bool Aborted { get; set; }
        ResolveConnectionProperties ConnectionProperties { get; set; }
        int Count { get; set; }
        int Completed { get; set; }

        event System.EventHandler<ResolveEventArgs> ResolveEntryCompleted;
        event System.EventHandler<ResolveEventArgs> ResolveEntryRefreshed;
        event System.EventHandler ResolveDone;

        void Start(List<ResolveEntry> entries);
        void Abort();
        void Clear();
        void CheckForAbortion();

        /// <summary>
        /// Completes the resolvement process of given ResolveEntry
        /// </summary>
        void EntryCompleted(ResolveEntry entry);

        void EntryRefreshed(ResolveEntry entry);
        void IncreaseCompleted();
    }
}
