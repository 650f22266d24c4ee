/*
 * Serializes unsigned 32-bit integers with BitConverter after Convert.ToUInt32 and reads them back
 * from the given start offset. Every field occupies the fixed size for DbType.UInt32, so the
 * stream is never read.
 */
using System;
using System.IO;
using System.Text;
using System.Data;



namespace CalnoRix.FSData
{
    class XTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.UInt32);
        public XTI()
            : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToUInt32(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToUInt32(data, start);
        }

        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
