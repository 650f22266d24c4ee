/*
 * Serializes Guids in their ToByteArray form, with the field length taken from the fixed size for
 * DbType.Guid. Reading builds a Guid from the whole data buffer.
 */
using System;
using System.IO;
using System.Data;



namespace CalnoRix.FSData
{
    class RTI : TypeSerializer
    {
        public RTI()
            : base()
        {
        }
        
        public override byte[] GetBytes(object obj, IContext context)
        {
            // A null value is written as Guid.Empty.
            if(obj == null)
            {
                Guid g = Guid.Empty;
                return g.ToByteArray();
            }
            return ((Guid)obj).ToByteArray();
        }

        public override int GetFieldLength(Stream stream, IContext context)
        {
            return SerializationFactory.GetFixedSize(DbType.Guid);
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return new Guid(data);
        }
    }
}
