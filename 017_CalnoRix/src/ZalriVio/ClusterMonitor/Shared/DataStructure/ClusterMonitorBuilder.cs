/*
 * Builds the in-memory record databases behind a monitor cluster and fills one of them with a
 * catalogue of the others. BuildStructure drives the order of work. CreateCustomSchema returns a
 * map of named schema providers, and DBFromSchema wraps each one in a RecordsDB that uses the
 * builder's single task factory. The resulting databases are copied into a new MonitorCluster's
 * DBCatalog, and CreateInfoRecord then walks the stored _dbs map and ZalriVioSchema.Current to
 * insert Fields, Schemas and Tables rows into the "Information" database. Most Create*Schema
 * methods are virtual so a subclass can replace one database's layout, while the private Build*
 * helpers each append a table, and sometimes its indexes, to a provider.
 */
using ZalriVio.ClusterMonitor.Shared;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Instructions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.Dependecies;
using CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema;
using CalnoRix.ZalriVio.Client.Records.DB.VirtualTables;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions.Redis;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.CustomTypes;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;
using CalnoRix.ZalriVio.Schema.Modules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    /// <summary>
    /// Holds the shared task factory, the database map from the last BuildStructure call and two
    /// lists of table/schema pairs that CreateInfoRecord keeps adding to. That state makes one
    /// builder instance stateful across calls rather than a pure factory.
    /// </summary>
    public class ClusterMonitorBuilder
    {
        /// <summary>
        /// One logger for all instances; in this class it is written to only when CreateInfoRecord
        /// catches an exception.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ClusterMonitorBuilder));

        /// <summary>
        /// Backing field for NumberOfNodes; the property reads and writes it directly with no
        /// validation.
        /// </summary>
        private int _numberOfNodes;

        /// <summary>
        /// Passed as the last argument to every RecordsDB created by DBFromSchema, so all databases
        /// built by one builder run their work on the same partitioned task factory.
        /// </summary>
        private IPartitionedTaskFactory<Guid> _taskFactory;
        /// <summary>
        /// Assigned in BuildStructure and iterated by CreateInfoRecord, so CreateInfoRecord depends
        /// on BuildStructure having run first on the same instance.
        /// </summary>
        private Dictionary<string, IRecordsDB> _dbs;

        public string LocalName { get; set; }
        public string LocalAddress { get; set; }
        public string LocalTemplate { get; set; }
        public string LocalVersion { get; set; }
        public string LocalNodeId { get; set; }
        public int NumberOfNodes
        {
            get { return _numberOfNodes; }
            set { _numberOfNodes = value; }
        }

        /// <summary>
        /// Handed to the MonitorCluster constructor in BuildStructure, so it has to be set before
        /// BuildStructure is called for the cluster to receive it.
        /// </summary>
        public IServiceFactory ServiceFactory { get; set; }
        public IWebSocketChannelManager WebSocketChannelManager { get; set; }

        /// <summary>
        /// Entries have the form "TableName,DatabaseKey", for example "Nodes,Coordinator".
        /// CreateInfoRecord adds each pair once (guarded by Contains) and later splits each entry
        /// on ',' to write one Tables row. The list is never cleared, so pairs from earlier calls
        /// stay in it.
        /// </summary>
        private List<string> _schemas_tables;
        /// <summary>
        /// Same "TableName,SchemaName" format as _schemas_tables, but filled only from
        /// ZalriVioSchema.Current, whose name goes in the second part instead of a database key.
        /// </summary>
        private List<string> _main_schemas_tables;
        /// <summary>
        /// The pool argument is optional; passing one lets several builders, or a caller and a
        /// builder, share the same task factory for all databases created here.
        /// </summary>
        public ClusterMonitorBuilder(IPartitionedTaskFactory<Guid> pool = null)
        {
            if (pool != null)
            {
                _taskFactory = pool;
            }
            else
            {
                // Without an injected factory the builder creates its own pool named "Cluster",
                // passing the remaining constructor arguments as written.
                _taskFactory = new PartitionedThreadPool<Guid>(false, "Cluster", null, 2);
            }
            // Both lists start empty for each builder and only ever grow during CreateInfoRecord.
            _schemas_tables = new List<string>();
            _main_schemas_tables = new List<string>();
        }

        /// <summary>
        /// Build the cluster structure from scratch
        /// </summary>
        /// <returns></returns>
        public virtual MonitorCluster BuildStructure()
        {
            // Keys in this map become database names and DBCatalog keys, so BuildStructure relies
            // on the keys "Cluster", "Diagnostics" and "Information" being present.
            Dictionary<string, ISchemaProvider> _dbSchemaProviders = CreateCustomSchema();

            // Each schema provider gets its own RecordsDB, named after its key. "Cluster",
            // "Coordinator" and "BackupCoordinator" share one provider instance, yet the result is
            // three separate databases named after their keys. The map is stored in _dbs for
            // CreateInfoRecord to walk.
            _dbs = _dbSchemaProviders.ToDictionary(x => x.Key, c => DBFromSchema(c.Value, c.Key));

            // The indexer throws KeyNotFoundException if an override of CreateCustomSchema drops
            // the "Cluster" key, so the cluster is never constructed without this database.
            IRecordsDB clusterRecordsDB = _dbs["Cluster"];

            MonitorCluster newCluster = new MonitorCluster(clusterRecordsDB, this.ServiceFactory);

            // Copies every database, including the "Cluster" one already passed to the
            // constructor, into the cluster's catalog under the same key. An entry the constructor
            // may have placed under the same key is overwritten.
            _dbs.ForEach(c =>
            {
                newCluster.DBCatalog[c.Key] = c.Value;
            });

            // Depends on the catalog filled just above; if "Diagnostics" were missing, the
            // DBCatalog lookup would fail before the diagnostics object is created.
            newCluster.Diagnostics = new ClusterDiagnostic(newCluster, newCluster.DBCatalog["Diagnostics"]);

            // Runs after the catalog is complete, so the Information database ends up describing
            // every database in _dbs, its own Fields, Tables, Schemas and IndexPartitions tables
            // included.
            paRecord infoRecord = CreateInfoRecord(_dbs["Information"]);


            return newCluster;
        }

        /// <summary>
        /// Inserts catalogue rows into recordsDB in four passes. The first writes a Fields row per
        /// field and a Schemas row per database key in _dbs. The second writes Fields rows for
        /// ZalriVioSchema.Current. The last two write Tables rows from the two pair lists. Each row
        /// gets a new GUID string as its id. An exception in any pass is logged and swallowed, and
        /// rows inserted before the failure are kept.
        /// </summary>
        public paRecord CreateInfoRecord(IRecordsDB recordsDB)
        {
            // Reassigned for every row that goes through info, so after a full run it holds the
            // accessor of the last Tables row written; that accessor's record is what the method
            // returns.
            InfoAccessor info = null;
            try
            {
                // Databases are visited in dictionary enumeration order. Cluster, Coordinator and
                // BackupCoordinator share one provider, so the same tables are described once for
                // each of those three keys.
                foreach (var d in _dbs)
                {
                    foreach (var t in d.Value.schemaProvider.Tables)
                    {
                        // The key combines table and database, for example "Nodes,Cluster" and
                        // "Nodes,Coordinator", so a table shared by several databases gets one
                        // Tables row per database. A repeated call adds no duplicates to the list
                        // but still inserts new Fields and Schemas rows.
                        if (!_schemas_tables.Contains(t.Name + "," + d.Key))
                        {
                            _schemas_tables.Add(t.Name + "," + d.Key);
                        }
                        // Enumerating a table yields key/value pairs, with the field name as Key
                        // and its field schema as Value; each field becomes one row in the
                        // "Fields" table.
                        foreach (var f in t)
                        {
                            Guid id = Guid.NewGuid();
                            // A fresh GUID per field means two calls over the same schema produce
                            // separate rows rather than updates.
                            info = new InfoAccessor(id.ToString(), "Fields", recordsDB);
                            info.Name = f.Key;
                            // Stores only the column type's short Name (for example "String" for
                            // System.String), not the full type name.
                            info.Type = f.Value.ColumnType.Name;
                            info.Header = f.Value.Header;
                            info.Desc = f.Value.Description;
                            // The role enum is written as its ToString text, so combined flags
                            // appear as the enum's formatted list of names.
                            info.SchemaRole = f.Value.SchemaRole.ToString();
                            // Fills Counter from the field's settings; when none of the recognised
                            // settings keys is present, Counter stays unset for this row.
                            updatInfoCounter(f.Value.Settings, info);
                            info.TableName = t.Name;
                            info.SchemaName = d.Key;

                            // GetDirtyData returns the values set on the accessor, which are then
                            // inserted as one row.
                            recordsDB.Insert(info.GetDirtyData());
                        }
                    }
                    // One Schemas row per database key, written after that database's field rows,
                    // with its own GUID id.
                    Guid idd = Guid.NewGuid();
                    var tInfo = new InfoAccessor(idd.ToString(), "Schemas", recordsDB);
                    tInfo.SchemaName = d.Key;
                    tInfo.SchemaName = d.Key;
                    recordsDB.Insert(tInfo.GetDirtyData());

                }

                // Describes the global schema's tables. Unlike the database rows above, these rows
                // also set IsHidden, taken from each field's InternalProperty.
                foreach (var t in ZalriVioSchema.Current.Tables)
                {
                    foreach (var f in t)
                    {
                        Guid idd = Guid.NewGuid();
                        info = new InfoAccessor(idd.ToString(), "Fields", recordsDB);
                        string[] tabss;

                        foreach (var tabs in _schemas_tables)
                        {
                            tabss = tabs.Split(new char[] { ',' });
                            if (tabss[0] == t.Name)
                            {
                                break;
                            }
                        }
                        // Main schema tables go into a separate list, so their Tables rows carry
                        // ZalriVioSchema.Current.Name rather than one of the database keys.
                        if (!_main_schemas_tables.Contains(t.Name + "," + ZalriVioSchema.Current.Name))
                        {
                            _main_schemas_tables.Add(t.Name + "," + ZalriVioSchema.Current.Name);
                        }
                        // Same column mapping as the database pass above, with SchemaName set to
                        // the global schema's name instead of a database key.
                        info.Name = f.Key;
                        info.Type = f.Value.ColumnType.Name;
                        info.Header = f.Value.Header;
                        info.Desc = f.Value.Description;
                        info.SchemaRole = f.Value.SchemaRole.ToString();
                        updatInfoCounter(f.Value.Settings, info);
                        info.TableName = t.Name;
                        info.SchemaName = ZalriVioSchema.Current.Name;
                        // Stored as text (the ToString of InternalProperty), in line with the
                        // other string-valued info columns.
                        info.IsHidden = f.Value.InternalProperty.ToString();
                        recordsDB.Insert(info.GetDirtyData());
                    }
                }

                // Turns each pair back into a Tables row: "Nodes,Coordinator" splits into tabs[0]
                // = "Nodes" and tabs[1] = "Coordinator". Since the list keeps entries from earlier
                // calls, a second call inserts these rows again with new ids.
                foreach (var t in _schemas_tables)
                {
                    Guid idd = Guid.NewGuid();
                    info = new InfoAccessor(idd.ToString(), "Tables", recordsDB);
                    string[] tabs;
                    tabs = t.Split(new char[] { ',' });
                    info.TableName = tabs[0];
                    info.SchemaName = tabs[1];

                    recordsDB.Insert(info.GetDirtyData());
                }

                // Same split as above for the global schema pairs. These rows are written last, so
                // when this list is non-empty the last of them is the one whose record the method
                // returns.
                foreach (var md in _main_schemas_tables)
                {
                    Guid idd = Guid.NewGuid();
                    info = new InfoAccessor(idd.ToString(), "Tables", recordsDB);
                    string[] v;
                    v = md.Split(new char[] { ',' });
                    info.TableName = v[0];
                    info.SchemaName = v[1];

                    recordsDB.Insert(info.GetDirtyData());
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, without the stack trace. Execution
                // continues to the return below with whatever info was last assigned.
                log.Error("Exception occured while filling Info schema data, ex.Message = " + ex.Message);
            }

            // Returns the record of the last row written, not a summary of all inserts.
            var rrr = info.GetRecord();

            return rrr;
        }

        /// <summary>
        /// Walks every key in the field's settings and, for each key it recognises, overwrites
        /// info.Counter with a value taken from that settings object. If a field carries two
        /// recognised keys, the one visited last in Keys order decides the result. Keys not listed
        /// in the switch are ignored. Each case casts with 'as', so the object stored under a key
        /// must be of the matching type or the member access throws, ending the CreateInfoRecord
        /// pass through its catch.
        /// </summary>
        public void updatInfoCounter(FieldSettings settings, InfoAccessor info)
        {
            foreach (var item in settings.Keys)
            {
                switch (item)
                {
                    case "vSpherePerfDataMapping":
                        // For this settings type, Counter holds its CounterFormat.
                        info.Counter = (settings["vSpherePerfDataMapping"] as vSpherePerfDataMapping).CounterFormat;
                        break;
                    case "CounterDescriptor":
                        info.Counter = (settings["CounterDescriptor"] as CounterDescriptor).CounterName;
                        break;
                    case "PSScriptModuleSettings":
                        // For this settings type, Counter holds the whole ScriptBody text, which
                        // can be much longer than a counter name.
                        info.Counter = (settings["PSScriptModuleSettings"] as PSScriptModuleSettings).ScriptBody;
                        break;
                    case "PerformanceCounterModuleSettings":
                        info.Counter = (settings["PerformanceCounterModuleSettings"] as PerformanceCounterModuleSettings).CounterName;
                        break;
                    case "ActivityCacheFieldSettings":
                        // This case and the FilterEditorInfo case store the object's ToString
                        // output, so the text depends on how each type formats itself.
                        info.Counter = (settings["ActivityCacheFieldSettings"] as ActivityCacheFieldSettings).ToString();
                        break;
                    // Recognised but leaves Counter as it was, so the value set by any earlier key
                    // remains.
                    case "ScoringUpdateConfiguration":
                        break;
                    case "FilterEditorInfo":
                        info.Counter = (settings["FilterEditorInfo"] as FilterEditorInfo).ToString();
                        break;
                    case "CounterUpdateBehavior":
                        // Uses the ConfigurableSeverityLevelCounterName of the update behaviour as
                        // the counter text.
                        info.Counter = (settings["CounterUpdateBehavior"] as CounterUpdateBehavior).ConfigurableSeverityLevelCounterName;
                        break;
                }
            }
        }
        /// <summary>
        /// CreateInfoSchema
        /// </summary>
        /// <returns></returns>
        public virtual ISchemaProvider CreateInfoSchema()
        {
            ExtensibleSchemaProvider infoSchema = new ExtensibleSchemaProvider("Information");

            //Creating Fields Table
            ZalriVioTableBuilder fieldsTableInfo = new ZalriVioTableBuilder();
            fieldsTableInfo.TableName = "Fields";
            // The five-argument AppendField calls chain on the same builder; the chain result is
            // kept in a local that is not read again.
            ZalriVioTableBuilder fieldsTableInfoFields = fieldsTableInfo.AppendField("FieldName", null, null, null, SchemaRole.None)
                .AppendField("FieldType", null, null, null, SchemaRole.None)
                .AppendField("FieldHeader", null, null, null, SchemaRole.None)
                .AppendField("FieldDescription", null, null, null, SchemaRole.None)
                .AppendField("FieldSchemaRole", null, null, null, SchemaRole.None)
                .AppendField("FieldCounter", null, null, null, SchemaRole.None)
                .AppendField("TableName", null, null, null, SchemaRole.None)
                .AppendField("SchemaName", null, null, null, SchemaRole.None)
                .AppendField("IsHidden", null, null, null, SchemaRole.None);

            infoSchema.AddTable(fieldsTableInfo.Table);

            //Creating Tables Table
            ZalriVioTableBuilder tablesTableInfo = new ZalriVioTableBuilder();
            tablesTableInfo.TableName = "Tables";
            // Two columns: the table name and the name of the database or global schema it belongs
            // to, matching the pairs split in CreateInfoRecord.
            ZalriVioTableBuilder tableTableInfoFields = tablesTableInfo.AppendField("TableName", null, null, null, SchemaRole.None)
           .AppendField("SchemaName", null, null, null, SchemaRole.None);

            infoSchema.AddTable(tablesTableInfo.Table);

            //Creating Schema Table
            ZalriVioTableBuilder schemasTableInfo = new ZalriVioTableBuilder();
            schemasTableInfo.TableName = "Schemas";
            ZalriVioTableBuilder schemasTableInfoFields = schemasTableInfo.AppendField("SchemaName", null, null, null, SchemaRole.None)
           .AppendField("SchemaName", null, null, null, SchemaRole.None);

            infoSchema.AddTable(schemasTableInfo.Table);

            // Adds the same IndexPartitions table (with its SiteId index) that CreateDbSchema
            // gives the Cluster schema; each call builds a new table object.
            BuildIndexPartitionsSchema(infoSchema);

            return infoSchema;
        }

        /// <summary>
        /// Builds the "MonitorMetrics" table: ObjectGuid is the primary key, and the rest are typed
        /// columns with a header and description. Counts and measurements use PerfData, timestamps
        /// use DateTime, flags use bool, and CPU speed and cores use int. A new builder runs on
        /// each call, so the Local and Central aggregation schemas each get their own table object
        /// with the same layout.
        /// </summary>
        private ZalriVioTableSchema BuildMonitorMetricsSchema1()
        {
            ZalriVioTableBuilder monitorMetricsTable = new ZalriVioTableBuilder();
            monitorMetricsTable.TableName = "MonitorMetrics";

            // The only column with a key role in this table; its type argument is null, like
            // ObjectGuid in the cluster tables.
            ZalriVioTableBuilder monitorMetricsTable_ObjectGuid = monitorMetricsTable.AppendField("ObjectGuid", null, null, null, SchemaRole.PrimaryKey);
            ZalriVioTableBuilder monitorMetricsTable_Name = monitorMetricsTable.AppendField("sName", typeof(string), "Computer Name", "Computer Name", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_SiteID = monitorMetricsTable.AppendField("SiteID", typeof(string), "Site ID", "The Site ID the monitor belongs to", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorStatus = monitorMetricsTable.AppendField("MonitorStatus", typeof(string), "Monitor Status", "Monitor Status", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorStartTime = monitorMetricsTable.AppendField("MonitorStartTime", typeof(DateTime), "Monitor Start Time", "Monitor Start Time", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedInboundAgents = monitorMetricsTable.AppendField("ConnectedInboundAgents", typeof(PerfData), "Connected Agents", "Number of inbound agents connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedOutboundAgents = monitorMetricsTable.AppendField("ConnectedOutboundAgents", typeof(PerfData), "Connected Outbound Agents", "Number of outbound agents connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedOutboundExtensions = monitorMetricsTable.AppendField("ConnectedOutboundExtensions", typeof(PerfData), "Connected Outbound Extensions", "Number of outbound extensions connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedHypervisors = monitorMetricsTable.AppendField("ConnectedHypervisors", typeof(PerfData), "Connected Hypervisors", "Number of hypervisors connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedEUCSites = monitorMetricsTable.AppendField("ConnectedEUCSites", typeof(PerfData), "Connected EUC Sites", "Number of EUC sites connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedClouds = monitorMetricsTable.AppendField("ConnectedClouds", typeof(PerfData), "Connected Cloud Connections", "Number of cloud instances connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedNetScalers = monitorMetricsTable.AppendField("ConnectedNetScalers", typeof(PerfData), "Connected NetScaler Appliances", "Number of NetScaler appliances connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedResources = monitorMetricsTable.AppendField("ConnectedResources", typeof(PerfData), "Connected Resources", "Number of all resources connected to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorVersion = monitorMetricsTable.AppendField("MonitorVersion", typeof(string), "Monitor Version", "Monitor Version", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ConnectedToConfiguration = monitorMetricsTable.AppendField("ConnectedToConfiguration", typeof(bool), "Connected To Configuration", "Is the monitor conncted to the configuration service", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_UploaderConnected = monitorMetricsTable.AppendField("UploaderConnected", typeof(bool), "Connected to Uploader Services", "Indicates if the monitor is connected to the backend uploader services", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_LastInsightsUpload = monitorMetricsTable.AppendField("LastInsightsUpload", typeof(DateTime), "Last Insights Upload Attempt (UTC)", "Timestamp of the last successful Insights upload", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_LastStreamingUpload = monitorMetricsTable.AppendField("LastStreamingUpload", typeof(DateTime), "Last Succeeded Streaming Upload (UTC)", "Timestamp of the last successful Streaming upload", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_DataCollectionInterval = monitorMetricsTable.AppendField("DataCollectionInterval", typeof(PerfData), "Data Collection Interval", "Shows how long it took for the monitor to collect data from all its connected data sources", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_AverageDataCollectionInterval = monitorMetricsTable.AppendField("AverageDataCollectionInterval", typeof(PerfData), "Average Data Collection Duration in Last Hour", "Shows the average data collection interval from all monitors in this site (in seconds)", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MaxDataCollectionInterval = monitorMetricsTable.AppendField("MaxDataCollectionInterval", typeof(PerfData), "Average Data Collection Duration in Last Hour", "Shows the maximum data collection interval from all monitors in this site (in seconds)", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorTemplate = monitorMetricsTable.AppendField("MonitorTemplate", typeof(string), "Monitor Template", "Monitor Template", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_Capacity = monitorMetricsTable.AppendField("Capacity", typeof(PerfData), "Capacity", "Current capacity set for this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_CapacityUsage = monitorMetricsTable.AppendField("CapacityUsage", typeof(PerfData), "Used Capacity %", "Shows how much capacity this monitor is currently using", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_WeightUsageInbound = monitorMetricsTable.AppendField("WeightUsageInbound", typeof(PerfData), "Weight Usage Inbound", "Shows the weight usage of all agents and data collectors that have inbound connectivity enabled", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_WeightUsageOutbound = monitorMetricsTable.AppendField("WeightUsageOutbound", typeof(PerfData), "Weight Usage Outbound", "Shows the weight usage of all agents that are marked as outbound ready ", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MemoryUsage = monitorMetricsTable.AppendField("MemoryUsage", typeof(PerfData), "Memory Used", "Memory utilization percentage", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorRoles = monitorMetricsTable.AppendField("MonitorRoles", typeof(string), "Monitor Roles", "Monitor roles that this monitor currently holds", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorErrors = monitorMetricsTable.AppendField("MonitorErrors", typeof(string), "Monitor Errors", "Errors reported by this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ActionsQueueSize = monitorMetricsTable.AppendField("ActionsQueueSize", typeof(PerfData), "Actions Queue Size", "Number of automated actions that are waiting in the monitor's queue", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_IsAlignedWithMaster = monitorMetricsTable.AppendField("IsAlignedWithMaster", typeof(bool), "Is Aligned With Master", "Indicates if this monitor is aligned with the master", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_ClusterMembershipState = monitorMetricsTable.AppendField("ClusterMembershipState", typeof(string), "Cluster Membership State", "Shows the current membership state of this monitor within the cluster", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_SiteName = monitorMetricsTable.AppendField("SiteName", typeof(string), "Site Name", "The name of the site the monitor belongs to", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_LastSeen = monitorMetricsTable.AppendField("LastSeen", typeof(DateTime), "Last Seen by Monitor Manager", "When was this monitor last seen by the monitor that holds the manager role", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorCPU = monitorMetricsTable.AppendField("MonitorCPU", typeof(PerfData), "Monitor CPU", "Monitor CPU", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_LastCredentialsFetch = monitorMetricsTable.AppendField("LastCredentialsFetch", typeof(DateTime), " Last Credentials Synchronization", "Timestamp indicating when this monitor last synchronized its credentials", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_IsConfigurationServiceAccessible = monitorMetricsTable.AppendField("IsConfigurationServiceAccessible", typeof(bool), "Is Configuration Service Accessible", "Is Configuration Service Accessible", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_IsInMaintananceMode = monitorMetricsTable.AppendField("IsInMaintananceMode", typeof(bool), "Is In Maintanance Mode", "Indicates whether this monitor is currently in maintenance mode", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorServiceStatus = monitorMetricsTable.AppendField("MonitorServiceStatus", typeof(string), "Monitor Service Status", "The status of the monitor service", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_IsAgentInstalled = monitorMetricsTable.AppendField("IsAgentInstalled", typeof(bool), "Is Agent Installed", "Indicates if the ZalriVio Agent is installed on this monitor machine", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorHealth = monitorMetricsTable.AppendField("MonitorHealth", typeof(PerfData), "Monitor Health", "Shows the overall health of this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_AutomatedActionsHealth = monitorMetricsTable.AppendField("AutomatedActionsHealth", typeof(string), "Automated Actions Health", "Shows the overall health of the Automated Actions queue", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_PublicDNSName = monitorMetricsTable.AppendField("PublicDNSName", typeof(string), "Public DNS Name", "Public DNS name assigned to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorProcessPrivateUsage = monitorMetricsTable.AppendField("MonitorProcessPrivateUsage", typeof(PerfData), "Memory Usage of Monitor Process (Private Bytes)", "Represents the memory consumption of the dorveTia.exe process", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorProcessWorkingSetSize = monitorMetricsTable.AppendField("MonitorProcessWorkingSetSize", typeof(PerfData), "Memory Usage of Monitor Process (Working Set)", "Represents the memory consumption of the dorveTia.exe process", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorParentFolderPath = monitorMetricsTable.AppendField("MonitorParentFolderPath", typeof(string), "Monitor Parent path", null, SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorFQDN = monitorMetricsTable.AppendField("MonitorFQDN", typeof(string), "FQDN", "FQDN of the monitor machine", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorCPUSpeed = monitorMetricsTable.AppendField("MonitorCPUSpeed", typeof(int), "Monitor CPU Speed", "The clock speed of the CPU in megahertz", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_MonitorCPUCores = monitorMetricsTable.AppendField("MonitorCPUCores", typeof(int), "Monitor CPU Cores", "The total number of CPU cores allocated to this monitor", SchemaRole.None);
            // UInt64 leaves room for memory sizes beyond the int range used by the CPU columns
            // above.
            ZalriVioTableBuilder monitorMetricsTable_MonitorPhysicalMemory = monitorMetricsTable.AppendField("MonitorPhysicalMemory", typeof(UInt64), "Monitor Memory", "The total number of CPU cores allocated to this monitor", SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_AssociationMask = monitorMetricsTable.AppendField("AssociationMask", typeof(int), "Association Mask", null, SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_PromoteReason = monitorMetricsTable.AppendField("PromoteReason", typeof(string), "Promote Reason", null, SchemaRole.None);
            ZalriVioTableBuilder monitorMetricsTable_OutboundConnectionErrors = monitorMetricsTable.AppendField("OutboundConnectionErrors", typeof(PerfData), "Outbound Connection Errors", "Number of errors of connection establishing from the Agent to The Monitor", SchemaRole.None);

            // The schema returned is the one the builder accumulated through all the AppendField
            // calls above.
            return monitorMetricsTable.Table;
        }


        /// <summary>
        /// Delegates to BuildMonitorMetricsSchema1; CreateCentralAggregationSchema calls this
        /// wrapper while CreateAggregationSchema calls the numbered method directly, and both get
        /// the same layout.
        /// </summary>
        private ZalriVioTableSchema BuildMonitorMetricsSchema()
        {
            return BuildMonitorMetricsSchema1();
        }

        /// <summary>
        /// Create a single node record
        /// </summary>
        /// <param name="recordsDB">The internal Cluster RecordsDB.</param>
        /// <param name="address">Address of the node</param>
        /// <param name="template">Template of the node</param>
        /// <param name="version">Version of the node</param>
        /// <param name="status">Status of the node</param>
        /// <param name="capacity">percentage of the node capacity</param>
        /// <returns>A specific node record</returns>
        public paRecord CreateNodeRecord(IRecordsDB recordsDB, string name, string address, string template, string version, eNodeState status, float capacity)
        {
            paRecord record = new NodeDataAccessor(Guid.NewGuid().ToString(), recordsDB)
            {
                Address = address,
                Template = template,
                Version = version,
                Status = status,
                Name = name,
                Capacity = capacity
            }.GetRecord();

            return record;
        }

        /// <summary>
        /// Creates a custom set of schema to be used in the SMAggregator Object.
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, ISchemaProvider> CreateCustomSchema()
        {
            Dictionary<string, ISchemaProvider> customSchemas = new Dictionary<string, ISchemaProvider>();

            var clusterDbSchema = CreateDbSchema();

            customSchemas.Add("Cluster", clusterDbSchema);
            // Stores a reference to the "Cluster" provider rather than building a new one, so the
            // three keys share one schema definition.
            customSchemas.Add("Coordinator", customSchemas["Cluster"]);
            customSchemas.Add("BackupCoordinator", customSchemas["Cluster"]);

            customSchemas.Add("Local Aggregation", CreateAggregationSchema());
            customSchemas.Add("Central Aggregation", CreateCentralAggregationSchema());
            customSchemas.Add("AssocFeed", CreateAssociationFeedSchema());
            customSchemas.Add("Diagnostics", CreateDiagnosticsSchema());
            customSchemas.Add("Information", CreateInfoSchema());
            customSchemas.Add("Activity", CreateActionsSchema());
            customSchemas.Add("Metadata", CreateMetadataSchema());
            customSchemas.Add("Runtime", CreateRuntimeSchema());
            customSchemas.Add("Config", CreateConfigSchema());

            return customSchemas;
        }

        /// <summary>
        /// Create a records DB from the specific schema.
        /// </summary>
        /// <param name="schemaProvider">The schema provider to create the DB upon.</param>
        /// <param name="name">the name of the DB</param>
        /// <returns>The Requested DB</returns>
        public IRecordsDB DBFromSchema(ISchemaProvider schemaProvider, string name = null)
        {
            RecordsDB db = new RecordsDB(
                schemaProvider,
                new GeneralRecordCreator(),
                new EmptyStressProvider(),
                new OrganizationHashProvider(),
                new SystemTimeProvider(),
                _taskFactory
                );

            // BuildStructure always passes the dictionary key here, so databases created through
            // it are named after their key.
            if (!string.IsNullOrEmpty(name))
            {
                db.Name = name;
            }

            return db;
        }

        /// <summary>
        /// The "Cluster" schema: Nodes, RoleAssignment, Partition, PartitionToRecord and
        /// IndexPartitions, each added with its indexes by the private helpers below, in that
        /// order.
        /// </summary>
        public virtual ISchemaProvider CreateDbSchema()
        {
            ExtensibleSchemaProvider extensibleSchemaProvider = new ExtensibleSchemaProvider("Cluster");

            BuildNodesSchema(extensibleSchemaProvider);
            BuildRoleAssignmentSchema(extensibleSchemaProvider);
            BuildPartitionSchema(extensibleSchemaProvider);
            BuildPartitionToRecordSchema(extensibleSchemaProvider);
            BuildIndexPartitionsSchema(extensibleSchemaProvider);

            return extensibleSchemaProvider;
        }
        /// <summary>
        /// The "Local Aggregation" schema: folder stats, the two license tables, monitor metrics
        /// and remote app usage stats. FolderStats and RemoteAppUsageStats are the tables the
        /// central variant lacks.
        /// </summary>
        public virtual ISchemaProvider CreateAggregationSchema()
        {
            ExtensibleSchemaProvider aggregationSchema = new ExtensibleSchemaProvider("Local Aggregation");

            aggregationSchema.AddTable(BuildAggregationFolderStatsSchema());
            aggregationSchema.AddTable(BuildLicenseRestrictionsTypeSchema());
            aggregationSchema.AddTable(BuildLicenseCacheTypeSchema());
            aggregationSchema.AddTable(BuildMonitorMetricsSchema1());
            aggregationSchema.AddTable(BuildRemoteAppUsageStatsSchema());
            return aggregationSchema;
        }

        /// <summary>
        /// The "Central Aggregation" schema holds the two license tables and MonitorMetrics, built
        /// fresh here rather than shared with the local schema.
        /// </summary>
        public virtual ISchemaProvider CreateCentralAggregationSchema()
        {
            ExtensibleSchemaProvider aggregationSchema = new ExtensibleSchemaProvider("Central Aggregation");

            aggregationSchema.AddTable(BuildLicenseRestrictionsTypeSchema());
            aggregationSchema.AddTable(BuildLicenseCacheTypeSchema());
            aggregationSchema.AddTable(BuildMonitorMetricsSchema());

            return aggregationSchema;
        }


        /// <summary>
        /// Derives "FolderStats" from the "Folders" table of ZalriVioSchemaFactory.Schema. Each
        /// field is copied with its name, header and description. Counter fields change type to
        /// CounterStat, and the Key flag is removed from each role, so a Folders field whose role
        /// is exactly SchemaRole.Key comes out with no flags set. Extra aggregate columns are then
        /// appended after the copied ones.
        /// </summary>
        private ZalriVioTableSchema BuildAggregationFolderStatsSchema()
        {
            ZalriVioTableBuilder aggregationStructure2SchemaProvider = new ZalriVioTableBuilder();
            aggregationStructure2SchemaProvider.TableName = "FolderStats";

            foreach (var field in ZalriVioSchemaFactory.Schema["Folders"].GetFields())
            {
                Type fieldType = field.ColumnType;

                if (field.IsCounter)
                {
                    fieldType = typeof(CounterStat);
                }

                // The bitwise "& ~SchemaRole.Key" clears only the Key bits and keeps any other
                // role flags the Folders field had.
                aggregationStructure2SchemaProvider.AppendField(field.Name, fieldType, field.Header, field.Description, field.SchemaRole & ~SchemaRole.Key);
            }

            // These use the two-argument AppendField overload with no header, description or role.
            // Most are CounterStat aggregates; the string and bool columns carry folder kind,
            // parent, exclusion and unification settings.
            aggregationStructure2SchemaProvider.AppendField("BrokersCount", typeof(CounterStat))
                .AppendField("BrokersWithVDACount", typeof(CounterStat))
                .AppendField("UnmanagedBrokersCount", typeof(CounterStat))
                .AppendField("UnmanagedXDComputers", typeof(CounterStat))
                .AppendField("UnmanagedAzureComputers", typeof(CounterStat))
                .AppendField("UnmanagedXDSessions", typeof(CounterStat))
                .AppendField("LowUnmanagedAvdUserSessions", typeof(CounterStat))
                .AppendField("LowUnmanagedHzUserSessions", typeof(CounterStat))
                .AppendField("LowUnmanagedXdUserSessions", typeof(CounterStat))
                .AppendField("HighUnmanagedAvdUserSessions", typeof(CounterStat))
                .AppendField("HighUnmanagedHzUserSessions", typeof(CounterStat))
                .AppendField("HighUnmanagedXdUserSessions", typeof(CounterStat))
                .AppendField("MedUnmanagedAvdUserSessions", typeof(CounterStat))
                .AppendField("MedUnmanagedHzUserSessions", typeof(CounterStat))
                .AppendField("MedUnmanagedXdUserSessions", typeof(CounterStat))
                .AppendField("CriticalUnmanagedAvdUserSessions", typeof(CounterStat))
                .AppendField("UnmanagedHzUserSessions", typeof(CounterStat))
                .AppendField("CriticalUnmanagedXdUserSessions", typeof(CounterStat))
                .AppendField("UnmanagedAvdSessions", typeof(CounterStat))
                .AppendField("UnmanagedXDSessionsNonSystem", typeof(CounterStat))
                .AppendField("TotalUserSessions", typeof(CounterStat))
                .AppendField("HzUserSessions", typeof(CounterStat))
                .AppendField("XdUserSessions", typeof(CounterStat))
                .AppendField("AvdUserSessions", typeof(CounterStat))
                .AppendField("ManagedUserSessions", typeof(CounterStat))
                .AppendField("SumHostCPUSockets", typeof(CounterStat))
                .AppendField("ConnectedNetScalers", typeof(CounterStat))
                .AppendField("ConnectedExtensions", typeof(CounterStat))
                .AppendField("ConnectedAgentSources", typeof(CounterStat))
                .AppendField("XDAvgSessions", typeof(CounterStat))
                .AppendField("FolderKind", typeof(string))
                .AppendField("vParent", typeof(string))
                .AppendField("FolderExist", typeof(bool))
                .AppendField("ExcludeFromRoot", typeof(bool))
                .AppendField("ExcludeFromParent", typeof(bool))
                .AppendField("ExcludeFields", typeof(string))
                .AppendField("ExcludeFromParentFieldList", typeof(string))
                .AppendField("AggregationUnificationKey", typeof(string))
                .AppendField("FieldsForUnification", typeof(string))
                .AppendField("UnmanagedHZSessions", typeof(CounterStat))
                .AppendField("CloudConnectors", typeof(CounterStat))
                .AppendField("ConnectedCloudConnectors", typeof(CounterStat))
                .AppendField("XdpublishedAppForSite", typeof(CounterStat))
                .AppendField("AzureCurrenciesInUse", typeof(string))
                .AppendField("HZMachinesInMaintenanceMode", typeof(CounterStat))
                .AppendField("Sites", typeof(string))
                ;

            return aggregationStructure2SchemaProvider.Table;
        }
        /// <summary>
        /// Build the aggregation licenses restriction table
        /// </summary>
        /// <returns></returns>
        private ZalriVioTableSchema BuildLicenseRestrictionsTypeSchema()
        {
            ZalriVioTableBuilder LicenseRestrictionsSchemaProvider = new ZalriVioTableBuilder();
            LicenseRestrictionsSchemaProvider.TableName = "LicenseRestrictions";

            ZalriVioTableBuilder licenseRestrictions = LicenseRestrictionsSchemaProvider.AppendField("SessionsGrade", typeof(int))
                .AppendField("ConnectedUserSessions", typeof(int))
                .AppendField("GPServers", typeof(int))
                .AppendField("WorkStations", typeof(int))
                .AppendField("TerminalServerSessions", typeof(int))
                .AppendField("TertminalServers", typeof(int))
                .AppendField("CloudInstance", typeof(int))
                .AppendField("NetScaler", typeof(int))
                .AppendField("UnmanagedVms", typeof(int))
                .AppendField("NetScalerGrade", typeof(int))
                .AppendField("MaxStatus", typeof(int))
                ;

            return LicenseRestrictionsSchemaProvider.Table;
        }

        /// <summary>
        /// Mostly int totals. NetScalerGrade is a Dictionary&lt;string, int&gt; and
        /// ClientMetricsSessions is a HashSet&lt;int&gt;, so those two columns hold collections
        /// rather than single numbers.
        /// </summary>
        private ZalriVioTableSchema BuildLicenseCacheTypeSchema()
        {
            ZalriVioTableBuilder licenseCacheSchemaProvider = new ZalriVioTableBuilder();
            licenseCacheSchemaProvider.TableName = "LicenseCache";

            ZalriVioTableBuilder licenseRestrictions = licenseCacheSchemaProvider.AppendField("TotalVMs", typeof(int))
                .AppendField("TotalHosts", typeof(int))
                .AppendField("XenServerHosts", typeof(int))
                .AppendField("NutanixHosts", typeof(int))
                .AppendField("VSphereHosts", typeof(int))
                .AppendField("HyperVServerHosts", typeof(int))
                .AppendField("XDSessions", typeof(int))
                .AppendField("CloudInstances", typeof(int))
                .AppendField("NetScalers", typeof(int))
                .AppendField("NetScalerGrade", typeof(Dictionary<string, int>))
                .AppendField("UnmanagedVMs", typeof(int))
                .AppendField("NetScalerRestrictions", typeof(int))
                .AppendField("HorizononEnv", typeof(int))
                .AppendField("HorizononPods", typeof(int))
                .AppendField("HorizononPools", typeof(int))
                .AppendField("HorizonFarms", typeof(int))
                .AppendField("HorizonAppPools", typeof(int))
                .AppendField("HorizonSessions", typeof(int))
                .AppendField("HorizonMachines", typeof(int))
                .AppendField("ClientMetricsSessions", typeof(HashSet<int>))
                .AppendField("AzureSubscriptions", typeof(int))
                .AppendField("AzureMachines", typeof(int))
                .AppendField("AzureResourceGroups", typeof(int))
                .AppendField("AVDWorkSpaces", typeof(int))
                .AppendField("AVDMachines", typeof(int))
                .AppendField("AVDApplicationGroups", typeof(int))
                .AppendField("AVDHostPools", typeof(int))
                ;

            return licenseCacheSchemaProvider.Table;
        }

        /// <summary>
        /// Static because it uses no instance state; all columns are int counts apart from the two
        /// string ids and the float AverageLogonDuration.
        /// </summary>
        private static ZalriVioTableSchema BuildRemoteAppUsageStatsSchema()
        {
            ZalriVioTableBuilder RemoteAppUsageTable = new ZalriVioTableBuilder();
            RemoteAppUsageTable.TableName = "RemoteAppUsageStats";
            ZalriVioTableBuilder remoteAppUsageFields = RemoteAppUsageTable.AppendField("RemoteAppId", typeof(string))
            .AppendField("WorkspaceGuid", typeof(string))
            .AppendField("TotalMachinesCount", typeof(int))
            .AppendField("TotalSessionCount", typeof(int))
            .AppendField("ActiveSessionsCount", typeof(int))
            .AppendField("DisconnectedSessionCount", typeof(int))
            .AppendField("KnownLogonDurationsCount", typeof(int))
            .AppendField("AverageLogonDuration", typeof(float));
            return RemoteAppUsageTable.Table;
        }

        /// <summary>
        /// Fills "AssocFeed" from the named associations of the global schema. For each
        /// association, members are sorted by ascending Priority, the first one is skipped, and the
        /// table schema of each remaining member is added to the collection returned by GetSchema.
        /// For example, members A (priority 1), B (2) and C (3) contribute the tables of B and C
        /// only.
        /// </summary>
        public virtual ISchemaProvider CreateAssociationFeedSchema()
        {
            var ss = new ExtensibleSchemaProvider("AssocFeed");

            var asschemaprovider = ss.GetSchema();

            var us = CalnoRix.ZalriVio.Schema.ZalriVioSchemaFactory.Schema;

            // OrderBy is a stable sort, so when two members share the lowest priority, the one
            // listed first is the one skipped.
            us.GetNamedAssoications().SelectMany(c => c.Memebers.OrderBy(cc => cc.Priority).Skip(1)).Select(cc => us[cc.Table]).ForEach(c => asschemaprovider.Add(c));

            return ss;
        }

        /// <summary>
        /// The "Diagnostics" schema: seven tables, each defined by the static CreateTableSchema of
        /// an accessor type, plus three indexes. The indexes name their tables as strings
        /// ("Resources", "Errors"), so they depend on the accessor schemas added above using those
        /// table names.
        /// </summary>
        public virtual ISchemaProvider CreateDiagnosticsSchema()
        {
            ExtensibleSchemaProvider extensibleSchemaProvider = new ExtensibleSchemaProvider("Diagnostics");

            var feedStatsTableSchema = FeedStatsAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(feedStatsTableSchema.Table);

            var assocMatchStatsTableSchema = AssocMatchStatsAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(assocMatchStatsTableSchema.Table);

            var nodeResourceDataTableSchema = NodeResourceDataAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(nodeResourceDataTableSchema.Table);

            var roleTransitionsTableSchema = RoleTransitionsDataAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(roleTransitionsTableSchema.Table);

            var errorTableSchema = ErrorDataAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(errorTableSchema.Table);

            var summaryAccessorTableSchema = DiagnosticSummaryAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(summaryAccessorTableSchema.Table);

            var matchTransactionDetailsTableSchema = MatchTransactionDetailsAccessor.CreateTableSchema();
            extensibleSchemaProvider.AddTable(matchTransactionDetailsTableSchema.Table);

            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor("Resources", "ResourceName"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor("Resources", "ResourceType"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor("Errors", "Resource"));

            return extensibleSchemaProvider;
        }


        /// <summary>
        /// The "Runtime" schema consists only of the twenty virtual tables added here, in order,
        /// and has no ordinary tables or indexes.
        /// </summary>
        public virtual ISchemaProvider CreateRuntimeSchema()
        {
            ExtensibleSchemaProvider extensibleSchemaProvider = new ExtensibleSchemaProvider("Runtime");

            extensibleSchemaProvider.AddVirtualTable(new AssignedDataSourcesVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ADConnectionsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new KeychainItemsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new OpenIncidentsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ConfigurationModelsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new RunTimeSbaVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ConfigSbaVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new OutboundReservationsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new DataUploadVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new IndexEntriesVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new RecordsToAssociationsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new AssociationRecordsMatchsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new DisconnectedOutboundAgentsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new TriggersRuntimeVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ObservablesVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new LicenseUsageVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new FolderSitesVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new AutomatedActionQueueVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new SiteLevelPermissionCacheVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ContinualQueryVirtualTable());

            return extensibleSchemaProvider;
        }

        /// <summary>
        /// The "Config" schema consists only of the eleven virtual tables added here, in order,
        /// with no ordinary tables.
        /// </summary>
        public virtual ISchemaProvider CreateConfigSchema()
        {
            ExtensibleSchemaProvider extensibleSchemaProvider = new ExtensibleSchemaProvider("Config");

            extensibleSchemaProvider.AddVirtualTable(new SharedCredentialsConfigVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new AgentSettingsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new TriggersConfigurationVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new MonitorSettingsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new AdvancedSettingsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ProxySettingsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new BrowserUrlSettingsVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ProcessDataCollectionVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ComputerConfigurationVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new AuditLogVirtualTable());
            extensibleSchemaProvider.AddVirtualTable(new ServiceMonitoringCollectionVirtualTable());

            return extensibleSchemaProvider;
        }

        /// <summary>
        /// The "Activity" schema holds the single table defined by ActionAccessor.
        /// </summary>
        public virtual ISchemaProvider CreateActionsSchema()
        {
            ExtensibleSchemaProvider schema = new ExtensibleSchemaProvider("Activity");
            schema.AddTable(ActionAccessor.CreateTableSchema().Table);
            return schema;
        }

        /// <summary>
        /// The "Metadata" schema holds the single table defined by InstructionsAccessor.
        /// </summary>
        public virtual ISchemaProvider CreateMetadataSchema()
        {
            ExtensibleSchemaProvider metadataSchema = new ExtensibleSchemaProvider("Metadata");
            metadataSchema.AddTable(InstructionsAccessor.CreateTableSchema().Table);
            return metadataSchema;
        }

        // the nodes table
        private void BuildNodesSchema(ExtensibleSchemaProvider extensibleSchemaProvider)
        {
            // "Nodes" is keyed by ObjectGuid. Status and Role use the eNodeState and eRole enums,
            // and Capacity, CurrentUsage and ActualUsage are floats. Columns with a null type
            // argument are left to the builder's default.
            ZalriVioTableBuilder nodesTable = new ZalriVioTableBuilder();
            nodesTable.TableName = "Nodes";
            ZalriVioTableBuilder nodesTableFields = nodesTable.AppendField("ObjectGuid", null, null, null, SchemaRole.PrimaryKey)
                .AppendField("Address", null, null, null, SchemaRole.None)
                .AppendField("Version", null, null, null, SchemaRole.None)
                .AppendField("Template", null, null, null, SchemaRole.None)
                .AppendField("Status", typeof(eNodeState), null, null, SchemaRole.None)
                .AppendField("Name", null, null, null, SchemaRole.None)
                .AppendField("LastSeen", typeof(DateTime), null, null, SchemaRole.None)
                .AppendField("Capacity", typeof(float), null, null, SchemaRole.None)
                .AppendField("CurrentUsage", typeof(float), null, null, SchemaRole.None)
                .AppendField("ActualUsage", typeof(float), null, null, SchemaRole.None)
                .AppendField("SiteId", typeof(string), null, null, SchemaRole.None)
                .AppendField("Role", typeof(eRole), null, null, SchemaRole.None)
                .AppendField("SiteId", typeof(string), null, null, SchemaRole.None)
                .AppendField("IsInMaintananceMode", typeof(bool), null, null, SchemaRole.None)
                .AppendField("OutboundAgentServerIsRunning", typeof(bool), null, null, SchemaRole.None);
            extensibleSchemaProvider.AddTable(nodesTable.Table);
            // Indexes on Template, Name and SiteId support lookups of nodes by those values within
            // this table.
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(nodesTable.TableName, "Template"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(nodesTable.TableName, "Name"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(nodesTable.TableName, "SiteId"));
        }

        // the roles assignment table
        private void BuildRoleAssignmentSchema(ExtensibleSchemaProvider extensibleSchemaProvider)
        {
            // "RoleAssignment" links a role (eRole) and its status (eRoleStatus) to a node through
            // NodeObjectGuid, scoped by SiteId and stamped with UpdateTime.
            ZalriVioTableBuilder roleTable = new ZalriVioTableBuilder();
            roleTable.TableName = "RoleAssignment";
            ZalriVioTableBuilder roleTableFields =
                roleTable.AppendField("ObjectGuid", null, null, null, SchemaRole.PrimaryKey)
                .AppendField("Role", typeof(eRole), null, null, SchemaRole.None)
                .AppendField("Status", typeof(eRoleStatus), null, null, SchemaRole.None)
                .AppendField("NodeObjectGuid", null, null, null, SchemaRole.None)
                .AppendField("SiteId", null, null, null, SchemaRole.None)
                .AppendField("UpdateTime", typeof(DateTime), null, null, SchemaRole.None);
            extensibleSchemaProvider.AddTable(roleTable.Table);
            // The NodeObjectGuid and Role indexes support lookups of assignments by node and by
            // role.
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(roleTable.TableName, "NodeObjectGuid"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(roleTable.TableName, "Role"));
        }

        // the indexpartition table
        private void BuildIndexPartitionsSchema(ExtensibleSchemaProvider extensibleSchemaProvider)
        {
            // Unlike the other cluster tables, ObjectGuid here is added with SchemaRole.None
            // rather than PrimaryKey; the only index is on SiteId.
            ZalriVioTableBuilder indexPartitionTable = new ZalriVioTableBuilder();
            indexPartitionTable.TableName = "IndexPartitions";
            indexPartitionTable.AppendField("ObjectGuid", null, null, null, SchemaRole.None)
                .AppendField("SiteId", null, null, null, SchemaRole.None)
                .AppendField("Partitions", null, null, null, SchemaRole.None);
            extensibleSchemaProvider.AddTable(indexPartitionTable.Table);
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(indexPartitionTable.TableName, "SiteId"));
        }

        // the PartitionToRecord table
        private void BuildPartitionToRecordSchema(ExtensibleSchemaProvider extensibleSchemaProvider)
        {
            // "PartitionToRecord" maps an item, described by its eItemType, Name and float Weight,
            // to a PartitionId and the node that owns it via NodeObjectGuid.
            ZalriVioTableBuilder partitionToRecordTable = new ZalriVioTableBuilder();
            partitionToRecordTable.TableName = "PartitionToRecord";
            partitionToRecordTable.AppendField("ObjectGuid", null, null, null, SchemaRole.PrimaryKey)
                .AppendField("PartitionId", typeof(int), null, null, SchemaRole.None)
                .AppendField("ItemType", typeof(eItemType), null, null, SchemaRole.None)
                .AppendField("Weight", typeof(float), null, null, SchemaRole.None)
                .AppendField("Name", typeof(string), null, null, SchemaRole.None)
                .AppendField("NodeObjectGuid", null, null, null, SchemaRole.None);
            extensibleSchemaProvider.AddTable(partitionToRecordTable.Table);
            // The PartitionId and NodeObjectGuid indexes support lookups of items by partition and
            // by node.
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(partitionToRecordTable.TableName, "PartitionId"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(partitionToRecordTable.TableName, "NodeObjectGuid"));
        }

        // the Partition table
        private void BuildPartitionSchema(ExtensibleSchemaProvider extensibleSchemaProvider)
        {
            // "Partition" records each partition's PartitionStatus, owning node, float Weight and
            // SiteId, keyed by ObjectGuid.
            ZalriVioTableBuilder partitionTable = new ZalriVioTableBuilder();
            partitionTable.TableName = "Partition";
            ZalriVioTableBuilder partitionTableFields = partitionTable.AppendField("ObjectGuid", null, null, null, SchemaRole.PrimaryKey)
            .AppendField("PartitionId", typeof(int), null, null, SchemaRole.None)
            .AppendField("Status", typeof(PartitionStatus), null, null, SchemaRole.None)
            .AppendField("NodeObjectGuid", null, null, null, SchemaRole.None)
            .AppendField("Weight", typeof(float), null, null, SchemaRole.None)
            .AppendField("SiteId", null, null, null, SchemaRole.None);
            extensibleSchemaProvider.AddTable(partitionTable.Table);
            // Four indexes (PartitionId, Status, NodeObjectGuid, SiteId) cover lookups of
            // partitions by number, state, owner and site.
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(partitionTable.TableName, "PartitionId"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(partitionTable.TableName, "Status"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(partitionTable.TableName, "NodeObjectGuid"));
            extensibleSchemaProvider.AddIndex(new ZalriVioTableIndexDescriptor(partitionTable.TableName, "SiteId"));
        }
    }
}
