/*
 * Extension methods on IRecordsDB look up Azure and AVD records by key, returning null for blank
 * keys or when the stored record is not of the expected type. Most read one named table directly,
 * while the session-host lookup queries machine records instead. A partial class pairs a database
 * resource-change event with its per-index update effects.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace A
{
	internal static class AzureRecordLookupExtensions
	{
		public static paAzureResourceGroup GetResourceGroup(this IRecordsDB recordsDb, string key)
		{
			// Blank or whitespace keys return null before the database is touched.
			if (string.IsNullOrWhiteSpace(key))
			{
				return null;
			}
			// Resource groups are read from the "Folders" table.
			return recordsDb.GetRecord("Folders", key) as paAzureResourceGroup;
		}

		public static paAvdWorkspace GetAvdWorkspace(this IRecordsDB recordsDb, string key)
		{
			if (string.IsNullOrWhiteSpace(key))
			{
				return null;
			}
			return recordsDb.GetRecord("AvdWorkspaces", key) as paAvdWorkspace;
		}

		public static paAvdHostPoolRecord GetAvdHostPool(this IRecordsDB recordsDb, string key)
		{
			if (string.IsNullOrWhiteSpace(key))
			{
				return null;
			}
			return recordsDb.GetRecord("AvdHostPools", key) as paAvdHostPoolRecord;
		}

		public static paAzureMachineRecord GetMachineBySessionHost(this IRecordsDB recordsDb, string key)
		{
			if (string.IsNullOrWhiteSpace(key))
			{
				return null;
			}
			// Builds a query for AzureComputer records whose AvdSessionHostGuid equals the key.
			ResourceDescriptor descriptor = XNY.L("AzureComputer", ClusterDataProvider.CreateFilter("AvdSessionHostGuid", key));
			// A null query result or a first match of another type yields null.
			return recordsDb.Query(descriptor)?.FirstOrDefault<object>() as paAzureMachineRecord;
		}

		public static paAvdApplicationGroup GetAvdApplicationGroup(this IRecordsDB recordsDb, string key)
		{
			if (string.IsNullOrWhiteSpace(key))
			{
				return null;
			}
			return recordsDb.GetRecord("AvdApplicationGroups", key) as paAvdApplicationGroup;
		}
	}

	internal partial class ResourceChangeIndexUpdate
	{
		public ResourceChangeIndexUpdate(DBResourceChangeEventArgs changeEventArgs, Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> indexEffects)
		{
			this.ChangeEventArgs = changeEventArgs;
			this.L = indexEffects;
		}

		public DBResourceChangeEventArgs ChangeEventArgs;
	}
}
