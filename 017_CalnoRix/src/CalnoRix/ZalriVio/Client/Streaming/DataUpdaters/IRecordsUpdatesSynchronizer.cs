/*
 * Registers update callbacks under a timestamp and lets callers wait on a timestamp key; each
 * callback receives an update time and a context time.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    public delegate void SyncMethodDelegate(DateTime updateTime, DateTime contextTime);

    public interface IRecordsUpdatesSynchronizer
    {
        void WaitByKey(DateTime key);

        void SyncAdd(DateTime timeStamp, SyncMethodDelegate handleRecordUpdate);
    }
}
