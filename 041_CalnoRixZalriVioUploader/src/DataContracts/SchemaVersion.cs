/*
 * Defines serializable contracts that carry schema version details and request or return an
 * organization's schema descriptor. A SchemaVersion counts as empty when its Version is Guid.Empty
 * or its DBVersion is -1, and its Equals compares every field except ClusterKey.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class SchemaVersion
    {
        /// <summary>
        /// A new instance has Version Guid.Empty and DBVersion 0, so IsEmpty already reports true
        /// for it through the Guid check.
        /// </summary>
        public SchemaVersion()
        {
            this.ClusterName = "default";
        }

        [DataMember]
        public Guid Version { get; set; }
        [DataMember]
        public string ClusterName { get; set; }
        [DataMember]
        public int DBVersion { get; set; }
        [DataMember]
        public byte[] ClusterKey { get; set; }
        [DataMember]
        public bool IsEncrypted { get; set; }
        [DataMember]
        public string AppVersion { get; set; }
        /// <summary>
        /// Represents a non-initialized SchemaVersion
        /// </summary>
        public static SchemaVersion Empty { get { return new SchemaVersion() { DBVersion = -1 }; } }
        /// <summary>
        /// Either marker alone is enough, so an instance with a real Version but DBVersion -1, such
        /// as one built from Empty, still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return (this.Version == Guid.Empty) || (this.DBVersion == -1);
        }

        // Compares all properties except the cluster key
        public bool Equals(SchemaVersion schemaVersion)
        {
            // A null argument never matches, even when this instance is itself empty.
            if (schemaVersion == null)
                return false;

            if (schemaVersion.Version.CompareTo(this.Version) != 0)
                return false;

            // AppVersion and ClusterName compare ignoring case, so "Default" matches "default",
            // and two null values compare as equal.
            if (String.Compare(schemaVersion.AppVersion, this.AppVersion, true) != 0)
                return false;

            if (String.Compare(schemaVersion.ClusterName, this.ClusterName, true) != 0)
                return false;

            if (schemaVersion.DBVersion != this.DBVersion)
                return false;

            // ClusterKey is left out, so two instances with different keys can still be equal.
            if (schemaVersion.IsEncrypted != this.IsEncrypted)
                return false;

            return true;
        }
    }

    [DataContract]
    public class GetSchemaRequest : UploaderBaseRequest
    {
        [DataMember]
        public Guid OrgId { get; set; }
    }

    [DataContract]
    public class GetSchemaResponse : UploaderBaseResponse
    {
        [DataMember]
        public ZalriVioActivitySchemaDescriptor SchemaDescriptor { get; set; }
    }
}
