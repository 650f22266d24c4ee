/*
 * Serializes double-precision numbers with BitConverter in the platform's byte order and reads
 * from the given start offset. The field length is the fixed size for DbType.Double, whatever
 * stream is passed in.
 */
using System;
using System.IO;
using System.Text;
using System.Data;


namespace CalnoRix.FSData
{
    class NTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.Double);

        public NTI()
            : base()

        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToDouble(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToDouble(data, start);
        }
        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
