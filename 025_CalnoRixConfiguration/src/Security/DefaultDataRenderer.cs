using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Exceptions;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Xml.Serialization;

namespace CalnoRix.Configuration.Security
{
    /// <summary>
    /// since System.BitConverter class only works for primitive types, we give those unknown types numeric codes on this enum.
    /// </summary>
    public enum SupportedType : ushort
    {
        UnKnown,
        INT16,
        INT32,
        SINGLE,
        DOUBLE,
        BOOLEAN,
        CHAR,
        BYTE,
        UINT16,
        UINT32,
        INT64,
        UINT64,
        DATETIME,
        TIMESPAN,
        STRING,
        SBYTE,
        ENUM
    }

    /// <summary>
    /// default data renderer that use small memory footprints. 
    /// it will render data per its BitConverter specification.
    /// date time will be rendered in Ticks.
    /// </summary>
    public class DefaultDataRenderer : IDataRenderProvider
    {
        private IEnumDataRenderer m_enumRenderer;

        public string PrepareForSubmission(object data)
        {
            return this.PrepareForSubmission(data, false);
        }

        public object ParseProtectedData(string cypher)
        {
            return ParseProtectedData(cypher, false);
        }

        /// <summary>
        /// Prepares the Plain text for submission
        /// </summary>
        /// <returns>A BASE64 string.</returns>
        public virtual string PrepareForSubmission(object data, bool comparable)
        {
            if (data == null)
                return null;

            //Content is transformed into a base64 based on BitConverter.GetBytes
            List<byte> content = new List<byte>(); // big enough to hold 16bytes typecode raw data. 
            try
            {
                //get type code - I am using a set of numbers to represent unknown data types so that I can add more in the future as sync as parsing.
                SupportedType typeCode = data.GetType().GetTypeCode();

                //add type - 2 bytes into the head of the content
                content.AddRange(BitConverter.GetBytes((ushort)typeCode));

                //add data
                switch (typeCode)
                {
                    case SupportedType.INT16:
                        content.AddRange(BitConverter.GetBytes((Int16)data));
                        break;
                    case SupportedType.INT32:
                        content.AddRange(BitConverter.GetBytes((Int32)data));
                        break;
                    case SupportedType.SINGLE:
                        content.AddRange(BitConverter.GetBytes((Single)data));
                        break;
                    case SupportedType.DOUBLE:
                        content.AddRange(BitConverter.GetBytes((Double)data));
                        break;
                    case SupportedType.BOOLEAN:
                        content.AddRange(BitConverter.GetBytes((Boolean)data));
                        break;
                    case SupportedType.CHAR:
                        content.AddRange(BitConverter.GetBytes((Char)data));
                        break;
                    case SupportedType.BYTE:
                        content.Add((Byte)data);
                        break;
                    case SupportedType.UINT16:
                        content.AddRange(BitConverter.GetBytes((UInt16)data));
                        break;
                    case SupportedType.UINT32:
                        content.AddRange(BitConverter.GetBytes((UInt32)data));
                        break;
                    case SupportedType.INT64:
                        content.AddRange(BitConverter.GetBytes((Int64)data));
                        break;
                    case SupportedType.UINT64:
                        content.AddRange(BitConverter.GetBytes((UInt64)data));
                        break;
                    case SupportedType.DATETIME:
                        Int64 ticks = ((DateTime)data).Ticks;
                        content.AddRange(BitConverter.GetBytes(ticks));
                        break;
                    case SupportedType.TIMESPAN:
                        Int64 timeticks = ((TimeSpan)data).Ticks;
                        content.AddRange(BitConverter.GetBytes(timeticks));
                        break;
                    case SupportedType.STRING:
                        content.AddRange(System.Text.Encoding.Unicode.GetBytes((string)data));
                        break;
                    case SupportedType.SBYTE:
                        SByte sb = (SByte)data;
                        content.Add((byte)sb);
                        break;
                    case SupportedType.ENUM:
                        string enumCandidate = (this.EnumRenderer ?? EnumDataRenderer.Default).FormatEnumValue(data); ;
                        content.AddRange(System.Text.Encoding.Unicode.GetBytes(enumCandidate));
                        break;
                    default:
                        throw new Exception("Object type is not supported:" + data.GetType());
                }

                //before data submission handshake: use this handshake orver dealer to do your own processing including compression and encryption.
                byte[] raw = this.OnBeforeDataSubmission(content.ToArray(), comparable);

                //convert payload to base64
                return Convert.ToBase64String(raw);
            }
            catch (System.Runtime.Serialization.SerializationException ss)
            {
                throw new ConfigurationDataProtectionException("Invalid use of ConfiguationAttribute." +
                    " Value element may be a complex non serializable object.", ss);
            }
            catch (Exception et)
            {
                throw new ConfigurationDataProtectionException("Failed to write part of the protected section of the configuration.", et);
            }
        }

