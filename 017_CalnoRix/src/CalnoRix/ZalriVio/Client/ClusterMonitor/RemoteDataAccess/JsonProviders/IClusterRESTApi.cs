/*
 * REST-style WCF endpoints for the cluster. The POST operations take a JSON body and return raw
 * bytes, while the GET operations read tables, presets and schemas named in the path.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    [ServiceContract]
    public interface IClusterRESTApi
    {
        /// <summary>
        /// WebInvoke with no Method set defaults to POST. Bare body style means the JSON body is
        /// the QueryJsonRequest itself, not wrapped in an element named after the parameter.
        /// </summary>
        [WebInvoke(UriTemplate = "query", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        [OperationContract]
        byte[] Query(QueryJsonRequest query);

        /// <summary>
        /// The {table} segment binds to the table parameter by name, so renaming either one breaks
        /// the route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "presets/{table}")]
        string[] GetPresets(string table);

        [WebGet(UriTemplate = "tables")]
        [OperationContract]
        string[] GetTables();

        [OperationContract]
        [WebGet(UriTemplate = "schema/tables/{table}")]
        TableSchemaResponse GetTableFields(string table);

        [OperationContract]
        [WebGet(UriTemplate = "schema/tableCountersPaintstyle/{table}")]
        CountersPaintStyleResponse GetTableCountersPaintStyle(string table);

        [WebInvoke(UriTemplate = "tree", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        [OperationContract]
        byte[] GetTree(GetTreeJsonRequest query);

        [WebInvoke(UriTemplate = "manageSettings", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        [OperationContract]
        byte[] GetManageSettingsPermissionInfo(GetManageSettingsRequest query);

        /// <summary>
        /// The route name differs from the method name, so clients call trackQueries.
        /// </summary>
        [WebInvoke(UriTemplate = "trackQueries", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        [OperationContract]
        byte[] SetWritePermissionToSplunkLogger(SetPermissionToSplunkRequest query);

    }
}
