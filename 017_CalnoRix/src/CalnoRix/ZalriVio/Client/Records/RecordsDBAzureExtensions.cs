using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Each lookup returns null for a null, empty or whitespace-only ID, and for a stored record
    /// that is not of the requested type.
    /// </summary>
    internal static class RecordsDBAzureExtensions
    {
        /// <summary>
        /// Retrieves paAzureResourceGroup record based on its GUID. The GUID is identical to the Azure resource group ID.
        /// </summary>
        /// <param name="recordsDB">The IRecordsDB instance to use.</param>
        /// <param name="guid">The ID of the resource group record to retrieve.</param>
        public static paAzureResourceGroup GetAzureResourceGroupRecord(this IRecordsDB recordsDB, string guid)
        {
            // A blank ID returns at once and is never passed to the store.
            if (string.IsNullOrWhiteSpace(guid))
                return null;

            // Resource groups are kept in the "Folders" table, so the as-cast yields null when the
            // GUID belongs to some other kind of folder record.
            return recordsDB.GetRecord("Folders", guid) as paAzureResourceGroup;
        }

        /// <summary>
        /// Retrieves paAvdWorkspace record based on its GUID. The GUID is identical to the ARM resource ID of the Azure Virtual Desktop Workspace.
        /// </summary>
        /// <param name="recordsDB">The IRecordsDB instance to use.</param>
        /// <param name="guid">The ID of the Workspace record to retrieve.</param>
        public static paAvdWorkspace GetAvdWorkspaceRecord(this IRecordsDB recordsDB, string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
                return null;

            return recordsDB.GetRecord("AvdWorkspaces", guid) as paAvdWorkspace;
        }

        /// <summary>
        /// Retrieves paAvdHostPoolRecord record based on its GUID. The GUID is identical to the ARM resource ID of the Azure Virtual Desktop Host Pool, or a complement ID for XenApp/XenDesktop Site.
        /// </summary>
        /// <param name="recordsDB">The IRecordsDB instance to use.</param>
        /// <param name="guid">The ID of the Host Pool record to retrieve.</param>
        public static paAvdHostPoolRecord GetAvdHostPoolRecord(this IRecordsDB recordsDB, string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
                return null;

            return recordsDB.GetRecord("AvdHostPools", guid) as paAvdHostPoolRecord;
        }

        /// <summary>
        /// Retrieves paAzureMachineRecord record based on its aparent Azure Virtual Desktop Session Host GUID.
        /// </summary>
        /// <param name="recordsDB">The IRecordsDB instance to use.</param>
        /// <param name="id">The ID of the Azure Virtual Desktop Session Host record (paAvdSessionHostRecord) to retrieve.</param>
        public static paAzureMachineRecord GetrecordByAvdSessionHostGuid(this IRecordsDB recordsDB, string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return null;

            // The machine is not fetched by key; it is found by filtering AzureComputer records on
            // their AvdSessionHostGuid field.
            var descriptor = RecordsDBHelper.GetResourceDescriptor("AzureComputer", ClusterDataProvider.CreateFilter("AvdSessionHostGuid", id));

            // The null-conditional covers a null query result. With no match FirstOrDefault gives
            // null, and with several matches only the first one the query returns is used.
            var result = recordsDB.Query(descriptor)?.FirstOrDefault();
            return result as paAzureMachineRecord;
        }

        /// <summary>
        /// Retrieves paAvdApplicationGroup record based on its GUID. The GUID is identical to the ARM resource ID of the Azure Virtual Desktop Application Group.
        /// </summary>
        /// <param name="recordsDB">The IRecordsDB instance to use.</param>
        /// <param name="guid">The ID of the Application Group record to retrieve.</param>
        public static paAvdApplicationGroup GetAvdApplicationGroupRecord(this IRecordsDB recordsDB, string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
                return null;

            return recordsDB.GetRecord("AvdApplicationGroups", guid) as paAvdApplicationGroup;
        }
    }
}
