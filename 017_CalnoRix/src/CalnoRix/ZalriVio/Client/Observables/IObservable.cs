using System;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.Observables
{
	/// <summary>
	/// A Base interface for the ZalriVio infrastrucutre : IObservable<ZalriVioEvent>
	/// </summary>
	public interface IObservable : IPartitionQueue
	{
		/// <summary>
		/// An event observer unique identifier (doesn't forward to the observer)
		/// </summary>
		Guid Uuid { get; }

        /// <summary>
        /// Called when queued events are dispatched.
        /// </summary>
        void OnDispatchQueued();
	}

	/// <summary>
	/// Tracks the queue and execution timings of an observable.
	/// </summary>
	public interface IObservableLogger
	{
		string Name { get; }

        void OnItemQueued();
		/// <summary>
		/// The elapsed times passed by ref are shared between the executing and executed calls.
		/// </summary>
		void OnItemExecuting(ref CalnoRix.Threading.ThreadTimes intialElapsed);
		void OnItemExecuted(ref CalnoRix.Threading.ThreadTimes intialElapsed);
	}

	public interface IObservableLoggerFactory
	{
		/// <summary>
		/// The name comes from a delegate, so it is read when needed rather than fixed at creation.
		/// </summary>
		IObservableLogger CreateLogger(Func<string> getName);
	}
}
