/*
 * Base WCF request holding the fields common to uploader calls: master identifier, database name,
 * app version, schema version and client clock ticks.
 */
using CalnoRix.ZalriVio.MasterService.Contracts;
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract()]
    public class UploaderBaseRequest
    {
        [DataMember()] public MasterIdentifier Identifier { get; set; }

        [DataMember()] public string DBFriendlyName { get; set; }

        [Obsolete] [DataMember()] public string ClusterName { get; set; } //not in use anymore, but still kept for compatibility

        [DataMember()] public string AppVersion { get; set; }

        [DataMember()] public SchemaVersion Version { get; set; }

        [DataMember()] public Int64 ClientTimeTicks { get; set; }

        /// <summary>
        /// This is not a DataMember, so it is computed on each side rather than sent. When Version
        /// is null it yields -1, so a request without a schema gives dbVersion -1.
        /// </summary>
        public int dbVersion => Version?.DBVersion ?? -1;
    }
}
