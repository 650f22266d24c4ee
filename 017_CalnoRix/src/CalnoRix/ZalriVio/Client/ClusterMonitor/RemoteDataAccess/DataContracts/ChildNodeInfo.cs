/*
 * Describes one child entry of a tree node, mapped from JSON keys by Newtonsoft.Json; NodeInfo
 * holds an array of these in its children field.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class ChildNodeInfo
    {
        public ChildNodeInfo()
        {
        }

        [JsonProperty(PropertyName = "childrenCount")]
        public int ChildrenCount { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key is objectId, so the property name differs from the name on the wire.
        /// </summary>
        [JsonProperty(PropertyName = "objectId")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "type")]
        public long Type { get; set; }

        [JsonProperty(PropertyName = "containerType")]
        public long ContainerType { get; set; }

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        /// <summary>
        /// Held as text here, whereas BaseResponse reads errorCode as an int.
        /// </summary>
        [JsonProperty(PropertyName = "errorCode")]
        public string ErrorCode { get; set; }
    }
}
