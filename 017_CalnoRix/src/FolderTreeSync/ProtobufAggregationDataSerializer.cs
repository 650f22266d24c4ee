/*
 * Turns aggregation records into gzip-compressed protobuf bytes and back again. Serialize always
 * compresses and logs how much the data shrank. Deserialize decompresses only when the caller says
 * the input is compressed, then reads the records with protobuf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using log4net;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
  internal class ProtobufAggregationDataSerializer : IRecordDataSerializer
  {
    private static readonly ILog log = LogManager.GetLogger("ProtobufAggregationDataSerializer");
    
    public byte[] Serialize(IReadOnlyCollection<ZalriVioRecordData> aggregationData)
    {
      using (var ms = new MemoryStream())
      {
        Serializer.Serialize(ms, aggregationData);

        var originalSize = ms.Length;

        // Serializing leaves the position at the end of the stream; without rewinding, the copy
        // into gzip would read nothing.
        ms.Position = 0;

        // Always compress
        var compressedBytes = Compress(ms);

        // Calculate and log compression ratio (compressed size / uncompressed size)
        // A ratio of 0.95 means compressed data is 95% of original size
        var compressionRatio = originalSize > 0 
          ? (double)compressedBytes.Length / originalSize 
          : 0;
        
        // If 1000 uncompressed bytes gzip down to 250, the ratio is 0.25 and is logged as a
        // percentage. An empty stream logs 0 instead of dividing by zero.
        log.Debug($"event_name=AggregationDataSerialized uncompressed_size={originalSize} compressed_size={compressedBytes.Length} compression_ratio={compressionRatio:P2}");

        return compressedBytes;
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
            return Serializer.Deserialize<IReadOnlyCollection<ZalriVioRecordData>>(decompressedStream);
          }
        }
        catch (Exception ex)
        {
          // Decompression and parse failures are logged and rethrown unchanged, while errors in
          // the uncompressed branch propagate without this log.
          log.Error($"event_name=DecompressionFailed error={ex.Message}", ex);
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

    private static byte[] Compress(Stream inputStream)
    {
      using (var compressedMs = new MemoryStream())
      {
        // Using default compression level for optimal balance between compression ratio and speed
        using (var gzipStream = new GZipStream(compressedMs, CompressionMode.Compress))
        {
          // The gzip stream is disposed before ToArray so that its final block and trailer are
          // written into compressedMs.
          inputStream.CopyTo(gzipStream);
        }
        return compressedMs.ToArray();
      }
    }

    private static MemoryStream Decompress(byte[] compressedData)
    {
      // This stream is not disposed here, because the caller owns it and disposes it through its
      // using block.
      var decompressedStream = new MemoryStream();
      using (var compressedMs = new MemoryStream(compressedData))
      using (var gzipStream = new GZipStream(compressedMs, CompressionMode.Decompress))
      {
        gzipStream.CopyTo(decompressedStream);
      }
      // The stream is rewound so the deserializer reads from the start of the decompressed bytes.
      decompressedStream.Position = 0;
      return decompressedStream;
    }
  }
}
