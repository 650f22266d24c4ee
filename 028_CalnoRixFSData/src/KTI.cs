/*
 * Serializes 16-bit signed integers with BitConverter in the platform's byte order and reads them
 * back from the given start offset. The field length is the fixed size for DbType.Int16, whatever
 * the stream holds.
 */
using System;
using System.IO;
using System.Text;
using System.Data;


namespace CalnoRix.FSData
{
    class KTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.Int16);
        public KTI() : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToInt16(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToInt16(data, start);
        }
        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