        /// <summary>
        /// Parses the Cypher content into clear text.
        /// </summary>
        /// <returns>The original plain text.</returns>
        /// <param name="cypher">BASE64 encoded cypher text.</param>
        public virtual object ParseProtectedData(string cypher, bool comparable)
        {
            if (string.IsNullOrEmpty(cypher))
                return null;

            try
            {
                //parse BASE64 into a byte array
                byte[] raw = Convert.FromBase64String(cypher);
                
                //give the customer chance for post process before we can parse it out.
                raw = this.OnProtectedDataReceived(raw, comparable);

                //given the byte signature produced by PrepareForSubmission, we can get the content out by following the format
                SupportedType typeCode = (SupportedType)BitConverter.ToUInt16(new byte[] { raw[0], raw[1] }, 0);
                object value = null;

                int startIndex = 2;
                switch (typeCode)
                {
                    case SupportedType.INT16:
                        value = BitConverter.ToInt16(raw, startIndex);
                        break;
                    case SupportedType.INT32:
                        value = BitConverter.ToInt32(raw, startIndex);
                        break;
                    case SupportedType.SINGLE:
                        value = BitConverter.ToSingle(raw, startIndex);
                        break;
                    case SupportedType.DOUBLE:
                        value = BitConverter.ToDouble(raw, startIndex);
                        break;
                    case SupportedType.BOOLEAN:
                        value = BitConverter.ToBoolean(raw, startIndex);
                        break;
                    case SupportedType.CHAR:
                        value = BitConverter.ToChar(raw, startIndex);
                        break;
                    case SupportedType.BYTE:
                        value = (Byte)raw[startIndex];
                        break;
                    case SupportedType.UINT16:
                        value = BitConverter.ToUInt16(raw, startIndex);
                        break;
                    case SupportedType.UINT32:
                        value = BitConverter.ToUInt32(raw, startIndex);
                        break;
                    case SupportedType.INT64:
                        value = BitConverter.ToInt64(raw, startIndex);
                        break;
                    case SupportedType.UINT64:
                        value = BitConverter.ToUInt64(raw, startIndex);
                        break;
                    case SupportedType.DATETIME:
                        value = new DateTime(BitConverter.ToInt64(raw, startIndex));
                        break;
                    case SupportedType.TIMESPAN:
                        value = new TimeSpan(BitConverter.ToInt64(raw, startIndex));
                        break;
                    case SupportedType.STRING:
                        value = System.Text.Encoding.Unicode.GetString(raw, startIndex, raw.Length - startIndex);
                        break;
                    case SupportedType.SBYTE:
                        value = (SByte)raw[startIndex];
                        break;
                    case SupportedType.ENUM:
                        IEnumDataRenderer enumHandler = this.EnumRenderer ?? EnumDataRenderer.Default;
                        try
                        {
                            string enumCandidate = System.Text.Encoding.Unicode.GetString(raw, startIndex, raw.Length - startIndex);
                            value = enumHandler.ParseEnumFormat(enumCandidate);
                        }
                        catch
                        {
                            value =0;
                        }
                        break;
                    default:
                        throw new Exception("Object type is not supported.");
                }
                return value;
            }
            catch (System.Runtime.Serialization.SerializationException ss)
            {
                throw new ConfigurationDataProtectionException("Invalid use of ConfiguationAttribute." +
                    " Value element may be a complex non serializable object.", ss);
            }
            catch (Exception et)
            {
                throw new ConfigurationDataProtectionException("Failed to read part of the protected section of the configuration.", et);
            }
        }

