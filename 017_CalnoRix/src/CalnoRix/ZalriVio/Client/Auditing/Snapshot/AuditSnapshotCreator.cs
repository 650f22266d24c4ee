/*
 * Builds an in-memory snapshot of every record in the records database except folder records,
 * grouped by entity type. Each record is converted to a JObject that holds all of its properties.
 * Entities whose JSON carries no EntityType value are left out. Each call starts from an empty
 * SnapshotModel.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Auditing.Snapshot
{
    //Create the whole graph of all entities we have
    public class AuditSnapshotCreator : IAuditSnapshotCreator
    {
        #region Fields
        private readonly IRecordsDB m_recordsDb;
        private readonly IRelatedEntitiesProvider m_relatedEntitiesProvider;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor
        public AuditSnapshotCreator(IRecordsDB recordsDb, IRelatedEntitiesProvider entityProvider)
        {
            m_recordsDb = recordsDb;
            m_relatedEntitiesProvider = entityProvider;
        }
        #endregion

        #region Interface implementation
        public SnapshotModel CreateSnapshot()
        {
            var snapshot = new SnapshotModel();

            // Folder records are filtered out before any conversion, so they never reach the
            // snapshot.
            var records = m_recordsDb.GetAllRecords().Where(candidate => !(candidate is paFolderRecord));
            foreach (var record in records)
            {
                var recordData = record.GetRecordData(true);
                //get all the entity properties
                var jsonConverter = new QueryJsonConverter();
                // The query names every property key of the record, so the mapped JSON covers all
                // of the record's fields.
                var query = new QueryParams
                {
                    Fields = record.Properties.Select(property => new QueryFieldsParams()
                    {
                        FieldName = property.Key
                    }).ToArray()
                };

                // Enums come out translated, and counters use the FlatAgg and AggMinMax options.
                var entityProperties = jsonConverter.Map(recordData, query, new QueryJsonOptions() {counters = new CounterQueryOptions() { FlatAgg = true },translateEnums = true},
                    CounterOptionsFlag.AggMinMax);

                // The JSON key comes from the schema property's name, so renaming that property
                // changes the key looked up. A missing key or null value makes entityType null,
                // and the record is skipped.
                var entityType = entityProperties.GetValue(nameof(AuditSnapshotEntitySchema.EntityType))?.ToObject<eEntityType?>();
                if (entityType.HasValue)
                {
                    if (!snapshot.Snapshot.ContainsKey(entityType.Value))
                    {
                        // Each type's set is created the first time that type is seen, so types
                        // with no entities never appear as keys.
                        snapshot.Snapshot[entityType.Value] = new HashSet<JObject>();
                    }
                    snapshot.Snapshot[entityType.Value].Add(entityProperties);
                }
            }
            return snapshot;
        }
        #endregion
    }

    //Helper classes ===========================================================
    public class SnapshotModel
    {
        public Dictionary<eEntityType, HashSet<JObject>> Snapshot = new Dictionary<eEntityType, HashSet<JObject>>();
    }

    public class AuditSnapshotEntitySchema
    {

        //Only client relevant data (not everything)
        public string EntityType { get; set; }
        /// <summary>
        /// Links holds the same schema type, so linked entities can nest to any depth.
        /// </summary>
        public AuditSnapshotEntitySchema[] Links { get; set; }
    }
    //=========================================================================== helpers classes

}
