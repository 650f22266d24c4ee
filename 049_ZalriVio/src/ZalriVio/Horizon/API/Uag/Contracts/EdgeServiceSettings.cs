/*
 * Data contract for edge service settings that maps the JSON names enabled, blastEnabled and
 * maxActiveBlastSessions onto properties.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    [DataContract]
    public class EdgeServiceSettings
    {
        public EdgeServiceSettings()
        {
            // Nothing to do
        }

        [DataMember(Name = "enabled")]
        public bool Enabled { get; set; }

        [DataMember(Name = "blastEnabled")]
        public bool BlastIsEnabled { get; set; }

        [DataMember(Name = "maxActiveBlastSessions")]
        public int MaxActiveBlastSessions { get; set; }
    }
}
