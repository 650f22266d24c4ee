/*
 * Converts record collections to and from protobuf bytes with protobuf-net and wraps the output in
 * GZip. Serialize always compresses. Deserialize decompresses only when the caller says the bytes
 * are compressed. Serialized sizes and decompression failures are logged.
 */
using log4net;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace A
{
    internal class ProtobufAggregationDataSerializer : IAggregationDataSerializer
    {
        private static readonly ILog Log = LogManager.GetLogger("ProtobufAggregationDataSerializer");

        /// <summary>
        /// Serializes into memory first so the raw size is known, then rewinds and compresses. The
        /// returned bytes are therefore always GZip-compressed.
        /// </summary>
        public byte[] Serialize(IReadOnlyCollection<ZalriVioRecordData> data)
        {
            using (var ms = new MemoryStream())
            {
                Serializer.Serialize(ms, data);
                var uncompressedSize = ms.Length;
                // The rewind is needed because after writing the position sits at the end, and
                // CopyTo in Compress would otherwise read nothing.
                ms.Position = 0;

                var compressedData = Compress(ms);
                // The ratio is compressed size over raw size, so 400 compressed bytes from 1000
                // raw bytes gives 0.4, logged as a percentage. An empty stream logs 0 instead of
                // dividing by zero.
                var compressionRatio = uncompressedSize > 0 ? (double)compressedData.Length / uncompressedSize : 0.0;
                
                Log.Debug($"event_name=AggregationDataSerialized uncompressed_size={uncompressedSize} compressed_size={compressedData.Length} compression_ratio={compressionRatio:P2}");

                return compressedData;
            }
        }

        public IReadOnlyCollection<ZalriVioRecordData> Deserialize(byte[] data, bool isCompressed)
        {
            if (isCompressed)
            {
                try
                {
                    using (var decompressedStream = Decompress(data))
                    {
                        var decompressedData = Serializer.Deserialize<IReadOnlyCollection<ZalriVioRecordData>>(decompressedStream);
                        return decompressedData;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"event_name=DecompressionFailed error={ex.Message}", ex);
                    // Only the compressed path logs here, and the bare throw keeps the original
                    // stack trace.
                    throw;
                }
            }
            else
            {
                using (var ms = new MemoryStream(data))
                {
                    return Serializer.Deserialize<IReadOnlyCollection<ZalriVioRecordData>>(ms);
                }
            }
        }

        private static byte[] Compress(Stream input)
        {
            using (var compressedStream = new MemoryStream())
            {
                // The GZip stream must be disposed before the buffer is read, because disposal
                // writes the final compressed block. ToArray still works on the MemoryStream after
                // the using block ends.
                using (var gzipStream = new GZipStream(compressedStream, CompressionMode.Compress))
                {
                    input.CopyTo(gzipStream);
                }
                return compressedStream.ToArray();
            }
        }

        private static MemoryStream Decompress(byte[] compressedData)
        {
            // This stream is not disposed here, because the caller owns it. It is rewound so
            // deserialization starts at the first byte.
            var outputStream = new MemoryStream();
            using (var compressedStream = new MemoryStream(compressedData))
            using (var gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
            {
                gzipStream.CopyTo(outputStream);
            }
            outputStream.Position = 0;
            return outputStream;
        }
    }
}
