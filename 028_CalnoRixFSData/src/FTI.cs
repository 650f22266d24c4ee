/*
 * Serializes DateTime values as the 8-byte tick count from BitConverter. Values are converted to
 * universal time on write, and a DateTime is rebuilt from those ticks on read; every field has the
 * same fixed size.
 */
using System;
using System.IO;
using System.Text;
using System.Data;


namespace CalnoRix.FSData
{
    class FTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.DateTime);

        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        public FTI() : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(ToUTC(obj).Ticks);
        }

        private DateTime ToUTC(object obj)
        {
            DateTime d = Convert.ToDateTime(obj);
            // Any date with a year below 1800 is stored as the Unix epoch instead of being
            // converted.
            if (d.Year < 1800)
            {
                return UnixEpoch;
            }
            return d.ToUniversalTime();
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return new DateTime(BitConverter.ToInt64(data, start));
        }
        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
