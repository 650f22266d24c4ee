/*
 * Declares creation of an IRecordSerializer from StreamingTableWriterCreationArgs, passed in a
 * parameter named columns.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IStreamingIoProviderFactory
    {
        IRecordSerializer CreateTableWriter(StreamingTableWriterCreationArgs columns);
    }
}
