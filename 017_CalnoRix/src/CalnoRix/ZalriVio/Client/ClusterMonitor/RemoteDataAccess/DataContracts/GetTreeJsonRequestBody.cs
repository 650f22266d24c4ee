/*
 * Body of a tree query carrying an array of TreeNodeDescriptor entries; a null treeNodes array is
 * omitted from the serialized JSON.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetTreeJsonRequestBody
    {
        public GetTreeJsonRequestBody()
        {
        }
    
        [JsonProperty(NullValueHandling=NullValueHandling.Ignore)]
        public TreeNodeDescriptor[] treeNodes {set;get;}
    }
}
