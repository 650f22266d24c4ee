using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    public class PerfDataUpdate : PropertyUpdate<PerfData>
    {
    }
}
