/*
 * Buffers records waiting to go to one remote node, keeping at most one queued entry per record id
 * by merging later updates into the entry already waiting. Dequeue drains entries in arrival
 * order. Enqueue and dequeue counts go through two RateTracker instances that share the caller's
 * Stopwatch. UpdateStats copies queue size, rates, peaks and totals into a FeedStatsAccessor keyed
 * by a new GUID, and Dispose passes that record's dirty data to Delete on the diagnostics
 * database. IndexMatchEvent pairs exactly two index members with an update kind, and events can be
 * chained through nextEvent.
 */
using System;
using System.Diagnostics;
using System.Runtime.Caching;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Serialization;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
	public class NodeFeedBuffer
	{
		readonly object syncObj = new object();
		Queue<ZalriVioRecordData> buffer;
		/// <summary>
		/// Maps each RecordId to the same object held in buffer, so a merge changes the queued
		/// entry in place; all three methods that touch buffer also update lookup under syncObj, so
		/// the two stay in step.
		/// </summary>
		Dictionary<string, ZalriVioRecordData> lookup;
		Stopwatch sw;
		RateTracker enqueueTracker, dequeueTracker;
		string uuid;
		FeedStatsAccessor statsRecord;
		IAssociationNodeManager manager;
		string nodeId;
		int records;


		public NodeFeedBuffer(string n, Stopwatch sw, IAssociationNodeManager manager, AssociationNode node)
		{
			this.sw = sw;
			NodeId = n;
			buffer = new Queue<ZalriVioRecordData>();
			lookup = new Dictionary<string, ZalriVioRecordData>();
			enqueueTracker = new RateTracker(sw);
			dequeueTracker = new RateTracker(sw);
			// Each buffer gets its own GUID, which becomes the key of its diagnostics stats
			// record.
			uuid = System.Guid.NewGuid().ToString();
			this.manager = manager;


			var diagDB = manager.GetDiagnosticsDB();

			statsRecord = new FeedStatsAccessor(uuid, diagDB);
			statsRecord.LocalNode = manager.GetLocalNodeId();
			statsRecord.RemoteNode = NodeId;
			statsRecord.AssociationNode = node.NamedAssoication.Name;
		}

		/// <summary>
		/// Shared zero-length result for an empty queue, so no list is allocated in that case.
		/// </summary>
		static readonly ZalriVioRecordData[] _empty = new ZalriVioRecordData[0];
		public void AddRange(IEnumerable<ZalriVioRecordData> items)
		{
			lock (syncObj)
			{
				foreach (var d in items)
				{
					ZalriVioRecordData current;
					// A waiting record with the same id takes the incoming properties instead of a
					// second queue entry: adding "A" with one property and then "A" with another
					// leaves one queued "A" carrying both. The tracker still counts both adds, so
					// EnqueueRate counts updates, not queue growth.
					if (lookup.TryGetValue(d.RecordId, out current))
					{
						d.Properties.ForEach(x => current.AddOrUpdateProperty(x.PropertyName, x.Value));
					}
					else
					{
						lookup[d.RecordId] = d;
						buffer.Enqueue(d);
					}
					enqueueTracker.Increment();
				}
			}
		}

		public void Add(ZalriVioRecordData d)
		{
			lock (syncObj)
			{
				ZalriVioRecordData current;
				if (lookup.TryGetValue(d.RecordId, out current))
				{
					d.Properties.ForEach(x => current.AddOrUpdateProperty(x.PropertyName, x.Value));
				}
				else
				{
					lookup[d.RecordId] = d;
					buffer.Enqueue(d);
				}
				enqueueTracker.Increment();
			}
		}

		/// <summary>
		/// Returns at most max records, oldest first. With max zero or below and a non-empty queue,
		/// the result is an empty list. Removing each id from lookup means a later Add of that id
		/// queues a fresh entry rather than merging.
		/// </summary>
		public IEnumerable<ZalriVioRecordData> Dequeue(int max = int.MaxValue)
		{
			lock (syncObj)
			{
				if (buffer.Count == 0)
					return _empty;

				var results = new List<ZalriVioRecordData>();

				while (buffer.Count > 0 && max > 0) 
				{
					var x = buffer.Dequeue();
					var removed = lookup.Remove(x.RecordId);
					results.Add(x);
					max--;
					dequeueTracker.Increment();
				}

				return results;
			}
		}

		public void Dispose()
		{
			manager.GetDiagnosticsDB().Delete(statsRecord.GetDirtyData());
		}

		public string UUID
		{
			get { return uuid; }
		}

		public string NodeId
		{
			get { return nodeId; }
			private set { nodeId = value; }
		}

		public double EnqueueRate
		{ get { return enqueueTracker.PerSec(); } }

		public double DequeueRate 
		{ get { return dequeueTracker.PerSec(); } }

		public int QueueSize
		{ get { return buffer.Count; } }

		public int Records
		{
			get { return records; }
			set { records = value; }
		}

		public FeedStatsAccessor StatRecord { get { return statsRecord; } }

		/// <summary>
		/// EnqueueRate and DequeueRate are read before the peaks because PerSec raises Peak as a
		/// side effect, so the stored peaks include the current rate.
		/// </summary>
		public ZalriVioRecordData UpdateStats()
		{
			statsRecord.ResetUpdates();
			statsRecord.QueueSize = QueueSize;
			statsRecord.EnqueueRate = EnqueueRate;
			statsRecord.DequeueRate = DequeueRate;
			statsRecord.PeakEnqueueRate = enqueueTracker.Peak;
			statsRecord.PeakDequeueRate = dequeueTracker.Peak;
			statsRecord.TotalUpdates = enqueueTracker.Total;
			statsRecord.Records = this.Records;

			return statsRecord.GetDirtyData();
		}
	}

	public class IndexMatchEvent
	{
		bool isCreateEvent = false;
		public byte UpdateType;

		IndexMemberInfo[] matchMembers = new IndexMemberInfo[2];
		public IndexMatchEvent(IndexMemberInfo[] items, bool create, AssociationIdInfo[] OwnerMembers)
		{
			if (items.Length != 2)
				throw new ArgumentException("Match can be created only with exactly 2 items.");

			MatchMembers = items;
			// true maps to UpdateCreate (1) and false to UpdateBreak (2).
			UpdateType = create ? UpdateCreate : UpdateBreak;
			this.OwnerMembers = OwnerMembers;
		}

		public IndexMatchEvent(IndexMemberInfo[] items, byte flag, AssociationIdInfo[] OwnerMembers)
		{
			if (items.Length != 2)
				throw new ArgumentException("Match can be created only with exactly 2 items.");

			MatchMembers = items;
			UpdateType = flag;
			this.OwnerMembers = OwnerMembers;
		}

		public IndexMemberInfo[] MatchMembers
		{
			get { return matchMembers; }
			set { matchMembers = value; }
		}

		public bool IsCreateEvent
		{
			get { return isCreateEvent; }
			set { isCreateEvent = value; }
		}

		AssociationIdInfo[] ownerMembers;
		public AssociationIdInfo[] OwnerMembers
		{
			get { return ownerMembers; }
			set { ownerMembers = value; }
		}

		/// <summary>
		/// Builds one message per direction: the first names member 0 then member 1, and the second
		/// names them the other way round.
		/// </summary>
		public ExternalMatchInfo[] CreateMatchMessage()
		{
			return new ExternalMatchInfo[]{
				new ExternalMatchInfo(MatchMembers[0],MatchMembers[1]),
				new ExternalMatchInfo(MatchMembers[1],MatchMembers[0])
			};
		}

		internal string FirstMemberValue
		{
			get { return MatchMembers[0].Value; }
		}


		public const byte UpdateCreate = 1;
		public const byte UpdateBreak = 2;
		public const byte UpdateValidate = 3;
		internal bool isRetired = false;
		internal bool isValidated = false; 
		internal int sequenceNumber = 0;
		internal IndexMatchEvent nextEvent = null;
		internal int priority;
		internal int retryCount;
		internal int sourceIndex;

		/// <summary>
		/// Follows nextEvent links to the last event in the chain, or returns this when no event
		/// follows.
		/// </summary>
		internal IndexMatchEvent GetTail()
		{
			IndexMatchEvent tmp = this;
			while (tmp.nextEvent != null)
				tmp = tmp.nextEvent;
			return tmp;
		}
	}
}
