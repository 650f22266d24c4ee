/*
 * Declares a source of TableWriterBase writers looked up by two table name strings, with Clear and
 * a FlushAll that returns a long.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface ISerializersProvider
    {
        IEnumerable<TableWriterBase> Serializers { get; }

        TableWriterBase GetSerializer(string tableName, string tableName1);

        void Clear();

        long FlushAll();
    }
}
