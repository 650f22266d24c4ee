/*
 * Coordinates transactions that reserve member ids and then run staged commit actions. The manager
 * keeps one transaction per id and a shared case-insensitive map from member id to the transaction
 * holding it. ReserveMember goes through TryLockMembers, which can move a member from a holder
 * that has not yet locked to a newer requester, and records that requester as a waiter on the old
 * holder. The old holder then fails in AcquireCriticalSection, so the checks support reserving
 * members, acquiring the critical section, running CommitActions and then FinalizeTransaction.
 * Rollback, FinalizeTransaction and a failed critical section each end in Dispose, which frees the
 * transaction's member locks through the manager.
 */
using CalnoRix.General;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace CalnoRix.ZalriVio.Client.Records.Associations
{

	public class AssociationTransaction
	{
		private AssociationTransactionManager manager;
		private TransactionInfo _transactionId;
		private DateTime _createTime;
		private DateTime _lastUsed;
		private volatile bool _Disposed;
		private volatile bool Aborted;
		private volatile bool Locked;
		private volatile bool Commited;
		private volatile bool success;
		internal Action cleanupAction;
		private HashSet<string> members;
		private readonly object lockobj = new object();
		private List<Tuple<Action, Action>> actions = new List<Tuple<Action, Action>>();
		private List<Action> rollbackactions = new List<Action>();
		private List<Action> finalizeactions = new List<Action>();
		private readonly CommitState _CommitState = new CommitState();
		/// <summary>
		/// Transactions that took a member from this one while it was unlocked, keyed by id; any
		/// entry makes AcquireCriticalSection fail.
		/// </summary>
		private Dictionary<string, AssociationTransaction> linkedTransactions = new Dictionary<string, AssociationTransaction>();
		/// <summary>
		/// Guards disposal, abort, commit, Locked and waiter registration; Dispose leaves it before
		/// calling manager.Release.
		/// </summary>
		private volatile object aborting = new object();
		/// <summary>
		/// Commit actions added by Append and run by CommitActions, cleared after each run whether
		/// it succeeds or fails.
		/// </summary>
		private List<CommitAction> rollbackaction = new List<CommitAction>();
		private List<CommitAction> finalizecommitaction = new List<CommitAction>();

		public AssociationTransaction(TransactionInfo transId, AssociationTransactionManager manager)
		{
			TransactionInfo = transId;
			this.manager = manager;
			CreateTime = manager.Now();
			LastUsed = CreateTime;
			members = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		}

		public string TransactionId => TransactionInfo.TransactionId;
		public TransactionInfo TransactionInfo { get => _transactionId; set => _transactionId = value; }
		public HashSet<string> Members { get => members; private set => members = value; }
		public DateTime CreateTime { get => _createTime; private set => _createTime = value; }
		public DateTime LastUsed
		{
			get
			{
				return _lastUsed;
			}

			private set
			{
				_lastUsed = value;
			}
		}

		public void ReserveMember(string Id)
		{
			// On failure, existing is the holder that kept the member; its LinkOrder goes into the
			// message and it is attached as BlockingTransaction for the caller.
			if (!manager.TryLockMembers(Id, this,out var existing))
			{
				throw new AssociationException($"Failed to gain access on member id {Id}. Blocking trans order {existing.TransactionInfo.LinkOrder} ({existing.TransactionId})", 2, null)
				{
					BlockingTransaction = existing.TransactionInfo
				};
			}
			LastUsed = manager.Now();
		}

		public IEnumerable<string> GetMemebers()
		{
			lock (lockobj)
				return Members.ToArray();
		}

		internal void AddMember(string Id)
		{
			// A disposed transaction accepts no new members.
			if (this._Disposed)
				throw new InvalidOperationException();
			lock (lockobj)
			{
				var added = Members.Add(Id);
			}
		}

		internal void RemoveMember(string Id)
		{
			lock (lockobj)
			{
				Members.Remove(Id);
			}
		}

		public void AppendAction(Action a, Action rollbackAction = null)
		{
			actions.Add(Tuple.Create(a, rollbackAction));
		}

		public void OnComplete(Action a)
		{
			finalizeactions.Add(a);
		}

		public void OnComplete(CommitAction a)
		{
			finalizecommitaction.Add(a);
		}

		public void Dispose()
		{
			// Repeat calls return at the _Disposed check, so clearing and releasing happen once.
			lock (aborting)
			{
				if (_Disposed)
				{
					return;
				}
				_Disposed = true;
				this.rollbackaction.Clear();
				this.finalizecommitaction.Clear();
				this.actions.Clear();
				this.finalizeactions.Clear();
				rollbackactions.Clear();
			}
			// Release returns early when the id is no longer registered, so the manager frees
			// member locks only once per transaction.
			manager.Release(TransactionInfo.TransactionId);
		}
		public void FinalizeTransaction()
		{
			try
			{
				foreach (var action in this.finalizecommitaction)
				{
					action.Commit(this.CommitState);
				}
				// Phase 3 here matches the finalize branch of GetActionLogByExecutionPhase.
				manager.AssocManager.LogTransactionExecution(this, 3);
				Commited = true;
				LastUsed = manager.Now();
			}
			catch (Exception ex)
			{
				string exStr = "in association Finalize transaction " + sxDebug.GetRecursiveException(ex) + ex.StackTrace;
				AssociationTransactionManager.Log.Error(exStr);
				throw ex;
			}
			finally
			{
				// Runs on success and failure, so finalizing always gives up the member locks.
				Dispose();
			}
		}

		internal void CommitActions()
		{
			bool run=false;
			try
			{
				lock(aborting)
				{
					// Commit needs a live transaction; this throw happens before run is set, so it
					// triggers no Rollback.
					if (_Disposed || Aborted) throw new AssociationException("Tranaction was disposed most likely due to timeout.", 4, null);
					try
					{
						// From here commit actions may have changed CommitState, so any later
						// failure rolls back in the catch below.
						run = true;
						foreach (var action in this.rollbackaction)
						{
							action.Commit(this.CommitState);
						}
						success = true;
						LastUsed = manager.Now();
					}
					finally
					{
						this.rollbackaction.Clear();
						manager.AssocManager.LogTransactionExecution(this, 1);
					}
				}	

			}
			catch (Exception)
			{
				if (run)
				{
					Rollback();
				}
				throw;
				
			}
		}

		public void Rollback(Func<bool> shouldRollback = null)
		{
			try
			{
				lock (aborting)
				{
					// With no predicate the state is always rolled back; with one, only when it
					// returns true, yet Dispose and the phase 2 log in finally run either way.
					if (!(null != shouldRollback) || shouldRollback())
					{
						Aborted = true;
						_CommitState.Rollback();
					}
				}
			}
			finally
			{
				Dispose();
				manager.AssocManager.LogTransactionExecution(this, 2);
			}
			
		}
		
		public CommitState CommitState => _CommitState;

		internal void AcquireCriticalSection()
		{
			bool dispose = false;
			try
			{
				lock (aborting)
				{
					if (_Disposed )
					{
						throw new AssociationException("Tranaction was disposed most likely due to timeout.", 4, null);
					}
					// If B took a member from A, A's list holds B; A then throws with the waiter
					// of lowest LinkOrder as the blocker (orders 7 and 4 give 4) and disposes
					// itself in finally.
					dispose = linkedTransactions.Count > 0;
					if (dispose)
					{
						var blocking = linkedTransactions.Values.OrderBy(x => x.TransactionInfo.LinkOrder).First();
						linkedTransactions.Clear();
						throw new AssociationException($"Failed to gain critical section access. Blocking transaction order {blocking.TransactionInfo.LinkOrder}", 2, null)
						{
							BlockingTransaction = blocking.TransactionInfo
						};
					}
					else
					{
						LastUsed = manager.Now();
						// Once Locked, RegisterWaiter refuses new waiters, so TryLockMembers can
						// no longer move this transaction's members away.
						Locked = true;
					}
				}
			}
			finally
			{
				if (dispose)
					Dispose();
			}
		}

		internal bool RegisterWaiter(AssociationTransaction locking)
		{
			lock (aborting) {
				if (Locked)
				{
					return false;
				}
				linkedTransactions[locking.TransactionId] = locking;
				return true;
			}
		}

		internal bool IsExpired()
		{
			// Example: LastUsed 10:00 and Now 10:05:30 is 5.5 minutes, so expired; exactly 5
			// minutes is not.
			return manager.Now().Subtract(LastUsed).TotalMinutes > 5;
		}
		internal void AbortIfStale()
		{
			lock(aborting)
			{
				// Already finished transactions are left alone.
				if (_Disposed || Commited)
					return;
			}
			try
			{
				AssociationTransactionManager.Log.Warn(
					$"Aborting transaction at {manager.Now(): yyyy-MM-ddTHH:mm:ss}. Created: {CreateTime: yyyy-MM-ddTHH:mm:ss}, Last Used: {LastUsed: yyyy-MM-ddTHH:mm:ss}, locked: {Locked}, commited: {success}.");
				// The state is rolled back only when CommitActions succeeded but finalize has not
				// run; Rollback disposes in every case, so a stale transaction always releases its
				// members.
				Rollback(
					() => success && !Commited
				);
			}
			catch (Exception ex)
			{
				AssociationTransactionManager.Log.Error(
					$"Failed to abort transaction at {manager.Now(): yyyy-MM-ddTHH:mm:ss}. Created: {CreateTime: yyyy-MM-ddTHH:mm:ss}, Last Used: {LastUsed: yyyy-MM-ddTHH:mm:ss}, locked: {Locked}, commited: {success}.",
					ex);
			}
		}
		public void Append(CommitAction action)
		{
			// Queued for CommitActions; OnComplete(CommitAction) feeds the separate finalize list.
			this.rollbackaction.Add(action);
		}
		public IEnumerable<CommitActionInfo> GetActionLogByExecutionPhase(int phase)
		{
			// Evaluated lazily. Phase 3 reads the finalize actions and other phases read
			// CommitState's log. Members is joined as "a;b" at enumeration time.
			if (phase == 3)
			{

				foreach (var action in this.finalizecommitaction)
				{
					var actionInfo = CommitState.CreateInfo(action, "finalize");
					actionInfo.TransactionId = TransactionId;
					actionInfo.Members = String.Join(";", GetMemebers());
					yield return actionInfo;


				}
			}
			else
			{

				foreach (var action in this.CommitState.GetActionLogByExecutionPhase(phase))
				{
					action.TransactionId = TransactionId;
					action.Members = String.Join(";", GetMemebers());
					yield return action;
				}
			}
		}
	}

	public class AssociationTransactionManager
	{
		internal static readonly log4net.ILog Log = log4net.LogManager.GetLogger("AssociationTransactionManager");
		/// <summary>
		/// Shared owner map for all transactions, read and written only under lockobj inside this
		/// class.
		/// </summary>
		public Dictionary<string, AssociationTransaction> memberLockState;
		public ConcurrentDictionary<string, AssociationTransaction> transactions;
		private DateTime StarTime;
		private IAssociationNodeManager _assocManger;
		public IAssociationNodeManager AssocManager { get => _assocManger; private set => _assocManger = value; }
		private Stopwatch stopWatch;
		private object lockobj = new object();

		public AssociationTransactionManager(IAssociationNodeManager manager)
		{
			memberLockState = new Dictionary<string, AssociationTransaction>(StringComparer.OrdinalIgnoreCase);
			transactions = new ConcurrentDictionary<string, AssociationTransaction>();
			stopWatch=Stopwatch.StartNew();
			StarTime = DateTime.Now;
			AssocManager = manager;
		}
		/// <summary>
		/// Start wall time plus stopwatch elapsed, so later changes to the system clock do not
		/// shift expiry checks.
		/// </summary>
		public DateTime Now()
		{
			return StarTime.Add(stopWatch.Elapsed);
		}
		public bool TryLockMembers(string memberId,AssociationTransaction trans, out AssociationTransaction existing)
		{

			lock (lockobj)
			{
				// A free member goes straight to the requester.
				if(!memberLockState.TryGetValue(memberId,out existing))
				{
					memberLockState[memberId] = trans;
					trans.AddMember(memberId);
					return true;
				}
				// Same transaction id (ignoring case): a holder with lower LinkOrder is replaced
				// only once expired, e.g. holder order 1 and request order 2 succeeds after 5 idle
				// minutes; otherwise ownership is unchanged, and an equal or higher holder order
				// still returns true.
				if(string.Compare(trans.TransactionId, existing.TransactionId, true) == 0)
				{
					if(existing.TransactionInfo.LinkOrder< trans.TransactionInfo.LinkOrder)
					{
						if(existing.IsExpired())
						{
							existing.AbortIfStale();
							memberLockState[memberId] = trans;
							trans.AddMember(memberId);
							return true;
						}
						return false;
					}
					return true;
				}
				// Different transaction: the member moves to the requester unless the holder is
				// already Locked, and the requester becomes the holder's waiter.
				if(existing.RegisterWaiter(trans))
				{
					existing.RemoveMember(memberId);

					trans.AddMember(memberId);
					memberLockState[memberId] = trans;
					return true;
				}
				return false;
			}
		}
		public void Release(string id)
		{
			// Removing from transactions first lets only one caller per id clear its locks.
			if (!transactions.TryRemove(id, out var transaction))
				return;
			lock (lockobj)
			{
				foreach (var memberId in transaction.GetMemebers())
				{
					if (memberLockState.TryGetValue(memberId, out var existing))
					{
						// Only entries still owned by this id are removed, since members may
						// already belong to another transaction.
						if (existing.TransactionId == id)
						{
							memberLockState.Remove(memberId);
						}
					}
				}
			}

		}
		
		public AssociationTransaction Get(TransactionInfo id)
		{
			transactions.TryGetValue(id.TransactionId, out var trans);
			return  trans;
		}
		public AssociationTransaction GetOrCreate(TransactionInfo id)
		{
			// Transactions are created on first request and stay registered until Release removes
			// them.
			return transactions.GetOrAdd(id.TransactionId, (t) => new AssociationTransaction(id, this));
		}

	}
}
