/*
 * One tree node record from GetTreeJsonResponse, mapping camelCase JSON keys onto properties; it
 * carries its own parent link and an array of ChildNodeInfo entries for its children.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class NodeInfo
    {
        public NodeInfo()
        {
        }
    
        [JsonProperty(PropertyName = "name")]
        public string     Name   { get; set; }
        
        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }
    
        [JsonProperty(PropertyName = "objectId")]
        public string                       Id           { get; set; }
    
        [JsonProperty(PropertyName = "parentId")]
        public string                       ParentId     { get; set; }
    
        /// <summary>
        /// Type and ContainerType are long, so numeric codes above the int range still deserialize.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public long Type         { get; set; }
    
        [JsonProperty(PropertyName = "containerType")]
        public long ContainerType { get; set; }

        [JsonProperty(PropertyName = "errorCode")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// Null when the key is missing, since Newtonsoft leaves unset arrays null rather than
        /// empty.
        /// </summary>
        [JsonProperty(PropertyName = "children")]
        public ChildNodeInfo[] Children { get; set; }
    }
}
