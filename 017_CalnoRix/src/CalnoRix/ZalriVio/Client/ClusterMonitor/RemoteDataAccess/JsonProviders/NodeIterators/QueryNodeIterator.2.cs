/*
 * Reads records for a single partition from the gateway. The partition is addressed by this
 * iterator's PartitionId. CollectAllData passes a raw offset and count straight through.
 * CollectData merges a set of adjacent pages into one request and adds their count to
 * TotalRecordsCollected. When IncludeNodeId is set, the returned records are tagged with the node
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClusterGateway.Pages;
using CalnoRix.ZalriVio.Common.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.UMPrivateCloud.Lib.ExtensionMethods.Core;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators
{
    /// <summary>
    /// Node iterator that iterates over a single partition
    /// </summary>
    public partial class QueryNodeIterator : INodeIterator, IEquatable<QueryNodeIterator>
    {
        public async Task<IReadOnlyCollection<ZalriVioRecordData>> CollectAllData(int offset, int count)
        {
            var request = new CollectQueryDataRequest
            {
                PartitionId = PartitionId,
                Offset = offset,
                Count = count
            };
            var response = await Partition.CollectQueryData(request);

            return response.Data ?? Array.Empty<ZalriVioRecordData>();
        }

        public async Task<IReadOnlyCollection<ZalriVioRecordData>> CollectData(IReadOnlyCollection<IPageInfo> pagesInContinuousRange)
        {
            // An empty page set returns at once, without a request and without changing
            // TotalRecordsCollected.
            if (pagesInContinuousRange.Count == 0)
                return Array.Empty<ZalriVioRecordData>();

            // Sorting by offset makes pages[0] the start of the range. For example, pages at 200
            // (50 records) and 100 (100 records) become one request at offset 100 for 150.
            var pages = pagesInContinuousRange.OrderBy(pageInfo => pageInfo.PageOffset()).ToArray();
            var totalRecords = pages.Sum(pageInfo => pageInfo.Count());
            // The total is counted from the page sizes before the request, not from how many
            // records come back.
            TotalRecordsCollected += totalRecords;
            var request = new CollectQueryDataRequest
            {
                PartitionId = PartitionId,
                Offset = pages[0].PageOffset(),
                Count = totalRecords
            };
            var response = await Partition.CollectQueryData(request);
            var data = response.Data ?? Array.Empty<ZalriVioRecordData>();
            if (IncludeNodeId)
                data.AddNonSerializableNodeIdProperty(NodeId);
            return data;
        }
    }
}
