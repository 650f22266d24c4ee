/*
 * ISystemClock that reads the real current UTC time from DateTime.UtcNow on every access.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace paClient.Core.Infrastructure.AgentsManagement.AgentStateReporting
{
	internal class VirtualSystemClock : ISystemClock
	{
		public DateTime UtcNow
		{
			get { return DateTime.UtcNow; }
		}
	}
}
