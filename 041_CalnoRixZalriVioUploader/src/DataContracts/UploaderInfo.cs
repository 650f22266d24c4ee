/*
 * Uploader state returned inside UploaderBaseResponse. It records the last activity, chain and
 * ticket, the server clock and allowed time difference, the schema version, the file name pattern
 * and the ticket path. ToString flattens it into readable text. The internal ClusterKey and
 * IsEncrypted members forward to SchemaVersion, and UploaderBaseResponse exposes them in a
 * null-safe way.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract()]
    public class UploaderInfo
    {
        private const int DEFAULT_PACKAGE_INTERVAL_VALUE = 2;

        [DataMember()] public DateTime LastActivityTime { get; set; }

        [DataMember()] public Guid LastChainId { get; set; }

        [DataMember()] public int LastChainOrder { get; set; }

        [DataMember()] public Guid LastTicketId { get; set; }

        /// <summary>
        /// This is a public field rather than a property, but DataMember serializes it in the same
        /// way; the same holds for MaxTimeDifffernce and TicketPath.
        /// </summary>
        [DataMember()] public Int64 ServerUTCTimeTicks;

        [DataMember()] public Int32 MaxTimeDifffernce;

        [DataMember()] public Int32 LastErrorCode { get; set; }

        [DataMember()] public SchemaVersion SchemaVersion { get; set; }

        [DataMember()] public string FileNamePattern { get; set; }

        [DataMember()] public int DefaultPackageInterval { get; set; }

        [DataMember()] public string TicketPath;

        /// <summary>
        /// Schema values fall back to Guid.Empty, null or 0 when SchemaVersion is null, so
        /// formatting does not depend on a schema being present. The embedded \r\n splits the text
        /// across two lines.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Last Activity Time: {0} ,Last Chain Id: {1} , Last Chain Order: {2}, Last Ticket Id: {3}, LastErrorCode: {4}, Schema Version: {5}\r\n,Cluster Name: {6}, DBVersion: {7}, Application version: {8}, FileNamePattern: {9}.  TicketPath = {10}",
                this.LastActivityTime, this.LastChainId, this.LastChainOrder, this.LastTicketId, LastErrorCode,
                this.SchemaVersion?.Version ?? Guid.Empty, this.SchemaVersion?.ClusterName, this.SchemaVersion?.DBVersion ?? 0,
                this.SchemaVersion?.AppVersion, this.FileNamePattern, this.TicketPath);
        }

        /// <summary>
        /// Internal, so code outside the assembly reaches the key through
        /// UploaderBaseResponse.GetClusterKey; it returns null when SchemaVersion is null.
        /// </summary>
        internal byte[] ClusterKey()
        {
            if (this.SchemaVersion == null)
            {
                return null;
            }

            return this.SchemaVersion.ClusterKey;
        }

        internal bool IsEncrypted
        {
            get
            {
                if (this.SchemaVersion == null)
                {
                    return false;
                }

                return this.SchemaVersion.IsEncrypted;
            }
        }
    }
}
