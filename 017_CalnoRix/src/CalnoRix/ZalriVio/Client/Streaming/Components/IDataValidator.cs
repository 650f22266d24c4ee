/*
 * Declares a validator for streamed data that judges single items and purges or removes packet
 * descriptions from a database collection. It exposes counters for removed, expired, invalid and
 * future packets, all of which callers can both read and reset.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Database;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public interface IDataValidator<T>
    {
        long RemovedPacketsCount { get; set; }
        long ExpiredPacketsCount { get; set; }
        long InvalidPacketsCount { get; set; }
        long FuturePacketsCount { get; set; }
        bool IsValid(T data);
        void PurgeData(IDBCollection< PacketDescription> packetsIdb);
        void RemovePacket(IDBCollection<PacketDescription> packetsIdb, PacketDescription packetDescription);
    }
}
