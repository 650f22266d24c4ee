/*
 * Database observer that compares a process count with a settable threshold, raises
 * ProcessThresholdCrossed, and exposes the current result through IsThresholdCrossed.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface ISugguestPoDObserver : IDBObserver
    {
        int ProcessThreshold { get; set; }
        int ProcessCount { get; set; }
        bool IsThresholdCrossed { get; }

        event EventHandler ProcessThresholdCrossed;
    }
}
