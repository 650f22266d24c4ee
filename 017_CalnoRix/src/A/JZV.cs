/*
 * Turns collections of record data into protobuf-net bytes, optionally GZip-compressed, and back
 * again. P serializes into memory, rewinds, compresses and logs the size ratio. W reverses this
 * and decompresses only when the caller says the bytes are compressed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using log4net;
using ProtoBuf;

namespace A
{
    internal class JZV : GYV
    {
        public JZV()
        {
        }

        private static readonly ILog Log = LogManager.GetLogger("ProtobufAggregationDataSerializer");

        public byte[] P(IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> records)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                Serializer.Serialize<IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>>(memoryStream, records);
                long length = memoryStream.Length;
                // CopyTo reads from the current position, so without rewinding to 0 nothing would
                // be compressed.
                memoryStream.Position = 0L;
                byte[] array = Compress(memoryStream);
                // Ratio of compressed to uncompressed size; for example, 1000 bytes shrinking to
                // 250 gives 0.25, logged as 25.00% by the P2 format. An empty stream logs 0.
                double num = ((length > 0) ? ((double)array.Length / (double)length) : 0.0);
                Log.Debug((object)$"event_name=AggregationDataSerialized uncompressed_size={length} compressed_size={array.Length} compression_ratio={num:P2}");
                return array;
            }
        }

        public IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> W(byte[] data, bool isCompressed)
        {
            if (isCompressed)
            {
                try
                {
                    using (MemoryStream memoryStream = Decompress(data))
                    {
                        return Serializer.Deserialize<IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>>(memoryStream);
                    }
                }
                catch (Exception ex)
                {
                    // Decompression and deserialization errors on the compressed path are logged,
                    // then rethrown unchanged.
                    Log.Error((object)("event_name=DecompressionFailed error=" + ex.Message), ex);
                    throw;
                }
            }

            // On the uncompressed path, errors propagate without being logged here.
            using (MemoryStream memoryStream2 = new MemoryStream(data))
            {
                return Serializer.Deserialize<IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>>(memoryStream2);
            }
        }

        private static byte[] Compress(Stream source)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so the final compressed block and
                // trailer are written. ToArray still works after the MemoryStream is closed.
                using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    source.CopyTo(gZipStream);
                }

                return memoryStream.ToArray();
            }
        }

        private static MemoryStream Decompress(byte[] data)
        {
            MemoryStream memoryStream = new MemoryStream();
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress))
                {
                    gZipStream.CopyTo(memoryStream);
                }
            }

            // Rewinds the decompressed stream so deserialization reads from its start; the caller
            // disposes it.
            memoryStream.Position = 0L;
            return memoryStream;
        }
    }
}
