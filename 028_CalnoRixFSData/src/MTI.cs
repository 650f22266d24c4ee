/*
 * Serializes booleans with BitConverter, writing Convert.ToBoolean of the value and reading from
 * the given start offset. The field length is always the fixed size for DbType.Boolean, so the
 * stream is never consulted.
 */
using System;
using System.IO;
using System.Text;
using System.Data;

namespace CalnoRix.FSData
{
    class MTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.Boolean);

        public MTI()
            : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToBoolean(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToBoolean(data, start);
        }
        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
