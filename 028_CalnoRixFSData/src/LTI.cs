/*
 * Serializes strings either inline or through the context's catalog. Inline text is a 2-byte
 * length prefix that counts itself, followed by the encoded bytes. With a catalog, only the
 * WriteString result is stored, and it is read back as a 64-bit value for GetString.
 */
using System;
using System.IO;
using System.Text;



namespace CalnoRix.FSData
{
    class LTI : TypeSerializer
    {
        public LTI() : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            string str = Convert.ToString(obj);
            if (context.Catalog == null)
            {
                // The prefix is the total length: a 3-byte encoded string gives a prefix of 5.
                byte[] result = new byte[2 + context.Encoding.GetByteCount(str)];
                Array.Copy(BitConverter.GetBytes((ushort)result.Length), result, 2);
                Array.Copy(context.Encoding.GetBytes(str), 0, result, 2, result.Length - 2);
                return result;
            }
            else
            {
                return BitConverter.GetBytes(context.Catalog.WriteString(str));
            }
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            if (context.Catalog == null)
            {
                ushort len = BitConverter.ToUInt16(data, start);
                return context.Encoding.GetString(data, 2 + start, len - 2);
            }
            else
            {
                return context.Catalog.GetString(BitConverter.ToInt64(data, start));
            }
        }

        public override int GetFieldLength(Stream stream, IContext context)
        {
            // Inline lengths are peeked from the stream; otherwise the fixed string size applies.
            if (context.Catalog == null && stream != null)
            {
                return BitConverter.ToUInt16(Peek(stream, 2), 0);
            }
            else
            {
                return SerializationFactory.GetFixedSize(System.Data.DbType.String);
            }
        }
    }
}
