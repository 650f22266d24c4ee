/*
 * Reports outbound-ready computers that have no matching entry in the local ComputerView
 * association, limited to the index partitions owned by the local cluster node.
 * GetDisconnectedAgents returns a cached list under a static lock and rebuilds it once the cache
 * time has passed. Start and Stop turn tracking on or off and clear the list. A rebuild collects
 * the local node's partition numbers from IndexPartitions records. It then filters computers by
 * outbound readiness, by site unless MSA mode is on, and by the hashed bucket of their FQDN.
 * Finally it drops every computer whose FQDN matches a representative value in those partitions.
 */
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Data.HashFunction.xxHash;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

public class IndexBasedOutboundConnectionTracker : IOutboundDisconnectedAgentsProvider, IIndexBasedOutboundConnectionTrackerRunner
{
	private static readonly ILog Log = LogManager.GetLogger("IndexBasedOutboundConnectionTracker");

	private readonly AssociationLinkNode _computerViewLinkNode;

	private readonly string _localComputerViewOAN;

	private readonly IComputersComponent _computersComponent;

	private readonly IAgentSettingsComponent _agentSettingsComponent;

	private readonly IAdvancedSettingsComponent _advancedSettingsComponent;

	private readonly IClusterController _clusterController;

	/// <summary>
	/// Static, so every tracker instance in the process shares this one lock.
	/// </summary>
	private static object _syncObject = new object();

	/// <summary>
	/// While false, GetDisconnectedAgents returns a fresh empty list without refreshing.
	/// </summary>
	private bool _trackingStarted;

	/// <summary>
	/// Starts as DateTime.MinValue, so the first call after Start always refreshes. Start does not
	/// reset it, so after a Stop and Start within the cache time, the cleared list is returned
	/// until the interval runs out.
	/// </summary>
	private DateTime _lastRefreshTime;

	private List<cuComputerTreeItem> _disconnectedOutbound = new List<cuComputerTreeItem>();

	public IndexBasedOutboundConnectionTracker(IComputersComponent computersComponent, IClusterController clusterController, IAdvancedSettingsComponent advancedSettingsComponent, IAgentSettingsComponent agentSettingsComponent)
	{
		_computersComponent = computersComponent ?? throw new ArgumentNullException("computersComponent");
		_agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException("agentSettingsComponent");
		_clusterController = clusterController ?? throw new ArgumentNullException("clusterController");
		_advancedSettingsComponent = advancedSettingsComponent ?? throw new ArgumentNullException("advancedSettingsComponent");
		IAssociationNodeManager associationNodeManager = _clusterController.FindComponent<IAssociationNodeManager>();
		_computerViewLinkNode = associationNodeManager.GetLocalLinkNode("ComputerView") as AssociationLinkNode;
		NamedAssoicationJoinDescriptor namedAssoicationJoinDescriptor = ZalriVioSchemaFactory.Schema.GetNamedAssoication("ComputerView").Links.FirstOrDefault((NamedAssoicationJoinDescriptor l) => l.Table1 == "Computers" && l.Property1 == "OAN");
		// Stays null when no ComputerView link joins Computers.OAN; the value is passed to FlatMap
		// as it is.
		_localComputerViewOAN = namedAssoicationJoinDescriptor == null ? null : AssociationExtensions.ToAssociationGuid(namedAssoicationJoinDescriptor, "ComputerView").ToString();
	}

	private List<cuComputerTreeItem> DisconnectedOutbound
	{
		get
		{
			return _disconnectedOutbound;
		}
		set
		{
			_disconnectedOutbound = value;
		}
	}

	public void Start()
	{
		lock (_syncObject)
		{
			_trackingStarted = true;
			DisconnectedOutbound = new List<cuComputerTreeItem>();
		}
	}

	public void Stop()
	{
		lock (_syncObject)
		{
			_trackingStarted = false;
			DisconnectedOutbound = new List<cuComputerTreeItem>();
		}
	}

	public List<cuComputerTreeItem> GetDisconnectedAgents()
	{
		lock (_syncObject)
		{
			if (!_trackingStarted)
			{
				return new List<cuComputerTreeItem>();
			}
			if (DateTime.UtcNow - _lastRefreshTime >= OutboundConnectionConstants.DisconnectedOutboundAgentsCacheTime)
			{
				TryRefreshTrackedAgents();
				// Runs only after a successful refresh. If the refresh throws, the exception
				// leaves the lock with the timestamp unchanged, so the next call tries again.
				_lastRefreshTime = DateTime.UtcNow;
			}
			return DisconnectedOutbound;
		}
	}

	private void TryRefreshTrackedAgents()
	{
		try
		{
			IEnumerable<IndexPartitionsAccessor> enumerable = from x in _clusterController.Cluster.GetRecordsDB().Query("IndexPartitions").Select((paRecord r) => new IndexPartitionsAccessor(r))
				where x.NodeId == _clusterController.Cluster.LocalNode.ID
				select x;
			// Partition numbers owned by the local node; both the computer filter and the
			// association filter use this set.
			HashSet<int> remoteSiteIndexes = enumerable.SelectMany((IndexPartitionsAccessor x) => x.Partitions).ToHashSet();
			bool isMsaMode = _advancedSettingsComponent.Object.IsMsaMode;
			IxxHash hashFunction = xxHashFactory.Instance.Create();
			// The seed is a constant, so the same FQDN always hashes to the same bucket on every
			// refresh.
			uint hashSeed = Convert.ToUInt32(Math.Ceiling(1.1930464708333333E+08));
			// Outside MSA mode, site IDs are compared ordinal and case-insensitive, with a null
			// computer SiteId treated as empty. For example, "SiteA" matches a local "sitea".
			IEnumerable<cuComputerTreeItem> source = _computersComponent.ComputerItems.Where((cuComputerTreeItem c) => c.IsOutboundReadyComputer(_agentSettingsComponent)).Where((cuComputerTreeItem c) => isMsaMode || string.Compare(c.SiteId ?? string.Empty, _clusterController.Cluster.LocalNode.SiteId, StringComparison.OrdinalIgnoreCase) == 0)
				.Where((cuComputerTreeItem c) => remoteSiteIndexes.Contains(ShardHasher.ComputeBucket(c.sFQDN, hashFunction, hashSeed)));
			// Item1 is the partition number and Item2.Representative.Value the matched key. Only
			// keys from the local partitions are kept, in a case-insensitive set.
			HashSet<string> oansAssociatedWithComputers = (from x in _computerViewLinkNode.FlatMap(_localComputerViewOAN).Where((ValueTuple<int, LocalMatch> x) => remoteSiteIndexes.Contains(x.Item1))
				select x.Item2.Representative.Value).ToHashSet(StringComparer.OrdinalIgnoreCase);
			// A computer counts as disconnected when its FQDN is absent from that set. For
			// example, "HOST1.corp" is excluded if "host1.CORP" is present.
			DisconnectedOutbound = (from x in source
				where !oansAssociatedWithComputers.Contains(x.sFQDN)
				select x).ToList();
		}
		catch (Exception ex)
		{
			Log.Error((object)"Error while tracking disconnected agents with outbound notation", ex);
			throw;
		}
	}
}
