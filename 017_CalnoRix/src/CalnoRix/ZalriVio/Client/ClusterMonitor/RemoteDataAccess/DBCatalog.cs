/*
 * Maps schema names to record databases and offers a static check of a name against the fixed set
 * of known schema names. A null or empty name always stands for the Main schema. Both the lookups
 * and the check ignore letter case.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class DBCatalog
    {
        public const String MainSchema = "Main";
        public const String ClusterSchema = "Cluster";
        public const string CoordinatorSchema = "Coordinator";
        public const string BackupSchema = "BackupCoordinator";
        public const string LocalAggSchema = "Local Aggregation";
        public const string AssocFeed = "AssocFeed";        
        public const string Diagnostics = "Diagnostics";
        public const string CentralAggSchema = "Central Aggregation";
        public const string InformationSchema = "Information";
        public const string UserActivity = "Activity";
        public const string Metadata = "Metadata";
        public const string Runtime = "Runtime";
        public const string Config = "Config";
        /// <summary>
        /// This fixed set is used only by IsValidSchema. It is compared case-insensitively, so
        /// "cluster" and "CLUSTER" both match ClusterSchema.
        /// </summary>
        static private readonly HashSet<String> _schemaNames = new HashSet<String>(StringComparer.OrdinalIgnoreCase)
        {
            MainSchema,
            ClusterSchema,
            CoordinatorSchema,
            BackupSchema,
            LocalAggSchema,
            AssocFeed,
            Diagnostics,
            CentralAggSchema,
            InformationSchema,
            UserActivity,
            Metadata,
            Runtime,
            Config
        };

        /// <summary>
        /// Starts empty, and entries appear only through the indexer's setter, which accepts any
        /// name, not only those in _schemaNames.
        /// </summary>
        private Dictionary<String, IRecordsDB> _dbs = new Dictionary<string, IRecordsDB>(StringComparer.OrdinalIgnoreCase);
        public DBCatalog()
        {
        }

        /// <summary>
        /// A null or empty schema is read and written as Main. Because the getter uses TryGetValue,
        /// it returns null for a name that was never set instead of throwing.
        /// </summary>
        public IRecordsDB this[String schema]
        {
            get
            {
                IRecordsDB res;
                _dbs.TryGetValue(String.IsNullOrEmpty(schema) ? MainSchema : schema, out res);
                return res;
            }
            set
            {
                _dbs[String.IsNullOrEmpty(schema) ? MainSchema : schema] = value;
            }
        }

        /// <summary>
        /// Null or empty returns true, matching the indexer's fallback to Main; any other name must
        /// equal one of the constants above, ignoring case.
        /// </summary>
        public static Boolean IsValidSchema(String schemaName)
        {
            if (String.IsNullOrEmpty(schemaName)) return true;
            return _schemaNames.Contains(schemaName);
        }
    }
}
