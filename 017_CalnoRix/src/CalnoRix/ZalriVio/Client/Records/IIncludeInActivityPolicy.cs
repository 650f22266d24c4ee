using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Records
{
	/// <summary>
	/// A Marking interface that states that a record should be included in queries/views SYNCHRONOUSLY
	/// </summary>
	public interface IIncludeInActivityPolicy
	{
	    /// <summary>
	    /// Which kind of inclusion policy this is.
	    /// </summary>
	    IncludeInActivityPolicyEnum PolicyType { get; }

        /// <summary>
        /// Decides whether a record belongs in a query or view.
        /// </summary>
        bool ShouldInclude(paRecord paRecord);
        /// <summary>
        /// Decides the same for an event.
        /// </summary>
        bool ShouldIncludeEvent(IRecordEventArgs recordEventArgs);
	}
}
