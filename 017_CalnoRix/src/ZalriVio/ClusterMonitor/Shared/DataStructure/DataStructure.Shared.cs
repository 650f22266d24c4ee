/*
 * Three constant-only classes hold fixed string keys: cluster data model names, field and table
 * info attribute names, and lowercase template codes. Callers use these constants instead of
 * repeating literals. Because const values are copied into calling code at compile time, a changed
 * value reaches other assemblies only after they are rebuilt.
 */
namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    public class ClusterModels
    {
        public const string Nodes = "Nodes";
        public const string RoleAssignment = "RoleAssignment";
        public const string Partition = "Partition";
        public const string PartitionToRecord = "PartitionToRecord";
        public const string FolderStats = "FolderStats";
        public const string IndexPartitions = "IndexPartitions";
        public const string LicenseCache = "LicenseCache";
        public const string LicenseRestrictions = "LicenseRestrictions";        
        /// <summary>
        /// The value differs from the member name, so any key matching must use the constant's
        /// value and not its identifier. The same holds for AssocMatchStats,
        /// RoleTransitionsDiganostic, ErrorsDiagnostic and DiagnosticSummary.
        /// </summary>
        public const string RemoteAppUsage = "RemoteAppUsageStats";
        public const string AssociationFeedStats = "AssociationFeedStats";
        public const string AssocMatchStats = "AssociationMatchStats";
        public const string ServicesStats = "ServicesStats";
        public const string Resources = "Resources"; 
        public const string RoleTransitionsDiganostic = "RoleTransitions";
        public const string ErrorsDiagnostic = "Errors";
        public const string DiagnosticSummary = "Summary";
        public const string MatchTransactionsDetails = "MatchTransactionsDetails";
    }

    public class InfoModels
    {
        // INFO        
        public const string FieldName = "FieldName";
        public const string FieldType = "FieldType";
        public const string FieldHeader = "FieldHeader";
        /// <summary>
        /// The value is "FieldDescription", not the shorter member name.
        /// </summary>
        public const string FieldDesc = "FieldDescription";
        public const string FieldSchemaRole = "FieldSchemaRole";
        public const string FieldCounter = "FieldCounter";
        public const string TableName = "TableName";
        public const string SchemaName = "SchemaName";
        public const string IsHidden = "IsHidden";
    }

    /// <summary>
    /// Every code is lowercase, so an ordinal comparison against input such as "Coordinator" fails
    /// unless that input is lowercased first.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class TemplateCodes
    {
        public const string COORDINATOR = "coordinator";
        public const string DATANODE = "datanode";
        public const string BACKUP_COORDINATOR = "backupcoordinator";
        public const string ALL = "all";
        public const string FOLDERAGG = "folderagg";
        public const string MONITORING = "monitoring";
        public const string MANAGEMENT = "management";
        public const string VIEWNODE = "viewnode";
        public const string MONITORING_ONLY = "monitoring_only";
        public const string INDEXING_ONLY = "indexing_only";
        public const string BROKER_ONLY = "broker_only";
    }
}
