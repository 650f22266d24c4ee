/*
 * Serializes unsigned 64-bit integers with BitConverter after Convert.ToUInt64 and reads them back
 * from the given start offset. The field length is the fixed size for DbType.UInt64 and ignores
 * the stream.
 */
using System;
using System.IO;
using System.Text;
using System.Data;



namespace CalnoRix.FSData
{
    class QTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.UInt64);

        public QTI() : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToUInt64(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToUInt64(data, start);
        }

        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
