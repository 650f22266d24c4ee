/*
 * Factory that builds file uploaders and table writers, each from its own argument object.
 */
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Monitor.Metrics;
using CalnoRix.Crypto;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider
{
    public interface IIOProviderFactory
    {
        IFileUploader CreateFileUploader(FileUploaderCreationArgs args);
        /// <summary>
        /// Returns a TableWriterBase, the same base type that IWritersProvider creates and tracks.
        /// </summary>
        TableWriterBase CreateTableWriter(TableWriterCreationArgs args);
    }
}
