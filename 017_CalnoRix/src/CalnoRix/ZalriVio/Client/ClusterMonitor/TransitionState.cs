/*
 * Membership state for a node moving toward a target claim. It tracks elapsed time and exposes a
 * retry token that is cancelled when the state is exited. Rollback runs and discards the
 * registered compensations. CompleteActivation activates the state and enters acknowledgment mode,
 * after which OnTransitionComplated invokes its callback at once with true instead of queuing it
 * with false.
 */
using System;
using System.Threading;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using System.Diagnostics;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class TransitionState : MembershipState
	{
		public TransitionState(MasterClaim targetClaim) 
			: base(targetClaim, MembershipType.Transition | MembershipType.ClusterAware)
		{
			m_retryCancellationTokenSource = new CancellationTokenSource();
			OnExit(Node_exitingTransition);
			m_Sw = Stopwatch.StartNew();
		}

		public CancellationToken RetryCancellationToken
		{
			get
			{
				return m_retryCancellationTokenSource.Token;
			}
		}

		public TimeSpan TimeInTransition
		{
			get
			{
				return m_Sw.Elapsed;
			}
		}

		/// <summary>
		/// Before a rollback or completion, the callback is queued through OnActivation. After
		/// Rollback it is dropped without running.
		/// </summary>
		public void OnTransitionComplated(Action<bool> activation = null)
		{
			lock(m_Sync)
			{
				if(m_Rollbacked)
				{
					if(m_IsAcknowledgmentRollbackMode && null != activation)
					{
						activation(true);
					}

					return;
				}

				if (null != activation)
				{
					OnActivation(() => activation(false));
				}
			}
		}

		public void Rollback()
		{
			lock(m_Sync)
			{
				ClearActivation();
				// Compensations run in the order they were registered, while the lock is held.
				m_compensations.ForEach(c=>c());
				m_compensations.Clear();
				m_Rollbacked = true;
				m_IsAcknowledgmentRollbackMode = false;
			}
		}

		public void OnRollback(Action rollback)
		{
			if(null != rollback)
			{
				m_compensations.Add(rollback);
			}
		}

		/// <summary>
		/// Resets only the rolled-back flag, so later completions queue their callbacks again. The
		/// acknowledgment flag stays as it was.
		/// </summary>
		internal void ClearCompletion()
		{
			lock (m_Sync)
			{
				m_Rollbacked = false;
			}
		}

		internal void CompleteActivation()
		{
			lock(m_Sync)
			{
				Activate();
				m_compensations.Clear();
				m_Rollbacked = true;
				m_IsAcknowledgmentRollbackMode = true;
			}
		}

		private void Node_exitingTransition()
		{
			m_retryCancellationTokenSource.Cancel();
		}

		private readonly Object m_Sync = new Object();
		private readonly CancellationTokenSource m_retryCancellationTokenSource;
		private readonly Stopwatch m_Sw;
		private readonly List<Action> m_compensations = new List<Action>();
		private readonly List<Action> m_activations = new List<Action>();
		private Boolean m_Rollbacked = false;
		private Boolean m_IsAcknowledgmentRollbackMode = false;
	}
}
