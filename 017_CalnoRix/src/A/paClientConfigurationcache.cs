/*
 * Saves and loads the local configuration cache in two file formats, each paired with its own file
 * name. XTP writes with the first format in its list. It reads with the first format whose file
 * exists and deletes the files of every format. YTP stores JSON passed through an XOR stream
 * behind a four-byte checksum. CTP stores protobuf bytes shifted by their index behind a CRC32
 * checksum.
 */
using Force.Crc32;
using log4net;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Meta;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace A
{
    /// <summary>
    /// JSON format: a four-byte checksum, then the JSON text XORed byte by byte through QTP.
    /// </summary>
    class YTP : NTP
    {
        /// <summary>
        /// The BinaryWriter is opened with leaveOpen set to true, so disposing it does not close
        /// the caller's stream.
        /// </summary>
        public void J(Stream stream, CacheConfigurationData cacheData)
        {
            using (var binaryWriter = new BinaryWriter(stream, Encoding.Default, true))
            {
                //Save/replace the checksum back to the stream start
                var checksumPosition = stream.Position;
                // Reserves four bytes for the checksum. The checksum is known only after the whole
                // body has been written.
                stream.Position += 4;

                // ETP wraps the XOR stream, so the checksum covers the plain JSON bytes before QTP
                // changes them. Reading uses the same order, so both sides checksum the same
                // bytes.
                using (var xorStream = new QTP(stream))
                {
                    using (var checksumStream = new ETP(xorStream))
                    {
                        using (var streamWriter = new StreamWriter(checksumStream))
                        {
                            using (var jsonWriter = new JsonTextWriter(streamWriter))
                            {
                                var serializer = new JsonSerializer();
                                serializer.Serialize(jsonWriter, cacheData);
                                jsonWriter.Flush();

                                // The flush pushes all JSON bytes through the chain first. Only
                                // then is it correct to seek back and fill the reserved four
                                // bytes.
                                stream.Position = checksumPosition;
                                binaryWriter.Write(checksumStream.CalculatedChecksum);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the checksum written by J, then deserializes the rest through the same XOR and
        /// checksum chain.
        /// </summary>
        public CacheConfigurationData P(Stream stream)
        {
            uint expectedChecksum;

            using (var binaryReader = new BinaryReader(stream, Encoding.Default, true))
            {
                expectedChecksum = binaryReader.ReadUInt32();
            }
            using (var xorStream = new QTP(stream))
            {
                using (var checksumStream = new ETP(xorStream))
                {
                    using (var streamReader = new StreamReader(checksumStream))
                    {
                        using (var jsonReader = new JsonTextReader(streamReader))
                        {
                            var serializer = new JsonSerializer();
                            var result = serializer.Deserialize<CacheConfigurationData>(jsonReader);

                            // The check runs after deserialization, so a body that parses but was
                            // changed still throws InvalidOperationException.
                            if (checksumStream.CalculatedChecksum != expectedChecksum)
                            {
                                throw new InvalidOperationException("Checksum does not match");
                            }

                            return result;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Protobuf format: a CRC32 of the stored body, followed by the body, whose bytes are shifted
    /// by their index.
    /// </summary>
    class CTP : NTP
    {
        public void J(Stream stream, CacheConfigurationData cacheData)
        {
            // The checksum is computed over the bytes after the shift, which are exactly the bytes
            // written to the stream.
            var data = Serialize(cacheData);
            var checksum = CalculateChecksum(data);

            // This BinaryWriter is not opened with leaveOpen, so disposing it also disposes the
            // target stream.
            using (var binaryWriter = new BinaryWriter(stream))
            {
                binaryWriter.Write(checksum);
                binaryWriter.Write(data);
            }
        }

        public bool W(Stream stream)
        {
            return true;
        }

        static byte[] Serialize<T>(T data)
        {
            byte[] bytes;

            using (var memoryStream = new MemoryStream())
            {
                Serializer.Serialize(memoryStream, data);
                bytes = memoryStream.ToArray();
            }

            Obfuscate(bytes);

            return bytes;
        }

        static void Obfuscate(byte[] value)
        {
            int i = 0;
            for (; i < value.Length; i++)
            {
                value[i] += (byte)i;
            }
        }

        static uint CalculateChecksum(byte[] data)
        {
            return Crc32Algorithm.Compute(data);
        }

        /// <summary>
        /// Reads the checksum, then copies every remaining byte as the body. Any data after the
        /// body would change the checksum.
        /// </summary>
        public CacheConfigurationData P(Stream stream)
        {
            using (var binaryReader = new BinaryReader(stream))
            {
                var expectedChecksum = binaryReader.ReadUInt32();

                byte[] buffer;

                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);

                    buffer = memoryStream.ToArray();
                }

                // The CRC is checked before the shift is undone, matching the order used when
                // writing.
                var actualChecksum = CalculateChecksum(buffer);

                if (expectedChecksum != actualChecksum)
                {
                    throw new InvalidOperationException("Checksum does not match");
                }

                return Deserialize<CacheConfigurationData>(buffer);
            }
        }

        static T Deserialize<T>(byte[] buffer)
        {
            Deobfuscate(buffer);

            using (var memoryStream = new MemoryStream(buffer))
            {
                return Serializer.Deserialize<T>(memoryStream);
            }
        }

        static void Deobfuscate(byte[] value)
        {
            int i = 0;
            for (; i < value.Length; i++)
            {
                value[i] -= (byte)i;
            }
        }
    }

    /// <summary>
    /// Older cache layout: the file "configuration.dat" stored in the CTP format.
    /// </summary>
    class ZTP : DTP
    {
        public string J()
        {
            return "configuration.dat";
        }
        public NTP P()
        {
            return new CTP();
        }
    }

    /// <summary>
    /// Newer cache layout: the file "configuration.v2.dat" stored in the YTP format.
    /// </summary>
    class ITP : DTP
    {
        public string J()
        {
            return "configuration.v2.dat";
        }
        public NTP P()
        {
            return new YTP();
        }
    }

    /// <summary>
    /// The order of the version list decides which format is written and which file is preferred
    /// when loading.
    /// </summary>
    class XTP : IConfigurationCache
    {
        private static readonly ILog Log =
            LogManager.GetLogger("LocalConfigurationCache");

        private readonly IReadOnlyCollection<DTP> cacheVersions;

        public XTP(IReadOnlyCollection<DTP> supportedCacheVersions)
        {
            cacheVersions = supportedCacheVersions ?? throw new ArgumentNullException(nameof(supportedCacheVersions));
        }

        /// <summary>
        /// Always writes with the first format. An empty list makes First throw. FileMode.Create
        /// replaces any existing file.
        /// </summary>
        public void StoreCacheConfigurationData(string cacheDirectoryPath, CacheConfigurationData cacheData)
        {
            var format = cacheVersions.First();
            var filePath = Path.Combine(cacheDirectoryPath, format.J());

            libSecureStream.SecureStream.CreateDirectory(Path.GetDirectoryName(filePath));

            using (var fileStream = libSecureStream.SecureStream.GetFileStream(filePath, FileMode.Create))
            {
                format.P().J(fileStream, cacheData);
            }
        }

        public CacheConfigurationData LoadCacheConfigurationData(string cacheDirectoryPath)
        {
            // Returns the data from the first listed format whose file exists, without trying the
            // others. If that read throws, the exception propagates. It returns null when no file
            // is found.
            foreach (var format in cacheVersions)
            {
                var filePath = Path.Combine(cacheDirectoryPath, format.J());
                if (File.Exists(filePath))
                {
                    Log.Info("Loading cache data from file '" + filePath + "' ...");

                    using (var fileStream = libSecureStream.SecureStream.GetFileStream(filePath, FileMode.Open))
                    {
                        return format.P().P(fileStream);
                    }
                }
            }

            Log.Info("Local configuration cache is missing");
            return null;
        }

        /// <summary>
        /// Deletes the files of every listed format, so no stale file can be loaded later.
        /// </summary>
        public void DeleteCacheConfigurationData(string cacheDirectoryPath)
        {
            foreach (var format in cacheVersions)
            {
                var filePath = Path.Combine(cacheDirectoryPath, format.J());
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
    /// A stream that passes every call to the inner stream and XORs each byte that is read or
    /// written with 0xA5.
    /// </summary>
    class QTP : Stream
    {
        private readonly Stream innerStream;

        public QTP(Stream stream)
        {
            this.innerStream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        public override bool CanRead
        {
            get { return innerStream.CanRead; }
        }
        public override bool CanSeek
        {
            get { return innerStream.CanSeek; }
        }
        public override bool CanWrite
        {
            get { return innerStream.CanWrite; }
        }
        public override long Length
        {
            get { return innerStream.Length; }
        }
        public override long Position
        {
            get { return innerStream.Position; }
            set { innerStream.Position = value; }
        }

        public override void Flush()
        {
            innerStream.Flush();
        }
        public override long Seek(long offset, SeekOrigin origin)
        {
            return innerStream.Seek(offset, origin);
        }
        public override void SetLength(long value)
        {
            innerStream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = innerStream.Read(buffer, offset, count);
            WriteObscured(buffer, offset, read);
            return read;
        }

        /// <summary>
        /// The caller's buffer is XORed in place before writing, so the caller sees the changed
        /// bytes after this call.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            WriteObscured(buffer, offset, count);
            innerStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// XOR with the same constant undoes itself: 0x7B becomes 0xDE and back again. So reading
        /// and writing share this routine. A read only changes the bytes it actually returned.
        /// </summary>
        private static void WriteObscured(byte[] buffer, int offset, int count)
        {
            // just a simple "encryption", but enough to obfuscate the configuration
            unchecked
            {
                for (var i = offset; i < offset + count; i++)
                {
                    buffer[i] = (byte)(buffer[i] ^ 0xA5);
                }
            }
        }
    }
}
