using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
	public class ScopeIsNotFoundException : Exception
	{
		public ScopeIsNotFoundException(string msg, int errCode) : base(msg)
		{
			ErrorCode = errCode;
		}

		public int ErrorCode { get; set; }
	}

	public class ViewNodeResultsCache
	{
		private readonly IIDGenerator<QueryParams, string> m_QueryIDGenerator;
		private Dictionary<string, DistributedPageResultCache> m_RecordsDictionary;
		private object m_DictionaryLock;
		/// <summary>
		/// Gets or sets the time period for which query results should be cached
		/// </summary>
		public TimeSpan CachedResultAge { get; set; }

		private Timer m_RetentionTimer = null;

		public ViewNodeResultsCache(IIDGenerator<QueryParams, string> queryIDGenerator)
		{
			m_QueryIDGenerator = queryIDGenerator;
			m_RecordsDictionary = new Dictionary<string, DistributedPageResultCache>();
			m_DictionaryLock = new object();
			// cache is disabled (0 age) until specifically enabled
			// and each enablement is for a defined age, so cache off behavior is not "dependent" on instance call order
			CachedResultAge = TimeSpan.Zero;
			// The timer is created without a due time and does nothing until StartRetentionTimer
			// is called.
			m_RetentionTimer = new Timer((state) => RemoveOldEntries());
		}

		/// <summary>
		/// Gets a cache of results matching the query parameters, assuming the results
		/// are within the CacheResultAge limit
		/// </summary>
		public DistributedPageResultCache TryGetQueryCache(QueryParams q)
		{
			// reject any query that is not for the first page or takes all results, as these could cause a large result
			// set to be cached in memory
			if ((q.Page != null && (q.Page.Offset > 0 || q.Page.TakeAll)) || this.CachedResultAge.TotalSeconds <= 0)
				return null;
			// start by creating a cache ID based on the QueryParams object
			string queryIdentifier = m_QueryIDGenerator.Create(q);
			// Expired entries are replaced by a fresh empty cache, so the caller always gets a
			// non-null cache unless caching is off or the query is not for the first page.
			lock (m_DictionaryLock)
			{
				// if we already have a cache for this query, and its not out of date, return it
				if (m_RecordsDictionary.TryGetValue(queryIdentifier, out var pageResultCache) &&
					pageResultCache.LastUpdateTimeUTC > DateTime.UtcNow.Subtract(this.CachedResultAge))
					return pageResultCache;
				// otherwise create, cache and return a new cache item
				pageResultCache = new DistributedPageResultCache(){QueryIdentifier = queryIdentifier};
				m_RecordsDictionary[queryIdentifier] = pageResultCache;
				return pageResultCache;
			}
		}

		/// <summary>
		/// Removes entries from the dictionary that were last updated more than CachedResultAge ago
		/// </summary>
		public void RemoveOldEntries()
		{
			// A zero or negative age means caching is off, so nothing is evicted.
			if (this.CachedResultAge.TotalSeconds <= 0)
				return;
			// make sure any result not updated this long ago is removed
			DateTime oldestPermitted = DateTime.UtcNow.Subtract(this.CachedResultAge);
			lock (m_DictionaryLock)
			{
				// grab the entries last updated before the cutoff and remove them
				m_RecordsDictionary.Values.Where(e => e.LastUpdateTimeUTC < oldestPermitted)
					.ToList()
					.ForEach(e => m_RecordsDictionary.Remove(e.QueryIdentifier));
			}
		}

		public void StartRetentionTimer()
		{
			// Runs RemoveOldEntries every minute, with the first run one minute after starting.
			m_RetentionTimer.Change(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
		}

		public void StopRetentionTimer()
		{
			// Passing -1 for both times disables the timer without disposing it, so it can be
			// started again.
			var r = m_RetentionTimer.Change(-1, -1);
		}
	}

	/// <summary>
	/// An implementation of IDistributedPageResultCache that holds the latest continual query
	/// page result for each node.
	/// </summary>
	public class DistributedPageResultCache : IDistributedPageResultCache<QueryNodeIterator>
	{
		public DistributedPageResultCache()
		{
			this.m_PageResults = new ConcurrentDictionary<string, PageResultEntry>();
			// A new cache counts as fresh from creation, even before any node result is appended.
			LastUpdateTimeUTC = DateTime.UtcNow;
		}

		private ConcurrentDictionary<string, PageResultEntry> m_PageResults;
		public string QueryIdentifier { get; set; }

		public DateTime LastUpdateTimeUTC { get; private set; }

		public void AppendResult(QueryNodeIterator item)
		{
			var now = DateTime.UtcNow;
			// Each append refreshes the whole query cache's timestamp, which keeps it out of
			// RemoveOldEntries and TryGetQueryCache expiry for another CachedResultAge.
			LastUpdateTimeUTC = now;
			var newObj = new PageResultEntry
			{
				UpdatedUTC = now,
				NodeId = item.NodeId,
				Data = item.Data ?? EmptyRecords,
				Count = item.Count
			};
			// The newest result for a node always replaces any earlier one.
			PageResultEntry prevObj =
				m_PageResults.AddOrUpdate(item.NodeId, newObj, (existing, obj) => newObj);
		}

		/// <summary>
		/// Shared empty array used in place of null Data, so readers never get a null result set.
		/// </summary>
		private static readonly IEnumerable<ZalriVioRecordData> EmptyRecords = new ZalriVioRecordData[] { };

		/// <summary>
		/// Gets all page results from the cache where:
		/// - the result is in the set specified,
		/// - the result is more recent than oldestUpdated
		/// </summary>
		public IEnumerable<PageResultEntry> FromCache(IEnumerable<string> requestedNodes, TimeSpan maxAge)
		{
			// For example, with maxAge of 30 seconds at 12:00:30 UTC, any entry updated before
			// 12:00:00 is dropped.
			var oldestUpdated = DateTime.UtcNow.Subtract(maxAge);
			foreach (var nodeId in requestedNodes)
			{
				// Entries older than maxAge are removed while reading, so a later call for the
				// same node finds nothing until AppendResult stores it again.
				var res = m_PageResults.TryGetValue(nodeId, out var pageResult);
				// skip nodes not in the cache, and drop entries that are too old
				if (!res)
					continue;
				if (pageResult.UpdatedUTC < oldestUpdated)
				{
					m_PageResults.TryRemove(nodeId, out pageResult);
					continue;
				}

				yield return pageResult;
			}
		}
	}

	/// <summary>
	/// Struct class containing an query node result entry in the page results cache.
	/// Used to track the last page result returned for each node.
	/// </summary>
	public class PageResultEntry
	{
		public string NodeId { get; set; }

		public DateTime UpdatedUTC { get; set; }

		public IEnumerable<ZalriVioRecordData> Data { get; set; }

		/// <summary>
		/// Total record count for the node's result set
		/// </summary>
		public int Count { get; internal set; }
	}
}
