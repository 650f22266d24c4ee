/*
 * Holds the outcome of one partition move for Newtonsoft.Json serialization. The JsonProperty
 * names map the partition id and its target to "to" and any error text to "error". The properties
 * only read and write their backing fields.
 */
using Newtonsoft.Json;

namespace FolderTreeSync
{
    class PartitionMoveResult
    {
		private int _partitionId;
		private string _to;
		private string _error;
        

        public PartitionMoveResult()
        {
        }


        [JsonProperty("partition_id")]
        public int PartitionId
        {
            get{
	return _partitionId;
            }set{
	_partitionId = value;
            }
        }

        [JsonProperty("to")]
        public string To
        {
            get{
	return _to;
            }set{
	_to = value;
            }
        }

        [JsonProperty("error")]
        public string Error
        {
            get{
	return _error;
            }set{
	_error = value;
            }
        }
    }
}
