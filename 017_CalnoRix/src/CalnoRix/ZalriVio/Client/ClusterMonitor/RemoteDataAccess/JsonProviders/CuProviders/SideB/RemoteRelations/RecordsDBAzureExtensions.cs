/*
 * Lookup helpers on IRecordsDB for Azure and AVD records. Four of them read a record by ID from a
 * named table and cast it; one instead queries "AzureComputer" records by session host GUID. Each
 * returns null for a null, empty or whitespace key, or when the found record is of another type.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.CuProviders.SideB.RemoteRelations
{
	internal static class RecordsDBAzureExtensions
	{
		public static paAzureResourceGroup GetAzureResourceGroup(this IRecordsDB recordsDB, string id)
		{
			if (string.IsNullOrWhiteSpace(id))
			{
				return null;
			}
			// Resource groups are read from the "Folders" table, not from a table of their own.
			return recordsDB.GetRecord("Folders", id) as paAzureResourceGroup;
		}

		public static paAvdWorkspace GetAvdWorkspace(this IRecordsDB recordsDB, string id)
		{
			if (string.IsNullOrWhiteSpace(id))
			{
				return null;
			}
			return recordsDB.GetRecord("AvdWorkspaces", id) as paAvdWorkspace;
		}

		public static paAvdHostPoolRecord GetAvdHostPool(this IRecordsDB recordsDB, string id)
		{
			if (string.IsNullOrWhiteSpace(id))
			{
				return null;
			}
			return recordsDB.GetRecord("AvdHostPools", id) as paAvdHostPoolRecord;
		}

		public static paAzureMachineRecord GetAzureMachineBySessionHostGuid(this IRecordsDB recordsDB, string sessionHostGuid)
		{
			if (string.IsNullOrWhiteSpace(sessionHostGuid))
			{
				return null;
			}
			ResourceDescriptor descriptor = global::FolderTreeSync.QueryResourceResolver.BuildResourceDescriptor("AzureComputer", CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.ClusterDataProvider.CreateFilter("AvdSessionHostGuid", sessionHostGuid));
			// A null query result or no match gives null; with several matches only the first is
			// returned.
			return recordsDB.Query(descriptor)?.FirstOrDefault() as paAzureMachineRecord;
		}

		public static paAvdApplicationGroup GetAvdApplicationGroup(this IRecordsDB recordsDB, string id)
		{
			if (string.IsNullOrWhiteSpace(id))
			{
				return null;
			}
			return recordsDB.GetRecord("AvdApplicationGroups", id) as paAvdApplicationGroup;
		}
	}
}
