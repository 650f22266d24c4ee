/*
 * Data contract for a system configuration response that carries the quiesce mode flag and a
 * per-session connection limit.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    [DataContract]
    public class SystemConfigResponse
    {
        public SystemConfigResponse()
        {
            // Nothing to do
        }

        [DataMember(Name = "quiesceMode")]
        public bool QuiesceMode { get; set; }

        /// <summary>
        /// The limit is kept as a string, so callers must parse it before using it as a number.
        /// </summary>
        [DataMember(Name = "maxConnectionsAllowedPerSession")]
        public string MaxConnectionsAllowedPerSession { get; set; }
    }
}
