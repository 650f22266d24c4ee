/*
 * Two empty response types with parameterless constructors, and only AddPartitionContentResponse
 * carries the DataContract attribute.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts
{
    #region Partition

    [DataContract]
    public class AddPartitionContentResponse
    {
        public AddPartitionContentResponse() { }
    }    
    
    #endregion

    public class RemovePartitionContentResponse
    {
        public RemovePartitionContentResponse() {}
    }
}
