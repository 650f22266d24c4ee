using ProtoBuf;
using CalnoRix.ZalriVio.Client.CUCatalog;
using CalnoRix.ZalriVio.Schema;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Carries both ProtoContract and DataContract; ProtoMember numbers 1 to 13 must stay fixed for
    /// wire compatibility.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class QueryResult
    {

        private string _partitionId;
        private int _totalItems;
        private DatasetPageInfo[] _pages;
        private ZalriVioRecordData[] _data;
        private double _elapsed;
        private double _sortTime;
        private int _scannedItems;
        private double _getPermissionsTime;
        private double _filterPermissionsTime;
        private double _scannDBTime;
        private double _pagingTime;
        private string _localResultFilePath;

        public QueryResult()
        {

        }

        /// <summary>
        /// Unique Id for the set of retrieved data, used to retrieve others pages of the dataset
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string PartitionId { get => _partitionId; set => _partitionId = value; }
        /// <summary>
        /// Total number of items available to retrieve
        /// </summary>
        [ProtoMember(2)]
        [DataMember]
        public int TotalItems { get => _totalItems; set => _totalItems = value; }
        /// <summary>
        /// Paged dataset - each pack can be requested seperatly
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public DatasetPageInfo[] Pages { get => _pages; set => _pages = value; }
        /// <summary>
        /// Holds the current retrieved pack of data
        /// </summary>
        [ProtoMember(4)]
        [DataMember]
        public ZalriVioRecordData[] Data { get => _data; set => _data = value; }
        /// <summary>
        /// Retrieval total duration time
        /// </summary>
        [ProtoMember(5)]
        [DataMember]
        public double elapsed { get => _elapsed; set => _elapsed = value; }
        /// <summary>
        /// Retrieval total duration of sorting
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public double SortTime { get => _sortTime; set => _sortTime = value; }
        /// <summary>
        /// Number of items available to scan - before filtering 
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public int ScannedItems { get => _scannedItems; set => _scannedItems = value; }


        /// <summary>
        /// If data is empty - can contain the error reason 
        /// </summary>
        [DataMember]
        [ProtoMember(8)]
        public QueryDataEmptyReason DataEmptyReason { get; set; }
        /// <summary>
        /// Get security permissions time
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public double GetPermissionsTime { get => _getPermissionsTime; set => _getPermissionsTime = value; }
        /// <summary>
        /// Filter total duration of filtering result by security permissions 
        /// </summary>
        [ProtoMember(10)]
        [DataMember]
        public double FilterPermissionsTime { get => _filterPermissionsTime; set => _filterPermissionsTime = value; }
        /// <summary>
        /// Scan DB query
        /// </summary>
        [DataMember]
        [ProtoMember(11)]
        public double ScannDBTime { get => _scannDBTime; set => _scannDBTime = value; }
        /// <summary>
        /// Total paging currently has the time to retrieve the first page
        /// </summary>
        [ProtoMember(12)]
        [DataMember]
        public double PagingTime { get => _pagingTime; internal set => _pagingTime = value; }
        /// <summary>
        /// File path to retrieved data
        /// </summary>
        [ProtoMember(13)]
        [DataMember]
        public string DataFilePath { get => _localResultFilePath; set => _localResultFilePath = value; }
    }


}
