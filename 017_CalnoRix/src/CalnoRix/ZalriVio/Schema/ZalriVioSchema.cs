using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// The set of tables a schema factory describes, with their secondary indexes, named
    /// associations (views) and top-consumer views. Looking up a table that is not there gives
    /// null.
    /// </summary>
    public class ZalriVioSchema
    {
        private readonly object locker = new object();
        private readonly Dictionary<string, ZalriVioTableSchema> tables = new Dictionary<string, ZalriVioTableSchema>();
        private readonly Dictionary<string, List<ZalriVioTableIndexDescriptor>> indexes = new Dictionary<string, List<ZalriVioTableIndexDescriptor>>();
        private readonly Dictionary<string, NamedAssociationDescriptor> associations = new Dictionary<string, NamedAssociationDescriptor>();
        private readonly Dictionary<string, TopDescriptor> topDescriptors = new Dictionary<string, TopDescriptor>();

        public ZalriVioSchema()
        {
        }

        public ZalriVioSchema(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public ZalriVioTableSchema this[string tableName]
        {
            get
            {
                ZalriVioTableSchema table;
                return TryGetTable(tableName, out table) ? table : null;
            }
        }

        /// <summary>
        /// The named field of the named table, or null when either is unknown.
        /// </summary>
        public ZalriVioFieldDescriptor this[string tableName, string fieldName]
        {
            get
            {
                ZalriVioTableSchema table = this[tableName];
                return table == null ? null : table[fieldName];
            }
        }

        public bool TryGetTable(string tableName, out ZalriVioTableSchema table)
        {
            table = null;
            if (tableName == null)
            {
                return false;
            }
            lock (locker)
            {
                return tables.TryGetValue(tableName, out table);
            }
        }

        /// <summary>
        /// Adds the table, or replaces the table of the same name.
        /// </summary>
        public void Add(ZalriVioTableSchema table)
        {
            lock (locker)
            {
                tables[table.Name] = table;
            }
        }

        public ICollection<ZalriVioTableSchema> Tables
        {
            get
            {
                lock (locker)
                {
                    return tables.Values.ToList();
                }
            }
        }

        public ICollection<string> TableNames
        {
            get
            {
                lock (locker)
                {
                    return tables.Keys.ToList();
                }
            }
        }

        public ICollection<string> Keys
        {
            get { return TableNames; }
        }

        /// <summary>
        /// The field of that table, or null when the table or the field is missing.
        /// </summary>
        public ZalriVioFieldDescriptor GetField(string tableName, string fieldName)
        {
            var table = this[tableName];
            return table == null ? null : table[fieldName];
        }

        /// <summary>
        /// Whether that table is known and has that field.
        /// </summary>
        public bool ContainsField(string tableName, string fieldName)
        {
            return GetField(tableName, fieldName) != null;
        }

        /// <summary>
        /// For each table, the column name of each header its columns are shown under (the column
        /// name itself when it has no header), keyed by table name and then by header.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetHeaderToColumnNameMapping()
        {
            var mapping = new Dictionary<string, Dictionary<string, string>>();
            foreach (var table in Tables)
            {
                var columns = new Dictionary<string, string>();
                foreach (var field in table.GetFields())
                {
                    columns[string.IsNullOrEmpty(field.Header) ? field.Name : field.Header] = field.Name;
                }
                mapping[table.Name] = columns;
            }
            return mapping;
        }

        /// <summary>
        /// Adds a secondary index; the indexed field is marked as indexed.
        /// </summary>
        public void AddIndex(ZalriVioTableIndexDescriptor index)
        {
            lock (locker)
            {
                List<ZalriVioTableIndexDescriptor> list;
                if (!indexes.TryGetValue(index.TableName, out list))
                {
                    indexes[index.TableName] = list = new List<ZalriVioTableIndexDescriptor>();
                }
                list.RemoveAll(i => i.FieldName == index.FieldName);
                list.Add(index);
            }
            var field = GetField(index.TableName, index.FieldName);
            if (field != null)
            {
                field.IsIndexed = true;
            }
        }

        /// <summary>
        /// The indexes of the table; an empty list when it has none.
        /// </summary>
        public List<ZalriVioTableIndexDescriptor> GetTableIndex(string tableName)
        {
            lock (locker)
            {
                List<ZalriVioTableIndexDescriptor> list;
                return tableName != null && indexes.TryGetValue(tableName, out list)
                    ? new List<ZalriVioTableIndexDescriptor>(list)
                    : new List<ZalriVioTableIndexDescriptor>();
            }
        }

        public bool TryGetIndex(ZalriVioFieldDescriptor field, out ZalriVioTableIndexDescriptor index)
        {
            index = GetTableIndex(field.TableName).FirstOrDefault(i => i.FieldName == field.Name);
            return index != null;
        }

        public void AddNamedAssoication(NamedAssociationDescriptor association)
        {
            lock (locker)
            {
                associations[association.Name] = association;
            }
        }

        public NamedAssociationDescriptor GetNamedAssoication(string name)
        {
            lock (locker)
            {
                NamedAssociationDescriptor association;
                return name != null && associations.TryGetValue(name, out association) ? association : null;
            }
        }

        public List<NamedAssociationDescriptor> GetNamedAssoications()
        {
            lock (locker)
            {
                return associations.Values.ToList();
            }
        }

        public void AddTopDescriptors(TopDescriptor descriptor)
        {
            lock (locker)
            {
                topDescriptors[descriptor.TargetTable] = descriptor;
            }
        }

        public Dictionary<string, TopDescriptor> GetTopDescriptors()
        {
            lock (locker)
            {
                return new Dictionary<string, TopDescriptor>(topDescriptors);
            }
        }

        /// <summary>
        /// The schema the factory built.
        /// </summary>
        public static ZalriVioSchema Current
        {
            get { return ZalriVioSchemaFactory.Schema; }
        }

        /// <summary>
        /// The fields of the table; an empty list when the table is unknown.
        /// </summary>
        public List<ZalriVioFieldDescriptor> GetFields(string tableName)
        {
            var table = this[tableName];
            return table == null ? new List<ZalriVioFieldDescriptor>() : table.GetFields();
        }

        /// <summary>
        /// Each entity kind that has a table of its own, with that table (the incidents' table of
        /// entities). One table per kind, so the map reads both ways.
        /// </summary>
        private static readonly Dictionary<eEntityType, string> entityTables = new Dictionary<eEntityType, string>
        {
            { eEntityType.Folder, "Folders" },
            { eEntityType.Machine, "Computers" },
            { eEntityType.Session, "Sessions" },
            { eEntityType.Process, "Processes" },
            { eEntityType.Service, "Services" },
            { eEntityType.Account, "Accounts" },
            { eEntityType.ProcessGroup, "ProcessGroups" },
            { eEntityType.Hosts, "Hosts" },
            { eEntityType.Datastore, "Datastores" },
            { eEntityType.DSHA, "Datastores on Hosts" },
            { eEntityType.VDisk, "vDisks" },
            { eEntityType.LogicalDisk, "LogicalDisks" },
            { eEntityType.FsLogixDisk, "FsLogixDisks" },
            { eEntityType.NetScaler, "NetScalers" },
            { eEntityType.LoadBalancer, "LoadBalancers" },
            { eEntityType.LBServiceGroup, "LBServiceGroups" },
            { eEntityType.LBService, "LBServices" },
            { eEntityType.Gateway, "Gateways" },
            { eEntityType.NIC, "NICs" },
            { eEntityType.STA, "STAs" },
            { eEntityType.CitrixLicensing, "Citrix Licenses" },
            { eEntityType.AvdHostPool, "AvdHostPools" },
            { eEntityType.AvdWorkspace, "AvdWorkspaces" },
            { eEntityType.AvdApplicationGroup, "AvdApplicationGroups" },
            { eEntityType.CitrixConnectionFailureLog, "CitrixConnectionFailureLog" },
            { eEntityType.CitrixConnections, "CitrixConnectionAttempts" },
            { eEntityType.RegistrationFailureEvents, "RegistrationFailureEvents" },
            { eEntityType.RegistrationFailureIncident, "RegistrationFailureIncidents" },
            { eEntityType.Uag, "UAGs" },
            { eEntityType.Gpu, "GPUs" },
            { eEntityType.VGpu, "vGPUs" },
        };

        /// <summary>
        /// Kinds whose records sit in another kind's table: a hypervisor is shown among the hosts.
        /// </summary>
        private static readonly Dictionary<eEntityType, string> sharedTables = new Dictionary<eEntityType, string>
        {
            { eEntityType.Hypervisor, "Hosts" },
        };

        private static readonly Dictionary<string, eEntityType> tableEntities =
            entityTables.ToDictionary(p => p.Value, p => p.Key);

        /// <summary>
        /// The table of the entity kind; null when the kind has no table of its own.
        /// </summary>
        public static string EntityTypeToTableName(eEntityType entityType)
        {
            string tableName;
            return entityTables.TryGetValue(entityType, out tableName) ? tableName : null;
        }

        /// <summary>
        /// The table that holds records of the kind, its own or the one it shares; null when none.
        /// </summary>
        public static string EntityTypeToAssociatedTableName(eEntityType entityType)
        {
            string tableName;
            return sharedTables.TryGetValue(entityType, out tableName) ? tableName : EntityTypeToTableName(entityType);
        }

        /// <summary>
        /// The entity kind whose own table this is; None for any other name.
        /// </summary>
        public static eEntityType TableNameToEntityType(string tableName)
        {
            eEntityType entityType;
            return tableName != null && tableEntities.TryGetValue(tableName, out entityType) ? entityType : eEntityType.None;
        }

        /// <summary>
        /// The display name of a table of the factory's schema; the name itself when the table is
        /// unknown or has no display name.
        /// </summary>
        public static string TableNameToTableDisplayName(string tableName)
        {
            var table = ZalriVioSchemaFactory.Schema?[tableName];
            return table?.DisplayName ?? tableName;
        }

        /// <summary>
        /// The header a column is shown under; the column name when it has none.
        /// </summary>
        public static string GetHeaderFromColumnName(string tableName, string columnName)
        {
            var field = ZalriVioSchemaFactory.Schema?.GetField(tableName, columnName);
            return string.IsNullOrEmpty(field?.Header) ? columnName : field.Header;
        }
    }
}
