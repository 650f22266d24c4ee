/*
 * Holds per-query switches for single-node querying, result-cache bypass and profiling, a nested
 * ContinualQueryOptions and a cache age in seconds, all tagged for both serializers.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryOptions
{
		private bool _singleNodeQuery;
		private bool _bypassResultCache;
		private bool _doProfiling;
		private ContinualQueryOptions _continualQueryOptions;
		/// <summary>
		/// The field initializer runs on every constructor call, so new instances and Default start
		/// at 120 seconds, while the bools start false and ContinualQueryOptions starts null.
		/// </summary>
		private int _maxCacheAgeInSeconds = 120;
		/// <summary>
		/// Default is created once and shared by every reader of it.
		/// </summary>
		public static readonly QueryOptions Default = new QueryOptions();

	[DataMember]
	[ProtoMember(1)]
	public bool SingleNodeQuery
	{
			get
		{
				return _singleNodeQuery;
			}
		set
		{
				_singleNodeQuery = value;
			}
	}

	[DataMember]
	[ProtoMember(2)]
	public bool BypassResultCache
	{
			get
		{
				return _bypassResultCache;
			}
		set
		{
				_bypassResultCache = value;
			}
	}

	[DataMember]
	[ProtoMember(3)]
	public bool DoProfiling
	{
			get
		{
				return _doProfiling;
			}
		set
		{
				_doProfiling = value;
			}
	}

	[DataMember]
	[ProtoMember(4)]
	public ContinualQueryOptions ContinualQueryOptions
	{
			get
		{
				return _continualQueryOptions;
			}
		set
		{
				_continualQueryOptions = value;
			}
	}

	[DataMember]
	[ProtoMember(5)]
	public int maxCacheAgeInSeconds
	{
			get
		{
				return _maxCacheAgeInSeconds;
			}
		set
		{
				_maxCacheAgeInSeconds = value;
			}
	}

	public QueryOptions()
	{
	}

	public QueryOptions(QueryOptions copy)
	{
		SingleNodeQuery = copy.SingleNodeQuery;
	}
}
