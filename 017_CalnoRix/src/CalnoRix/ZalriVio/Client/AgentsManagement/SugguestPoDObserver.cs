/*
 * Counts the records of the Processes resource in a records database and raises
 * ProcessThresholdCrossed when the count moves from one side of ProcessThreshold to the other.
 * StartObserving resets the counters and subscribes a record observable whose snapshot, add and
 * remove callbacks feed Update with the snapshot size, +1 or -1. It also registers the observable
 * and a callback that clears _isObserving in components. Counter state is changed under
 * syncObject, and the event is raised outside the lock.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
	public class SugguestPoDObserver : DBObserver, ISugguestPoDObserver
	{
		private readonly object syncObject = new object();

		private readonly IRecordsDB recordsDB;
		private readonly IAgentsManager agentsManager;

		// variables below are protected by locked object syncObject
		private bool _isProcessThresholdCrossed;
		private int _processCount, _processThreshold;
		private bool _isObserving;

		public SugguestPoDObserver(IRecordsDB recordsDB, IAgentsManager agentsManager)
		{
			this.recordsDB = recordsDB;
			this.agentsManager = agentsManager;
		}

		public int ProcessThreshold
		{
			get => _processThreshold;
			set => _processThreshold = value;
		}

		public int ProcessCount { get => _processCount; set => _processCount = value; }
		/// <summary>
		/// Strictly greater: with a threshold of 10, a count of 10 is not crossed and 11 is.
		/// </summary>
		public bool IsThresholdCrossed => ProcessCount > _processThreshold;

		public event EventHandler ProcessThresholdCrossed;

		/// <summary>
		/// Applies the delta only while _isObserving is false, and notifies on a change in either
		/// direction. With threshold 10, going from 10 to 11 notifies and going back from 11 to 10
		/// notifies again. A rise is not notified while the agents manager reports processes
		/// disabled, though the stored crossed state still changes.
		/// </summary>
		private void Update(int newProcessCountDelta)
		{
			var doNotify = false;

			lock (syncObject)
			{
				if (_isObserving)
					return;
				_processCount += newProcessCountDelta;

				var newIsProcessThresholdCrossed = IsThresholdCrossed;
				doNotify = (newIsProcessThresholdCrossed != _isProcessThresholdCrossed);
				this._isProcessThresholdCrossed = newIsProcessThresholdCrossed;

				// a rise above the threshold is not notified while processes are disabled
				if (newIsProcessThresholdCrossed && doNotify)
					if (agentsManager.ProcessDisabled)
						doNotify = false;
			}

			// Raising after leaving the lock keeps handlers from running while syncObject is held.
			if (doNotify)
				ProcessThresholdCrossed?.Invoke(this, EventArgs.Empty);
		}

		protected override void StartObserving()
		{
			lock (syncObject)
			{
				this._isObserving = false;
				ResetVariablesUnsafe();

				var recordObservable = recordsDB.CreateRecordObservable(new ResourceDescriptor("Processes", RecordsDBQueryType.Records));

				// A snapshot adds its whole record count to the counter that ResetVariablesUnsafe
				// just set to zero.
				recordObservable.OnSnapshot(records => Update(records.Count));
				var recordAddObservable = recordObservable.OnAdd(add => Update(1));
				recordObservable.OnRemove(remove => Update(-1));
				recordObservable.Activate();

				components.Add(recordObservable);

				// handle sink of stopped event
				var sinkRemover = components.Add(() =>
				{
					lock (syncObject)
						_isObserving = false;
				});
			}
		}
		/// <summary>
		/// The caller must hold syncObject, as StartObserving does.
		/// </summary>
		private void ResetVariablesUnsafe()
		{
			this._processCount = 0;
			this._isProcessThresholdCrossed = false;
		}
	}
}
