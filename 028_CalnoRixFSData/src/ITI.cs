/*
 * Serializes byte arrays as a 2-byte unsigned length prefix followed by the data, and the prefix
 * counts its own two bytes. The field length is found by peeking that prefix from the stream.
 */
using System;
using System.IO;
using System.Text;

namespace CalnoRix.FSData
{
    class ITI : TypeSerializer
    {
        public ITI()
            : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            byte[] data = (byte[])obj;
            if (data == null || data.Length == 0)
            {
                // Null or empty input writes only a zero prefix.
                return new byte[2];
            }
            byte[] result = new byte[2 + data.Length];
            Array.Copy(BitConverter.GetBytes((ushort)result.Length), result, 2);
            Array.Copy(data, 0, result, 2, data.Length);
            return result;
        }

        public override int GetFieldLength(Stream stream, IContext context)
        {
            return BitConverter.ToUInt16(Peek(stream, 2), 0);
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            ushort length = BitConverter.ToUInt16(data, 0);
            // A prefix of 5 yields a 3-byte array; a prefix of 2 or less yields an empty one.
            if (length <= 2) { return new byte[0]; }
            byte[] result = new byte[length - 2];
            Array.Copy(data, 2, result, 0, result.Length);
            return result;
        }
    }
}
