/*
 * Serializes 64-bit signed integers with BitConverter after Convert.ToInt64 and reads them back
 * from the given start offset. The field length is the fixed size for DbType.Int64 and does not
 * depend on the stream.
 */
using System;
using System.IO;
using System.Text;
using System.Data;


namespace CalnoRix.FSData
{
    class WTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.Int64);

        public WTI()
            : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToInt64(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToInt64(data, start);
        }
        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
