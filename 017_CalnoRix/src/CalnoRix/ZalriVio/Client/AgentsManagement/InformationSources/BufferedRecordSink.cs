/*
 * Persists snapshots and record events to a cache file kept per organization under the user's
 * application data folder. The constructor sets up the buffered cache file, gives it a path,
 * enables it and limits it to the events schema role. Each write call appends to the buffer and
 * then flushes, so nothing stays pending between calls. Disposing releases the cache file.
 */
using System;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public sealed class BufferedRecordSink : IDisposable
    {
        private BufferedRecordCacheFile recordsCacheBuffer;

        public BufferedRecordSink(string relativePath)
        {
            // The cache file is built with no argument, and its path is set separately below.
            RecordsCacheBuffer = new BufferedRecordCacheFile(null)
            {
                UpdatesRegulatorFactor = 1
            };
            // The path expands under the current user's application data, for example
            // %appdata%\ZalriVio\Verbose\<org>\<relativePath>, so each organization has its own
            // folder.
            string path = Environment.ExpandEnvironmentVariables("%appdata%\\ZalriVio\\Verbose\\" + paUserInfo.Current.OrgName + "\\" + relativePath);
            RecordsCacheBuffer.SetPath(path);
            RecordsCacheBuffer.Enabled = true;
            // Only schema entries with the Events role are written to this file.
            RecordsCacheBuffer.File.SchemaRoleFilter = SchemaRole.Events;
        }

        private BufferedRecordCacheFile RecordsCacheBuffer
        {
            get
            {
                return recordsCacheBuffer;
            }
            set
            {
                recordsCacheBuffer = value;
            }
        }

        public void WriteSnapshot(ComputerSnapshot snapshot)
        {
            ((IRecordEventListener)RecordsCacheBuffer).AppendSnapshot(snapshot, SnapshotOptions.Full);
            RecordsCacheBuffer.Flush();
        }

        public void WriteEvents(RecordEventCollection informationEvents)
        {
            // Events are appended in collection order, and there is one flush after the loop, so
            // an empty collection still causes a flush.
            foreach (RecordEvent @event in informationEvents.Events)
            {
                ((IRecordEventListener)RecordsCacheBuffer).AppendEvent(@event);
            }

            RecordsCacheBuffer.Flush();
        }

        public void Dispose()
        {
            var recordsCacheBuffer = RecordsCacheBuffer;
            // The null check makes Dispose do nothing when no buffer is set.
            if (recordsCacheBuffer == null)
            {
                return;
            }

            recordsCacheBuffer.Dispose();
        }
    }
}
