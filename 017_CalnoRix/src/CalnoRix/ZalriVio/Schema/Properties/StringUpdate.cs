using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    public class StringUpdate : PropertyUpdate<string>
    {
    }
}
