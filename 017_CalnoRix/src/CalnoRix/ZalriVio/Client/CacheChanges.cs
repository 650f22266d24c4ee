/*
 * Collects pending cache changes as an ordered linked list of per-record change requests. Beside
 * the list it holds process records, an optional transaction and the channel event tied to the
 * batch. Callers append requests directly, as column-specific flush requests, or from an update
 * result that also brings in another batch's requests. Each request can subscribe to its record's
 * Disposing event so that it detaches when the record goes away.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
	public partial class CacheChanges
	{
		/// <summary>
		/// Both collections start empty, so Count and the Add methods work at once. ChannelData and
		/// Transaction stay null until they are set.
		/// </summary>
		public CacheChanges()
		{
			ChangeRequests = new LinkedList<RecordChangeRequest>();
			Processes = new List<paRecord>();
		}

		public ChannelConnectionEventArgs ChannelData { get; set; }

		public List<paRecord> Processes { get; set; }

		public LinkedList<RecordChangeRequest> ChangeRequests { get; set; }

		public CacheTransaction Transaction { get; set; }

		/// <summary>
		/// Replaces any earlier Transaction with a new one of the given type and returns it, so
		/// only the latest created transaction stays reachable here.
		/// </summary>
		public CacheTransaction CreateTransaction(CacheTransactionType type)
		{
			this.Transaction = new CacheTransaction(type);
			return this.Transaction;
		}

		/// <summary>
		/// Counts only the queued change requests. Entries in Processes are not included.
		/// </summary>
		public int Count
		{
			get
			{
				return this.ChangeRequests.Count;
			}
		}

		public void AddChangeRequest(RecordChangeRequest req)
		{
			var node = this.ChangeRequests.AddLast(req);
		}

		public void AddChangeRequest(paRecord oRecord, CacheChangeType ChangeType)
		{
			var node = this.ChangeRequests.AddLast(new RecordChangeRequest(oRecord, ChangeType));
		}

		public void AddSpecificFlushRequest(paRecord oRecord, IEnumerable<string> columns)
		{
			this.ChangeRequests.AddLast(new RecordChangeRequest(oRecord, CacheChangeType.FlushSpecific, columns));
		}

		/// <summary>
		/// When the result has entries, queues a FlushSpecific request built from its old values,
		/// so Properties lists the changed columns. Any requests for affected records are appended
		/// after it. Example: a result with two old values and an affected batch of three requests
		/// adds four nodes, with the flush first.
		/// </summary>
		internal void ApplyUpdateResult(paRecord record, RecordUpdateResult result)
		{
			if (result.Count > 0)
			{
				this.ChangeRequests.AddLast(new RecordChangeRequest(record, CacheChangeType.FlushSpecific, result.GetOldValues()));
			}

			if (result.HasAddionalChanges)
			{
				this.AddChangeRequests(result.AffectedRecordChanges);
			}
		}

		/// <summary>
		/// Appends the other batch's request objects in their order, so the same instances end up
		/// in both lists.
		/// </summary>
		private void AddChangeRequests(CacheChanges changes)
		{
			foreach (var item in changes.ChangeRequests)
			{
				this.ChangeRequests.AddLast(item);
			}
		}
	}

	public class RecordChangeRequest
	{
		object lockObject = new object();

		private Dictionary<string, object> m_OldValues;

		public RecordChangeRequest(paRecord Record, CacheChangeType ChangeType)
		{
			this.oRecord = Record;
			this.ChangeType = ChangeType;
		}

		public RecordChangeRequest(paRecord Record, CacheChangeType ChangeType, IEnumerable<string> fields) : this (Record, ChangeType)
		{
			this.Properties = fields;
		}

		public RecordChangeRequest(paRecord Record, CacheChangeType ChangeType, Dictionary<string, object> fieldsWithOldValues)
			: this(Record, ChangeType)
		{
			this.m_OldValues = fieldsWithOldValues;
			// Properties is the dictionary's live Keys view, so keys added to the dictionary later
			// also appear here.
			this.Properties = fieldsWithOldValues.Keys;
		}

		public paRecord oRecord { get; set; }
		public CacheChangeType ChangeType { get; set; }
		public IEnumerable<string> Properties;
		public static RecordChangeRequest CreateFlushRequest(paRecord record, params string[] fields)
		{
			return new RecordChangeRequest(record, CacheChangeType.FlushSpecific, fields);
		}

		/// <summary>
		/// A request with no record counts as disposed.
		/// </summary>
		public bool RecordDisposed
		{
			get
			{
				if (this.oRecord != null)
				{
					return this.oRecord.IsDisposed;
				}

				return true;
			}
		}
		/// <summary>
		/// this will wait for record to be disposed and will dispose itself
		/// </summary>
		public void MonitorRecord()
		{
			// Subscribing before the IsDisposed check means a disposal that happens after the
			// check still reaches recordDisposing. oRecord must be non-null here.
			oRecord.Disposing += new EventHandler(recordDisposing);

			if (this.oRecord.IsDisposed)
			{
				Dispose();
			}
		}

		private void recordDisposing(object sender, EventArgs e)
		{
			this.Dispose();
		}

		/// <summary>
		/// Removing a freshly created delegate works because delegates compare equal by target and
		/// method. The lock stops calls coming from the event and from MonitorRecord from
		/// interleaving.
		/// </summary>
		public void Dispose()
		{
			lock (lockObject)
			{
				this.oRecord.Disposing -= new EventHandler(recordDisposing
					);
			}
		}

	}

	public class ChannelConnectionEventArgs
	{

		/// <summary>
		/// Shared sentinel whose Time is taken once, when the type is first initialized.
		/// </summary>
		public static readonly ChannelConnectionEventArgs Empty = new ChannelConnectionEventArgs(Guid.Empty, CacheChangeType.Add);

		private ChannelConnectionEventArgs(Guid channelId, CacheChangeType type)
		{
			this.ChannelId = channelId;
			this.ChangeType = type;
			this.Time = System.DateTime.Now;
		}

		public ChannelConnectionEventArgs(Guid channelId, CacheChangeType type, System.DateTime time)
		{
			this.ChannelId = channelId;
			this.ChangeType = type;
			this.Time = time;
		}

		public Guid ChannelId { get; private set; }
		public CacheChangeType ChangeType { get; private set; }
		public System.DateTime Time { get; private set; }

		public bool IsEmpty()
		{
			// Compares by reference to Empty, so any other instance whose channel is Guid.Empty
			// also counts as empty.
			return this == Empty || this.ChannelId == Guid.Empty;
		}
	}
}
