using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using System;

namespace A
{
	/// <summary>
	/// Interface for a service for getting the current time.
	/// </summary>
	internal interface EBI
	{
		/// <summary>
		/// Current time; the shown implementation returns UTC.
		/// </summary>
		DateTime M { get; }
	}
}
