/*
 * Converts record collections to bytes and back; deserializing takes a flag telling whether the
 * bytes are compressed.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal interface IRecordDataSerializer
    {
        byte[] Serialize(IReadOnlyCollection<ZalriVioRecordData> records);

        IReadOnlyCollection<ZalriVioRecordData> Deserialize(byte[] data, bool compressed);
    }
}
