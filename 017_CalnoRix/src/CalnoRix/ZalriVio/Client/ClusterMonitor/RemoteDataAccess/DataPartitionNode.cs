using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Data partition that can be sent to endpoints
    /// </summary>
    public class DataPartitionNode
    {
        private List<ISortableRecord> partition;
        private QuerySortParams sortWith;
        private Dictionary<string, int> projection;
        private string id;

        /// <summary>
        /// The partition list is kept by reference, not copied; each node gets a fresh GUID as its
        /// ID.
        /// </summary>
        public DataPartitionNode(List<ISortableRecord> partition, QuerySortParams sortWith)
        {
            this.partition = partition;
            ID = Guid.NewGuid().ToString();
            this.sortWith = sortWith;
        }

        public Dictionary<string, int> Projection
        {
            get => projection;
            internal set => projection = value;
        }

            
        public string ID
        {
            get => id;
            private set => id = value;
        }

        /// <summary>
        /// Retrieves a sub-section of the partition. This is used when the RTE is dispatching the results to clients
        /// </summary>
        /// <param name="offset">The offset within the partition</param>
        /// <param name="take">The number of records to include in the results starting with the offset</param>
        /// <returns>An enumerated set of records</returns>
        public IEnumerable<ISortableRecord> Get(int offset, int take)
        {
            // Clips the page at the end of the partition, e.g. 100 records, offset 90, take 20
            // gives 10; an offset past the end makes the count negative, and Take then returns
            // nothing.
            int count = take;
            if ((offset + take) > partition.Count)
            {
                count = (partition.Count - offset);
            }

            return partition.Skip(offset).Take(count);
        }

        /// <summary>
        /// Gets candidate sort ranges from this partition.
        /// </summary>
        public IEnumerable<DatasetPageInfo> GetPages(int start = 0, int upperBound = -1, int PageSize = 50, int MaxPages = 100)
        {
            var start_range = start;
            
            var count = partition.Count;

            if (upperBound < 0)
            {
                upperBound = count - 1;
                count = upperBound - start + 1;
            }
            else
            {
                upperBound = Math.Min(upperBound, count - 1);
                count = (upperBound - start + 1);
            }
            
            var limit = PageSize;

            // Above PageSize * MaxPages records the page size grows so that about MaxPages pages
            // result, e.g. 12000 records with 50 and 100 gives pages of 120, plus a short tail
            // page when the division leaves a remainder.
            if (count > PageSize * MaxPages)
            {
                limit = count / MaxPages;
            }
            
            // An empty range yields no pages, so partition[start] is never read.
            if (count == 0)
            {
                yield break;
            }
            while (true)
            {
                var pageInfo = new DatasetPageInfo();
                pageInfo.Offset = start;
                pageInfo.Min = partition[start].SortValue;
                // The last page is cut at upperBound, so its Count can be smaller than limit.
                var range_end = Math.Min(start + limit - 1, upperBound);
                pageInfo.Count = range_end - start + 1;
                start += pageInfo.Count;
                pageInfo.Max = partition[range_end].SortValue;
                yield return pageInfo;
                // Stops after the page that reaches upperBound, so the range is covered exactly
                // once.
                if (range_end >= upperBound)
                    break;
            }
        }
    }
}
