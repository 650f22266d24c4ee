/*
 * Creates table writers and keeps them keyed by title. It also reports file sizes per string key
 * and flushes every writer in one call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IWritersProvider
    {
        void Dispose();
        /// <summary>
        /// When startedTime is omitted it defaults to new DateTime(), which is DateTime.MinValue.
        /// </summary>
        TableWriterBase CreateWriter(string path, string relPath, bool isOnPrem, DateTime startedTime = new DateTime());
        Dictionary<string, long> GetFileSizes();
        Dictionary<string, TableWriterBase> RecordsByTitle { get; }
        /// <summary>
        /// Returns a long, and the caller passes writeToDisk as a flag.
        /// </summary>
        long FlushAll(bool writeToDisk);
    }
}
