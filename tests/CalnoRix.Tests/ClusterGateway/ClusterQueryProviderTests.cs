using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClusterGateway;
using ClusterGateway.Driver;
using ClusterGateway.Format;
using ClusterGateway.Pages;
using ClusterGateway.ResultCache;
using Xunit;
using Record = System.Collections.Generic.Dictionary<string, object>;

namespace CalnoRix.Tests.ClusterGateway
{
    // The cluster query engine: a page of records merged in sort order from several partitions,
    // read from the buffered first answers or by seeking through the partitions' cached pages.
    public class ClusterQueryProviderTests
    {
        private static readonly int[][] Values =
        {
            new[] { 1, 4, 7, 10, 13, 16 },
            new[] { 2, 5, 8, 11, 14, 17 },
            new[] { 3, 6, 9, 12, 15, 18 },
        };

        [Theory]
        [InlineData(0, 5, 2)]
        [InlineData(5, 4, 2)]
        [InlineData(12, 10, 2)]
        [InlineData(1, 5, 1)]
        public async Task QueryMergesThePartitionsInSortOrder(int offset, int take, int pageSize)
        {
            var partitions = Values.Select((v, i) => new Partition("p" + i, v, pageSize)).ToArray();
            var provider = NewProvider(partitions);

            var result = await provider.Query(new Query { Offset = offset, Size = take }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(18, result.Total);
            var expected = Enumerable.Range(1, 18).Skip(offset).Take(take);
            Assert.Equal(expected, result.Data.Select(r => (int)r["v"]));
            Assert.Equal(expected.Count(), result.Returned);
        }

        [Fact]
        public async Task TheLastPageIsReadAfterTheSeekDrillsDownIntoFinerPages()
        {
            // Pages of 12 are wider than the smallest page size, so the seek drills down.
            var partitions = Enumerable.Range(0, 3)
                .Select(k => new Partition("p" + k, Enumerable.Range(0, 60).Select(i => i * 3 + k + 1).ToArray(), 12)).ToArray();

            var result = await NewProvider(partitions).Query(new Query { Offset = 175, Size = 10 }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(new[] { 176, 177, 178, 179, 180 }, result.Data.Select(r => (int)r["v"]));
        }

        [Fact]
        public async Task APartitionWhoseFirstPageSortsAfterTheOffsetStillFillsThePage()
        {
            var partitions = new[] { new Partition("p0", Enumerable.Range(1, 30).ToArray(), 10), new Partition("p1", Enumerable.Range(100, 20).ToArray(), 10) };

            var result = await NewProvider(partitions).Query(new Query { Offset = 15, Size = 30 }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(Enumerable.Range(16, 15).Concat(Enumerable.Range(100, 15)), result.Data.Select(r => (int)r["v"]));
        }

        [Fact]
        public async Task ADescendingLaterPageReadsTheNextPagesInSortOrder()
        {
            var partitions = new[] { new Partition("p0", new[] { 13, 12, 11, 10, 9, 8, 4, 3, 2, 1 }, 3), new Partition("p1", new[] { 7, 6, 5 }, 1) };

            var result = await NewProvider(partitions, descending: true).Query(new Query { Offset = 3, Size = 6 }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(new[] { 10, 9, 8, 7, 6, 5 }, result.Data.Select(r => (int)r["v"]));
        }

        [Fact]
        public async Task ADescendingLaterPageCountsTheRecordsWithNoValueFirst()
        {
            var partitions = new[] { new Partition("p0", new int?[] { null, 9, 7, 5, 3, 1 }, 1), new Partition("p1", new int?[] { null, 8, 6, 4, 2, 0 }, 1) };

            var result = await NewProvider(partitions, descending: true).Query(new Query { Offset = 4, Size = 4 }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(new[] { 7, 6, 5, 4 }, result.Data.Select(r => (int)r["v"]));
        }

        [Fact]
        public async Task AQueryAndASingleNodeQueryCarryTheCurrentTimeInEpochSeconds()
        {
            var partitions = Values.Select((v, i) => new Partition("p" + i, v)).ToArray();
            var provider = NewProvider(partitions);
            int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            var merged = await provider.Query(new Query { Size = 5 }, false, CancellationToken.None);
            var single = await provider.QuerySingleNode("p1", new Query { Size = 5 }, false, CancellationToken.None);

            Assert.InRange(merged.CurrentTime, now - 60, now + 60);
            Assert.InRange(single.CurrentTime, now - 60, now + 60);
        }

        [Fact]
        public async Task AFailedPartitionAbortsTheQueryPastTheAcceptableDataLoss()
        {
            var partitions = Values.Select((v, i) => new Partition("p" + i, v)).ToArray();
            partitions[1].Fails = true;

            var aborted = await NewProvider(partitions).Query(new Query { Size = 5 }, false, CancellationToken.None);
            var tolerated = await NewProvider(partitions, dataLossPerc: 50).Query(new Query { Size = 5 }, false, CancellationToken.None);

            Assert.False(aborted.Success);
            Assert.Equal(4, aborted.ErrorCode);
            Assert.True(tolerated.Success);
            Assert.Equal(new[] { 1, 3, 4, 6, 7 }, tolerated.Data.Select(r => (int)r["v"]));
            Assert.Equal(new[] { "p1" }, tolerated.PartialDataWarning.MissingNodes);
        }

        [Fact]
        public async Task ALaterPageSkipsAToleratedFailedPartition()
        {
            var partitions = Values.Select((v, i) => new Partition("p" + i, v)).ToArray();
            partitions[2].Fails = true;

            var result = await NewProvider(partitions, dataLossPerc: 50).Query(new Query { Offset = 3, Size = 5 }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(new[] { 5, 7, 8, 10, 11 }, result.Data.Select(r => (int)r["v"]));
        }

        [Fact]
        public async Task TheDataLossTimeoutWaitsForEveryPartitionWhenTheExpectedOneFailed()
        {
            var partitions = Values.Select((v, i) => new Partition("p" + i, v)).ToArray();
            partitions[0].Delay = 500;
            partitions[2].Fails = true;
            var provider = NewProvider(partitions, dataLossPerc: 70, timeout: TimeSpan.FromMilliseconds(50), expectedPartition: "p2");

            var result = await provider.Query(new Query { Size = 5 }, false, CancellationToken.None);

            Assert.True(result.Success, result.Error);
            Assert.Equal(new[] { 1, 2, 4, 5, 7 }, result.Data.Select(r => (int)r["v"]));
            Assert.Equal(new[] { "p2" }, result.PartialDataWarning.MissingNodes);
        }

        [Fact]
        public async Task AClientFirstPageKeepsThePartitionIdsItsSubDriversGave()
        {
            var partitions = Values.Select((v, i) => new Partition("p" + i, v)).ToArray();
            for (var i = 0; i < partitions.Length; i++)
                foreach (var r in await partitions[i].CollectQueryData(null, null, 0, 6, CancellationToken.None))
                    r["partitionId"] = "part" + i;
            var reader = new Reader { Mode = SubDriverMode.Client, NodeIds = true };

            var result = await NewProvider(partitions, reader: reader).Query(new Query { Size = 3 }, false, CancellationToken.None);

            Assert.Equal(new[] { "part0/p0", "part1/p1", "part2/p2" }, result.Data.Select(r => r["partitionId"] + "/" + r["nodeId"]));
        }

        private static ClusterQueryProvider<Query, Record> NewProvider(Partition[] partitions, int dataLossPerc = 0, TimeSpan timeout = default, string expectedPartition = null, bool descending = false, Reader reader = null)
        {
            reader ??= new Reader { DataLoss = new DataLossOptions { DataLossPerc = dataLossPerc, Timeout = timeout }, ExpectedPartition = expectedPartition, Descending = descending };
            return new ClusterQueryProvider<Query, Record>(new Logger(), new Factory(partitions), reader, new Writer(), new Resolver(), new ViewNodeResultsCache<Query, Record>(reader));
        }

        private class Query
        {
            public int Offset;
            public int Size;
            public bool Single;
        }

        private class Page : IPageInfo
        {
            public string Node { get; set; }
            public string QueryCacheId { get; set; }
            public int Offset;
            public Record[] Records;
            public int PageOffset() => Offset;
            public int Count() => Records.Length;
            public IComparable MinValue() => (IComparable)Records.First()["v"];
            public IComparable MaxValue() => (IComparable)Records.Last()["v"];
        }

        private class Result : PartitionQueryResult<Record>
        {
            public Record[] Records;
            public Page[] PageList;
            public override IEnumerable<IPageInfo> ReadPages() => PageList;
            public override IEnumerable<Record> ReadData() => Records;
            public override IEnumerable<IPartitionQueryPerfStats> ReadStats() => new[] { new PartitionPerfStats() };
            public override bool HasDataEmptyReason(out global::ClusterGateway.Errors.QueryDataEmptyReason reason)
            {
                reason = default;
                return false;
            }
        }

        // A partition holding its records sorted by "v", cut into pages of two unless told otherwise.
        private class Partition : IPartitionQueryProvider<Query, Record>
        {
            private readonly Record[] _records;
            private readonly int _pageSize;

            public Partition(string id, int[] values, int pageSize = 2) : this(id, values.Select(v => (int?)v).ToArray(), pageSize)
            {
            }

            public Partition(string id, int?[] values, int pageSize = 2)
            {
                PartitionId = id;
                _pageSize = pageSize;
                _records = values.Select(v => new Record { ["id"] = id + v, ["v"] = v }).ToArray();
            }

            public bool Fails;
            public int Delay;
            public string PartitionId { get; }
            public string PartitionName => PartitionId;

            public async Task<PartitionQueryResult<Record>> Query(Query query, CancellationToken cancellationToken)
            {
                await Task.Delay(Delay);
                if (Fails)
                    throw new InvalidOperationException("node down");
                return new Result
                {
                    Total = _records.Length,
                    Records = _records.Take(query.Offset + query.Size).ToArray(),
                    PageList = Pages(0, _records.Length),
                };
            }

            public Task ClearPartition(string nodeId, string queryCacheId, CancellationToken cancellationToken) => Task.CompletedTask;

            public Task<IReadOnlyCollection<Record>> CollectQueryData(string nodeId, string queryCacheId, int offset, int count, CancellationToken cancellationToken)
                => Task.FromResult<IReadOnlyCollection<Record>>(_records.Skip(offset).Take(count).ToArray());

            public Task<IReadOnlyCollection<IPageInfo>> GetPages(string nodeId, string queryCacheId, int offset, int upperbound, int smallestPageSize, int maxPages, CancellationToken cancellationToken)
                => Task.FromResult<IReadOnlyCollection<IPageInfo>>(Pages(offset, Math.Min(upperbound + 1, _records.Length), Math.Min(_pageSize, smallestPageSize)));

            // Pages asked for later are cut no wider than the smallest page size asked for.
            private Page[] Pages(int from, int to, int pageSize = 0)
            {
                pageSize = pageSize > 0 ? pageSize : _pageSize;
                var pages = new List<Page>();
                for (var o = from; o < to; o += pageSize)
                    pages.Add(new Page { Node = PartitionId, QueryCacheId = "q-" + PartitionId, Offset = o, Records = _records.Skip(o).Take(Math.Min(pageSize, to - o)).ToArray() });
                return pages.ToArray();
            }
        }

        private class Factory : IPartitionFactory<Query, Record>
        {
            private readonly Partition[] _partitions;
            public Factory(Partition[] partitions) { _partitions = partitions; }
            public IPartitionQueryProvider<Query, Record> Connect(string partition, Query query) => _partitions.Single(p => p.PartitionId == partition);
            public IEnumerable<IPartitionQueryProvider<Query, Record>> GetPartitionsForQuery(Query query) => _partitions;
        }

        private class Reader : IQueryFormatReader<Query>
        {
            public DataLossOptions DataLoss;
            public string ExpectedPartition;
            public bool Descending;
            public SortBy GetSortByPolicy(Query query) => new SortBy { Field = "v", Descending = Descending };
            public int GetQueryOffset(Query query) => query.Offset;
            public int GetQuerySize(Query query) => query.Size;
            public bool IsExport(Query query) => false;
            public bool IsPrimaryKeyCondition(Query query) => false;
            public Query MarkAsSingleNode(Query query) { query.Single = true; return query; }
            public bool SinglePartition(Query query) => query.Single;
            public DataLossOptions ReadDataLossOptions(Query query) => DataLoss;
            public string ReadExpectedPartition(Query query) => ExpectedPartition;
            public string ReadQueryCacheIdentifier(Query query) => query.Offset + "/" + query.Size;
            public string GetRequestId(Query query) => "r1";
            public SubDriverMode Mode;
            public SubDriverMode GetSubDriverMode(Query query) => Mode;
            public TimeSpan GetMaxCacheAge(Query query) => TimeSpan.FromMinutes(2);
            public bool IsContinualQuery(Query query) => false;
            public bool NodeIds;
            public bool IncludeNodeId(Query query) => NodeIds;
        }

        private class Writer : IRecordWriter<Record>
        {
            public object GetField(Record record, string fieldName) => record.TryGetValue(fieldName, out var v) ? v : null;
            public string GetKey(Record record) => (string)record["id"];
            public void InjectDataSourceProperty(Record record, string propertyName, string value) => record[propertyName] = value;
        }

        private class Resolver : IDriverIDResolver<string>
        {
            public bool ShouldChangeDriverID(string currentDriverID, string newDriverID) => currentDriverID == null;
        }

        private class Logger : IQueryLogger
        {
            public void VerboseEvent(string eventName, params Tuple<string, object>[] args) { }
            public void ErrorEvent(string eventName, params Tuple<string, object>[] args) { }
            public void LogError(string message, Exception exception) { }
        }
    }
}