        /// <summary>
        /// Tries to the use an existing enum Constant.
        /// </summary>
        /// <param name="parseValue"></param>
        /// <param name="enumType"></param>
        /// <returns></returns>
        private object parswEnumValue(string parseValue, Type enumType)
        {
            object value = null;
            try
            {
                if (!enumType.IsEnum)
                {
                    return value;
                }

                value = Enum.Parse(enumType, parseValue, false);
                return value;
            }
            catch (Exception ex)
            {
            }

            FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (FieldInfo fi in fields)
            {
                object[] attributes = fi.GetCustomAttributes(typeof(XmlEnumAttribute), true);

                if (attributes != null)
                {
                    foreach (Attribute attrib in attributes)
                    {
                        XmlEnumAttribute xmlEnum = attrib as XmlEnumAttribute; ;

                        if (xmlEnum != null)
                        {
                            if (string.Compare(xmlEnum.Name, parseValue, true) == 0)
                                return fi.GetValue(null);
                        }
                    }
                }
            }

            return value;
        }
        /// <summary>
        /// Plain-text to base64- failover if the author do not provide any process handler.
        /// </summary>
        /// <param name="cypher"></param>
        /// <returns></returns>
        string IDataRenderProvider.CypherToPlain(string cypher)
        {
            //parse BASE64 into a byte array
            byte[] raw = Convert.FromBase64String(cypher);

            //give the customer chance for post process before we can parse it out.
            raw = this.OnProtectedDataReceived(raw, false);
            return Convert.ToBase64String(raw);
        }

        string IDataRenderProvider.PlainToCypher(string plain)
        {
            byte[] raw = Convert.FromBase64String(plain);
            raw = this.OnBeforeDataSubmission(raw, false);
            return Convert.ToBase64String(raw);
        }

        /// <summary>
        /// When the configuration receive protected data. this method will be called.
        /// The author can have a chance to examine the raw data incoming.
        /// </summary>
        /// <param name="protectedBytes">The raw bytes decoded from base64</param>
        /// <returns>The decrypt data is altered in here only. The original cypher will be unmodified.</returns>
        protected virtual byte[] OnProtectedDataReceived(byte[] protectedBytes, bool comparable)
        {
            return protectedBytes;
        }

        /// <summary>
        /// Override this event hanlder to process input data (compress, encrypt, etc) before submitting to server.
        /// developers can also do some debugging in this method.
        /// </summary>
        /// <param name="contentBytes">Content bytes.</param>
        protected virtual byte[] OnBeforeDataSubmission(byte[] contentBytes, bool comparable)
        {
            return contentBytes;
        }

        /// <summary>
        /// Gets or sets the enum str provider
        /// </summary>
        public IEnumDataRenderer EnumRenderer
        {
            get
            {
                return m_enumRenderer;
            }
            set
            {
                m_enumRenderer = value;
            }
        }

        /// <summary>Compresses the byte array.</summary>
        /// <param name="byteArray">Content to compress</param>
        /// <returns>Compressed content</returns>
        public static byte[] Zip(byte[] byteArray)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzipOutput = new GZipStream(output, CompressionMode.Compress))
                {
                    gzipOutput.Write(byteArray, 0, byteArray.Length);
                    gzipOutput.Close();
                    return output.ToArray();
                }
            }
        }

        /// <summary>Uncompress Zip content </summary>
        /// <param name="byteArray">Zip bytes</param>
        /// <returns>original content</returns>
        public static byte[] UnZip(byte[] byteArray)
        {
            using (MemoryStream input = new MemoryStream(byteArray))
            {
                using (GZipStream gzipOutput = new GZipStream(input, CompressionMode.Decompress))
                {
                    using (MemoryStream outBuf = new MemoryStream())
                    {
                        int temp = -1;
                        while ((temp = gzipOutput.ReadByte()) != -1)
                        {
                            outBuf.WriteByte((byte)temp);
                        }

                        return outBuf.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Get Checksum value
        /// </summary>
        /// <returns></returns>
        public virtual string GetCheckSum()
        {
            return null;
        }
    }
}
