using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;
    /// <summary>
    /// Both filters are optional; null sends no filter.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class GetTriggerScriptsRequest
    {
        /// <summary>
        /// Friendly name of the script.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        /// Type of data to load.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public eEntityType? RecordType { get; set; }
    }
}
