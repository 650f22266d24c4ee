/*
 * Serves the cluster monitor's REST calls as a WCF service: record queries, table lists and field
 * schemas, presets, counter paint styles, tree nodes and two permission calls. The constructor
 * builds four helper providers. Each call either forwards to one of them or reads the static
 * schema factories. Calls that produce a JToken go through ConvertJson, which turns it into a
 * UTF-8 JSON byte array. Schema and paint-style calls return small response objects holding arrays
 * of JObject. The one shared instance holds only readonly fields set in the constructor, and
 * Dispose releases the tree provider.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Providers;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using ZalriVio.AuditingContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    /// <summary>
    /// InstanceContextMode.Single with ConcurrencyMode.Multiple means one object answers every
    /// request, and requests can run in parallel on it.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ClusterQueryRESTProvider : IClusterRESTApi, IDisposable
    {
        private static readonly log4net.ILog s_logger =
            log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterQueryRESTProvider");

        private readonly IPresetResolver m_PresetResolver;
        private readonly IRemoteDataQueryClient m_JsonQueryProvider;
        private readonly IJsonTreeProvider m_JsonTreeProvider;
        private readonly IJsonManageSettingsProvider m_JsonManageSettingsProvider;
        private readonly IJsonSetPermissionToSplunkProvider m_JsonSetPermissionToSplunkProvider;

        public ClusterQueryRESTProvider(MonitorCluster cluster, IPresetResolver presetResolver,
            IRepositoryTree repoTree)
        {
            // One QueryJsonConverter, built from this resolver, is handed both to the query
            // provider and to its RecordDataConverter, so both resolve presets the same way.
            m_PresetResolver = presetResolver;

            QueryJsonConverter queryConvertor = new QueryJsonConverter(m_PresetResolver);

            // The mandatory query provider
            m_JsonQueryProvider = new ClusterJsonQueryProvider(CreateClusterQueryProvider(cluster), queryConvertor, repoTree,
                new RecordCsvProvider(), new RecordDataConverter(queryConvertor));

            // This optional provider
            m_JsonTreeProvider = new ClusterJsonTreeProvider();
            
            // This optional provider
            m_JsonManageSettingsProvider = new ClusterJsonManageSettingsProvider();
            
            m_JsonSetPermissionToSplunkProvider = new ClusterJsonSetPermissionToSplunkProvider(cluster);
        }

        /// <summary>
        /// This is called from the constructor, so a derived override runs before the derived
        /// class's own constructor body has set its fields.
        /// </summary>
        protected virtual ClusterQueryProvider CreateClusterQueryProvider(MonitorCluster cluster)
        {
            return new ClusterQueryProvider(cluster);
        }

        /// <summary>
        /// This blocks the calling thread on the async query with no cancellation.
        /// GetAwaiter().GetResult() rethrows the query's own exception rather than an
        /// AggregateException.
        /// </summary>
        public byte[] Query(QueryJsonRequest query)
        {
            JToken result = m_JsonQueryProvider.QueryJson(query, CancellationToken.None).GetAwaiter().GetResult();

            return ConvertJson(result);
        }

        /// <summary>
        /// Any failure while writing, including a null token, is logged and turned into an empty
        /// byte array, so the client gets zero bytes instead of a fault.
        /// </summary>
        private byte[] ConvertJson(JToken result)
        {
            byte[] serialized = null;

            try
            {
                s_logger.Debug("Converting object without dataset");
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter writer = new StreamWriter(ms, Encoding.UTF8))
                using (JsonTextWriter w = new JsonTextWriter(writer))
                {
                    result.WriteTo(w);
                    // The StreamWriter buffers characters, so it must be flushed before ToArray
                    // copies the MemoryStream, or the tail of the JSON would be lost.
                    writer.Flush();
                    serialized = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                s_logger.Error("Failed to serialized response object.", ex);
                serialized = new byte[0];
            }

            return serialized;
        }

        public string[] GetPresets(string table)
        {
            return m_PresetResolver.GetTablePresets(table);
        }

        public string[] GetTables()
        {
            return ZalriVioSchemaFactory.Schema.TableNames.ToArray();
        }

        /// <summary>
        /// For an unknown table the response comes back with fields still null, not an empty array.
        /// </summary>
        public TableSchemaResponse GetTableFields(string table)
        {
            TableSchemaResponse response = new TableSchemaResponse();
            ZalriVioTableSchema tableSchema = ZalriVioSchemaFactory.Schema[table];
            if (tableSchema == null)
            {
                return response;
            }

            response.fields = tableSchema.GetFields().Select(n => ConveterDescriptorToJsonObject(n)).ToArray();
            return response;
        }

        /// <summary>
        /// Joins the enum's member names with ";" and adds none after the last one. idx counts up
        /// to the total to find that last name: for members A, B and C the result is "A;B;C". An
        /// enum with no members gives "".
        /// </summary>
        private string EnumsToString(Type en)
        {
            var str = "";
            var elements = Enum.GetValues(en);
            var count = elements.Length;
            var idx = 0;
            foreach (var element in elements)
            {
                idx++;
                str += element.ToString();
                if (idx < count)
                    str += ";";
            }

            return str;
        }

        /// <summary>
        /// A table missing from DefaultCounters leaves the out variable null, so the response
        /// returns with countersPaintStyles null.
        /// </summary>
        public CountersPaintStyleResponse GetTableCountersPaintStyle(string table)
        {
            var response = new CountersPaintStyleResponse();
            var isCountersExist =
                ConsoleSchemaFactory.DefaultCounters.TryGetValue(table, out CounterDescriptorCollection counters);
            if (counters == null)
            {
                return response;
            }

            var countersPaintStyle = counters.Values;
            if (countersPaintStyle == null)
            {
                return response;
            }

            // Each counter descriptor becomes one JObject with fixed key names. Enum-typed
            // settings and the formatter name are sent as their ToString text.
            response.countersPaintStyles = countersPaintStyle.Select(ce => new Newtonsoft.Json.Linq.JObject
            {
                ["counterName"] = ce.PaintStyle.CounterName,
                ["minScale"] = ce.PaintStyle.MinScale,
                ["maxScale"] = ce.PaintStyle.MaxScale,
                ["displayType"] = ce.PaintStyle.DisplayType.ToString(),
                ["displayBy"] = ce.PaintStyle.DisplayBy.ToString(),
                ["NumberFormat"] = ce.PaintStyle.NumberFormat,
                ["appendTagToDisplay"] = ce.PaintStyle.AppendTagToDisplay,
                ["tagDisplayFormat"] = ce.PaintStyle.TagDisplayFormat,
                ["ignoreMaxHistory"] = ce.PaintStyle.IgnoreMaxInHistory,
                ["divideFactor"] = ce.PaintStyle.DevideFactor,
                ["hasDivideFactor"] = ce.PaintStyle.HasDevideFactor,
                ["formatterName"] = ce.PaintStyle.FormatterName.ToString()
            }).ToArray();
            return response;
        }

        /// <summary>
        /// The principal is built from the request's user and roles header values, with null as the
        /// middle argument. The provider's result object is converted to a JToken before
        /// serialising.
        /// </summary>
        public byte[] GetTree(GetTreeJsonRequest query)
        {
            JToken result = JToken.FromObject(
                m_JsonTreeProvider.GetTreeNodes(query.body.treeNodes,
                    PrincipleContext.FromUserAuthObject(query.headers.user, null, query.headers.roles)));

            return ConvertJson(result);
        }
        
        /// <summary>
        /// The permission answer is serialised as plain JSON. A true result, for example, becomes
        /// the bytes of "true".
        /// </summary>
        public byte[] GetManageSettingsPermissionInfo(GetManageSettingsRequest query)
        {
            JToken result = JToken.FromObject(
                m_JsonManageSettingsProvider.HasManageSolvePermission(PrincipleContext.FromUserAuthObject(query.headers.user, null, query.headers.roles)));

            return ConvertJson(result);
        }

        /// <summary>
        /// The provider's result is written out as returned, with no JToken.FromObject step.
        /// </summary>
        public byte[] SetWritePermissionToSplunkLogger(SetPermissionToSplunkRequest query)
        {
            var result = m_JsonSetPermissionToSplunkProvider.SetPermissionToSplunkLogger(query.body.writeToLog);
            return ConvertJson(result);
        }

        public void Dispose()
        {
            // Disposal happens only when the field holds the concrete ClusterJsonTreeProvider.
            if (m_JsonTreeProvider is ClusterJsonTreeProvider treeProvider)
            {
                treeProvider.Dispose();
            }
        }

        /// <summary>
        /// Builds one field entry for GetTableFields.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject ConveterDescriptorToJsonObject(ZalriVioFieldDescriptor field)
        {
            Newtonsoft.Json.Linq.JObject fieldObject = new Newtonsoft.Json.Linq.JObject();

            fieldObject["name"] = field.Name;
            // An empty or null Header falls back to Name. For Name "Status" with no Header, both
            // "name" and "header" are "Status".
            string header = string.IsNullOrEmpty(field.Header) ? field.Name : field.Header;
            fieldObject["header"] = header;
            fieldObject["description"] = field.Description;

            // The type lookup is keyed by table name and the resolved header, not the field name.
            // ColumnType is used only when the lookup yields null.
            Type t = ZalriVioSchemaFactory.Factory.GetOriginalFieldTyper()[field.TableName, header] ??
                     field.ColumnType;
            fieldObject["type"] = t.Name;

            // For enum types the member names are added as a ";"-separated string, so a client can
            // list the allowed values.
            if (t.IsEnum)
            {
                fieldObject["EnumVals"] = EnumsToString(t);
            }

            fieldObject["isHidden"] = field.InternalProperty;

            return fieldObject;
        }
    }

    /// <summary>
    /// When GetTableFields returns early for an unknown table, fields stays null.
    /// </summary>
    public class TableSchemaResponse
    {
        public TableSchemaResponse()
        {
        }

        public Newtonsoft.Json.Linq.JObject[] fields
        {
            get;
            set;
        }
    }

    /// <summary>
    /// When no counters or paint styles are found, countersPaintStyles stays null.
    /// </summary>
    public class CountersPaintStyleResponse
    {
        public CountersPaintStyleResponse()
        {
        }

        public Newtonsoft.Json.Linq.JObject[] countersPaintStyles
        {
            get;
            set;
        }
    }
}
