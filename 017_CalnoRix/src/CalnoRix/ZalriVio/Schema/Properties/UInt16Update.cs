using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    public class UInt16Update : PropertyUpdate<ushort?>
    {
    }
}
