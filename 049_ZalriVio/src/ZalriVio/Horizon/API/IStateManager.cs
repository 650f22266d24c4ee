/*
 * Contract for cycle start and end and for connection and collection errors by type and server. It
 * also rebuilds the server list and reads back diagnostics and fault state.
 */
using ZalriVio.Horizon.API.Models;
using System;

namespace ZalriVio.Horizon.API
{
	public interface IStateManager
	{
		void StartCycle();
		void EndCycle();
		void Connected();
		void ConnectionError(Type type, string server, Response error);
		void CollectionError(Type type, string error);
		Diagnostics CreateDiagnosticData();
		FaultsState GetFaultState(string server = null);
		void UpdateConnectionServerList(string[] servers);
	}
}
