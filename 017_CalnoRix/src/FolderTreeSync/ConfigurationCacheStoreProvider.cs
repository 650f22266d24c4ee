/*
 * Stores a cached configuration object in a directory and loads it back, in one of two on-disk
 * formats picked by file name. Each provider pairs a file name with a serializer: one writes a
 * CRC32 followed by protobuf bytes shifted by their index, the other writes a checksum slot
 * followed by JSON sent through a byte-wise XOR stream. CompositeConfigurationCache writes with
 * the first provider only, reads with the first provider whose file exists, and deletes every
 * provider's file. Both serializers throw when the stored checksum differs from the recomputed
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using libSecureStream;
using ProtoBuf;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace FolderTreeSync
{
    internal class ProtoBufCacheFileFormat : ICacheConfigurationSerializer
    {
        public ProtoBufCacheFileFormat()
        {
        }

        public void WriteCacheConfiguration(Stream
            stream,
            CacheConfigurationData cacheData)
        {
            // The checksum covers the already shifted bytes, so reading can verify it before
            // undoing the shift.
            byte[] payload = SerializeToBytes(cacheData);
            uint checksum = ComputeChecksum(payload);
            // BinaryWriter writes the uint as four little-endian bytes and the array raw, with no
            // length prefix; reading depends on this by taking everything after the first four
            // bytes as payload.
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(checksum);
                writer.Write(payload);
            }
        }

        public bool IsStreamSupported(Stream
            stream)
        {
            return true;
        }

        private static byte[] SerializeToBytes<T>(T value)
        {
            byte[] payload;
            using (MemoryStream buffer = new MemoryStream())
            {
                Serializer.Serialize(buffer, value);
                payload = buffer.ToArray();
            }

            ObfuscateBytes(payload);
            return payload;
        }

        private static void ObfuscateBytes(byte[] data)
        {
            // Adds the low byte of the position to each byte, wrapping modulo 256: at index 2 the
            // value 255 becomes 1, and at index 256 nothing is added.
            for (int index = 0; index < data.Length; index++)
                data[index] = (byte)(data[index] + (byte)index);
        }

        private static uint ComputeChecksum(byte[] data)
        {
            return Force.Crc32.Crc32Algorithm.Compute(data);
        }

        public CacheConfigurationData ReadCacheConfiguration(Stream
            stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                uint expectedChecksum = reader.ReadUInt32();
                byte[] payload;
                using (MemoryStream buffer = new MemoryStream())
                {
                    // Copies from the current position, just past the four checksum bytes, to the
                    // end of the stream.
                    stream.CopyTo(buffer);
                    payload = buffer.ToArray();
                }

                uint actualChecksum = ComputeChecksum(payload);
                if (expectedChecksum != actualChecksum)
                {
                    throw new InvalidOperationException(
                        "Checksum does not match");
                }

                return DeserializeFromBytes<CacheConfigurationData>(payload);
            }
        }

        private static T DeserializeFromBytes<T>(byte[] payload)
        {
            // Changes payload in place, so after this call the array no longer matches its
            // checksum.
            DeobfuscateBytes(payload);
            using (MemoryStream buffer = new MemoryStream(payload))
            {
                return Serializer
                    .Deserialize<T>(
                        buffer);
            }
        }

        private static void DeobfuscateBytes(byte[] data)
        {
            // Inverse of the write-side step: at index 2 the stored 1 becomes (1 - 2) mod 256 =
            // 255.
            for (int index = 0; index < data.Length; index++)
                data[index] = (byte)(data[index] - (byte)index);
        }
    }
    internal class JsonCacheFileFormat : ICacheConfigurationSerializer
    {
        public JsonCacheFileFormat()
        {
        }

        public void WriteCacheConfiguration(Stream
            stream,
            CacheConfigurationData cacheData)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.Default, true))
            {
                // The checksum is known only after the JSON is written, so four bytes are skipped
                // here and filled in afterwards; this needs a seekable stream.
                long checksumPosition = stream.Position;
                stream.Position += 4;
                // Bytes go from the JSON writer through the checksum layer, then the XOR layer,
                // then into the file, so the checksum layer comes before the XOR transform.
                using (XorTransformStream xorStream = new XorTransformStream(stream))
                using (ChecksumStream checksumStream = new ChecksumStream(xorStream))
                using (StreamWriter textWriter = new StreamWriter(checksumStream))
                using (Newtonsoft.Json.JsonTextWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(textWriter))
                {
                    new Newtonsoft.Json.JsonSerializer().Serialize(jsonWriter, cacheData);
                    // Flushing pushes text still buffered in the writers down the chain; without
                    // it the checksum would be read before every byte had passed the checksum
                    // layer.
                    jsonWriter.Flush();
                    // Seeks back to the reserved slot; the checksum goes through BinaryWriter
                    // directly rather than the XOR chain, so it is stored untransformed.
                    stream.Position = checksumPosition;
                    writer.Write(checksumStream.CalculatedChecksum);
                }
            }
        }

        public CacheConfigurationData ReadCacheConfiguration(Stream
            stream)
        {
            uint expectedChecksum;
            // leaveOpen is true, so disposing this reader keeps the stream open for the JSON chain
            // that follows.
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Default, true))
            {
                expectedChecksum = reader.ReadUInt32();
            }

            using (XorTransformStream xorStream = new XorTransformStream(stream))
            using (ChecksumStream checksumStream = new ChecksumStream(xorStream))
            using (StreamReader textReader = new StreamReader(checksumStream))
            using (Newtonsoft.Json.JsonTextReader jsonReader = new Newtonsoft.Json.JsonTextReader(textReader))
            {
                CacheConfigurationData result = new Newtonsoft.Json.JsonSerializer()
                    .Deserialize<CacheConfigurationData>(
                        jsonReader);
                // The comparison comes after deserialization because the value is read from the
                // checksum layer only once the JSON reader has pulled bytes through it.
                if (checksumStream.CalculatedChecksum != expectedChecksum)
                {
                    throw new InvalidOperationException(
                        "Checksum does not match");
                }

                return result;
            }
        }
    }
    internal class RemoteConfigurationSource : ICacheSerializerProvider
    {
        public RemoteConfigurationSource()
        {
        }

        public string GetName()
        {
            return "configuration.dat";
        }

        public ICacheConfigurationSerializer CreateCacheSerializer()
        {
            return new ProtoBufCacheFileFormat();
        }
    }
    internal class LocalConfigurationSource : ICacheSerializerProvider
    {
        public LocalConfigurationSource()
        {
        }

        public string GetName()
        {
            return "configuration.v2.dat";
        }

        public ICacheConfigurationSerializer CreateCacheSerializer()
        {
            return new JsonCacheFileFormat();
        }
    }
    /// <summary>
    /// Provider order matters: the first provider sets the written format, and on load an earlier
    /// provider's file shadows any later one.
    /// </summary>
    internal class CompositeConfigurationCache : IConfigurationCache
    {
        private readonly IReadOnlyCollection<ICacheSerializerProvider> cacheSerializerProviders;

        public CompositeConfigurationCache(IReadOnlyCollection<ICacheSerializerProvider> supportedCacheVersions)
        {
            cacheSerializerProviders = supportedCacheVersions ?? throw new ArgumentNullException(nameof(supportedCacheVersions));
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("LocalConfigurationCache");

        public void StoreCacheConfigurationData(string cacheDirectoryPath, CacheConfigurationData cacheData)
        {
            // First throws InvalidOperationException when the collection is empty; only this
            // provider's file is written, and files of other providers stay in place.
            ICacheSerializerProvider provider = cacheSerializerProviders.First();
            string filePath = Path.Combine(cacheDirectoryPath, provider.GetName());
            DirectoryInfo cacheDirectory = SecureStream.CreateDirectory(Path.GetDirectoryName(filePath));
            using (FileStream fileStream = SecureStream.GetFileStream(filePath, FileMode.Create))
            {
                provider.CreateCacheSerializer().WriteCacheConfiguration(fileStream, cacheData);
            }
        }

        public CacheConfigurationData LoadCacheConfigurationData(string cacheDirectoryPath)
        {
            foreach (ICacheSerializerProvider provider in cacheSerializerProviders)
            {
                string filePath = Path.Combine(cacheDirectoryPath, provider.GetName());
                // The first existing file is read and returned; if reading throws, for example on
                // a checksum mismatch, the exception propagates and later providers are not tried.
                if (File.Exists(filePath))
                {
                    Log.Info("Loading cache data from file '" + filePath + "' ...");
                    using (FileStream fileStream = SecureStream.GetFileStream(filePath, FileMode.Open))
                    {
                        return provider.CreateCacheSerializer().ReadCacheConfiguration(fileStream);
                    }
                }
            }

            Log.Info("Local configuration cache is missing");
            // Null rather than an exception means no provider's file exists, which also covers an
            // empty provider list.
            return null;
        }

        public void DeleteCacheConfigurationData(string cacheDirectoryPath)
        {
            // Unlike store and load, this removes every provider's file, so a cache in any listed
            // format is cleared.
            foreach (ICacheSerializerProvider provider in cacheSerializerProviders)
            {
                string filePath = Path.Combine(cacheDirectoryPath, provider.GetName());
                if (File.Exists(filePath))
                {
                    Log.Info("Deleting cache data file '" + filePath + "' ...");
                    File.Delete(filePath);
                    Log.Info("Cache data file '" + filePath + "' deleted");
                }
            }
        }
    }
    /// <summary>
    /// Passes every stream operation to the wrapped stream, changing only the bytes moved by Read
    /// and Write.
    /// </summary>
    internal class XorTransformStream : Stream
    {
        private readonly Stream baseStream;

        public XorTransformStream(Stream
            stream)
        {
            baseStream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        public override bool CanRead => baseStream.CanRead;

        public override bool CanSeek => baseStream.CanSeek;

        public override bool CanWrite => baseStream.CanWrite;

        public override long Length => baseStream.Length;

        public override long Position
        {
            get => baseStream.Position;
            set => baseStream.Position = value;
        }

        public override void Flush()
        {
            baseStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return baseStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            baseStream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = baseStream.Read(buffer, offset, count);
            // Only the bytes actually read are transformed, so a short read leaves the rest of the
            // buffer untouched.
            ApplyXor(buffer, offset, bytesRead);
            return bytesRead;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            ApplyXor(buffer, offset, count);
            baseStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// XOR with the same constant twice restores the original byte, so one class serves both
        /// writing and reading.
        /// </summary>
        private static void ApplyXor(byte[] buffer, int offset, int count)
        {
            for (int index = offset;
                index < offset + count;
                index++)
            {
                buffer[index] =
                    (byte)(buffer[index] ^ 165);
            }
        }
    }
}
