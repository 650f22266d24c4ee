/*
 * Holds the timing and scan figures for one query as plain get/set properties over backing fields,
 * with no checks or conversions. Until they are set, the numbers are zero and PartitionId is null.
 * Any value is accepted, including negatives, and each field is stored without change.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    internal class StatisticsQueryData
    {
        private double _elapsed;
        private double _FilterPermissionsTime;
        private double _GetPermissionsTime;
        private double _PagingTime;
        private double _ScannDBTime;
        private string _partitionId;
        private double _SortTime;
        /// <summary>
        /// Count of scanned items, kept as an int, separate from the double timing fields.
        /// </summary>
        private int _scannedItems;

        public double Elapsed
        {
            get { return _elapsed; }
            set { _elapsed = value; }
        }

        public double FilterPermissionsTime
        {
            get { return _FilterPermissionsTime; }
            set { _FilterPermissionsTime = value; }
        }

        public double GetPermissionsTime
        {
            get { return _GetPermissionsTime; }
            set { _GetPermissionsTime = value; }
        }

        public double PagingTime
        {
            get { return _PagingTime; }
            set { _PagingTime = value; }
        }

        public double ScannDBTime
        {
            get { return _ScannDBTime; }
            set { _ScannDBTime = value; }
        }

        /// <summary>
        /// Null until assigned; nothing here requires it to be set.
        /// </summary>
        public string PartitionId
        {
            get { return _partitionId; }
            set { _partitionId = value; }
        }
        public double SortTime
        {
            get { return _SortTime; }
            set { _SortTime = value; }
        }
        public int ScannedItems
        {
            get { return _scannedItems; }
            set { _scannedItems = value; }
        }
    }
}
