/*
 * Declares a collection of IRecordSerializer instances looked up by a single table name, with a
 * count and Clear.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IStreamingSerializersProvider
    {
        int Count { get; }

        IEnumerable<IRecordSerializer> Serializers { get; }

        IRecordSerializer GetSerializer(string tableName);

        void Clear();
    }
}
