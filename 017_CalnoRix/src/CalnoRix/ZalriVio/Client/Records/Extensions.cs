#region Using Directives

using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;

#endregion

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Common extension methods for RecordsDB functionality
    /// </summary>
    internal static class RecordsDBExtensions
    {
        #region Azure Record Extensions

        /// <summary>
        /// Gets an Azure resource group by name from the RecordsDB
        /// </summary>
        /// <param name="RecordsDB">RecordsDB instance</param>
        /// <param name="ResourceGroupName">Name of the resource group</param>
        /// <returns>paAzureResourceGroup instance or null if not found</returns>
        public static CalnoRix.ZalriVio.Client.Records.Azure.paAzureResourceGroup GetAzureResourceGroup(this CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB RecordsDB, string ResourceGroupName)
        {
            // The blank check runs before RecordsDB is used, so a null or whitespace name returns
            // null without a lookup, even when RecordsDB itself is null.
            if (string.IsNullOrWhiteSpace(ResourceGroupName))
                return null;

            // Resource groups are kept in the "Folders" collection, not in one of their own. The
            // "as" cast gives null both when no record has this name and when the record found is
            // of another type.
            return RecordsDB.GetRecord("Folders", ResourceGroupName) as CalnoRix.ZalriVio.Client.Records.Azure.paAzureResourceGroup;
        }

        /// <summary>
        /// Gets an Azure Virtual Desktop workspace by name from the RecordsDB
        /// </summary>
        /// <param name="RecordsDB">RecordsDB instance</param>
        /// <param name="WorkspaceName">Name of the workspace</param>
        /// <returns>paAvdWorkspace instance or null if not found</returns>
        public static CalnoRix.ZalriVio.Client.Records.Azure.paAvdWorkspace GetAvdWorkspace(this CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB RecordsDB, string WorkspaceName)
        {
            if (string.IsNullOrWhiteSpace(WorkspaceName))
                return null;

            // As with the other name lookups, a record of another type under this name yields
            // null.
            return RecordsDB.GetRecord("AvdWorkspaces", WorkspaceName) as CalnoRix.ZalriVio.Client.Records.Azure.paAvdWorkspace;
        }

        /// <summary>
        /// Gets an Azure Virtual Desktop HostPool by name from the RecordsDB
        /// </summary>
        /// <param name="RecordsDB">RecordsDB instance</param>
        /// <param name="HostPoolName">Name of the HostPool</param>
        /// <returns>paAvdHostPoolRecord instance or null if not found</returns>
        public static CalnoRix.ZalriVio.Client.Records.Azure.paAvdHostPoolRecord GetAvdHostPool(this CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB RecordsDB, string HostPoolName)
        {
            if (string.IsNullOrWhiteSpace(HostPoolName))
                return null;

            return RecordsDB.GetRecord("AvdHostPools", HostPoolName) as CalnoRix.ZalriVio.Client.Records.Azure.paAvdHostPoolRecord;
        }

        /// <summary>
        /// Gets an Azure machine by AVD session host GUID from the RecordsDB
        /// </summary>
        /// <param name="RecordsDB">RecordsDB instance</param>
        /// <param name="SessionHostGuid">GUID of the AVD session host</param>
        /// <returns>paAzureMachineRecord instance or null if not found</returns>
        public static CalnoRix.ZalriVio.Client.Records.Azure.paAzureMachineRecord GetAzureMachineByAvdSessionHostGuid(this CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB RecordsDB, string SessionHostGuid)
        {
            if (string.IsNullOrWhiteSpace(SessionHostGuid))
                return null;

            // Session hosts are found by filtering AzureComputer records on their
            // AvdSessionHostGuid field, not by a keyed lookup on the name.
            var filter = ClusterDataProvider.CreateFilter("AvdSessionHostGuid", SessionHostGuid);
            var resource = new DB.ResourceDescriptor("AzureComputer", filter);
            var machines = RecordsDB.Query(resource);

            // A null result from Query becomes null here through the null-conditional. If several
            // machines share the id, the first one Query yields is used. If none match,
            // FirstOrDefault gives null.
            return machines?.FirstOrDefault() as CalnoRix.ZalriVio.Client.Records.Azure.paAzureMachineRecord;
        }

        /// <summary>
        /// Gets an Azure Virtual Desktop application group by name from the RecordsDB
        /// </summary>
        /// <param name="RecordsDB">RecordsDB instance</param>
        /// <param name="ApplicationGroupName">Name of the application group</param>
        /// <returns>paAvdApplicationGroup instance or null if not found</returns>
        public static CalnoRix.ZalriVio.Client.Records.Azure.paAvdApplicationGroup GetAvdApplicationGroup(this CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB RecordsDB, string ApplicationGroupName)
        {
            if (string.IsNullOrWhiteSpace(ApplicationGroupName))
                return null;

            return RecordsDB.GetRecord("AvdApplicationGroups", ApplicationGroupName) as CalnoRix.ZalriVio.Client.Records.Azure.paAvdApplicationGroup;
        }

        #endregion
    }
}
