/*
 * Extension methods on IRecordsDB that fetch Azure and Avd records. Each returns null for a null,
 * empty or whitespace id without touching the database. Every lookup ends in an as cast, so a
 * missing record or one of another type also gives null.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Linq;

namespace FolderTreeSync
{
    internal static class AzureRecordLookup
    {
		public static paAzureResourceGroup GetResourceGroup(this IRecordsDB recordsDB, string recordId)
		{
			if(string.IsNullOrWhiteSpace(recordId))
			{
				return null;
			}

            // Resource groups are looked up in the Folders table, not in a table of their own.
            return recordsDB.GetRecord("Folders", recordId) as paAzureResourceGroup;
		}

        public static paAvdWorkspace GetAvdWorkspace(this IRecordsDB recordsDB, string recordId)
        {
            if (string.IsNullOrWhiteSpace(recordId))
            {
                return null;
            }

            return recordsDB.GetRecord("AvdWorkspaces", recordId) as paAvdWorkspace;
        }

        public static paAvdHostPoolRecord GetAvdHostPool(this IRecordsDB recordsDB, string recordId)
        {
            if (string.IsNullOrWhiteSpace(recordId))
            {
                return null;
            }

            return recordsDB.GetRecord("AvdHostPools", recordId) as paAvdHostPoolRecord;
        }

        /// <summary>
        /// This is not a lookup by record id. It queries AzureComputer records whose
        /// AvdSessionHostGuid matches and returns the first one, so with several matches the
        /// query's order decides which is returned.
        /// </summary>
        public static paAzureMachineRecord GetAzureMachine(this IRecordsDB recordsDB, string avdSessionHostGuid)
        {
            if (string.IsNullOrWhiteSpace(avdSessionHostGuid))
            {
                return null;
            }


            var descriptor = QueryResourceResolver.BuildResourceDescriptor("AzureComputer", ClusterDataProvider.CreateFilter("AvdSessionHostGuid", avdSessionHostGuid));
            var records = recordsDB.Query(descriptor);

            return records?.FirstOrDefault() as paAzureMachineRecord;
        }

        public static paAvdApplicationGroup GetAvdApplicationGroup(this IRecordsDB recordsDB, string recordId)
        {
            if (string.IsNullOrWhiteSpace(recordId))
            {
                return null;
            }

            return recordsDB.GetRecord("AvdApplicationGroups", recordId) as paAvdApplicationGroup;
        }
    }
}
