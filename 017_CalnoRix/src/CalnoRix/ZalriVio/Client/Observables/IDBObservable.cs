using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.Observables
{
	/// <summary>
	/// An observable over one DB resource, with its own event queue and stats.
	/// </summary>
	public interface IDBObservable : IDisposable, IObservable, IPartitionQueue
	{
		#region Public Methods

        /// <summary>
        /// Perfors a full activation - initial state, dispatch outstanding events.
        /// </summary>
		void Activate();

		#endregion

		#region Public Properties

		/// <summary>
		/// Stays false until activation, which delivers the initial state and any queued events.
		/// </summary>
		bool Activated { get; }
		ResourceDescriptor ObservedResource { get; }

		#endregion

		#region Internal Methods

		/// <summary>
		/// The threadpool version of Notify. We can't call Notify()..
		/// </summary>
		void DispatchEvents();

	    /// <summary>
	    /// Activates from the given snapshot of the initial state.
	    /// </summary>
	    void ActivateInternal(IList<object> snapshot);

		#endregion

        ObservableStat Stats { get; }
	}
}
