/*
 * Adds lookup helpers to IRecordsDB that fetch Azure and virtual desktop records by guid. Most
 * read one record from a named table by key and cast it with as, so a missing record or one of
 * another type comes back as null. Session hosts are instead found by a filtered query over Azure
 * computer records.
 */
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System.Linq;

namespace paClient.Plugins.AzureVirtualDesktop
{
    internal static class Extensions
    {
        public static paAzureResourceGroup GetAzureResourceGroup(this IRecordsDB db, string guid)
        {
            // Blank or whitespace guids return null before the database is touched, as in every
            // method here.
            if (string.IsNullOrWhiteSpace(guid))
            {
                return null;
            }

            // Resource groups are read from the Folders table.
            return db.GetRecord(ZalriVioTableNames.Folders, guid) as paAzureResourceGroup;
        }

        public static paAvdWorkspace GetAvdWorkspace(this IRecordsDB db, string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
            {
                return null;
            }

            return db.GetRecord(ZalriVioTableNames.AvdWorkspaces, guid) as paAvdWorkspace;
        }

        public static paAvdHostPoolRecord GetAvdHostPool(this IRecordsDB db, string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
            {
                return null;
            }

            return db.GetRecord(ZalriVioTableNames.AvdHostPools, guid) as paAvdHostPoolRecord;
        }

        public static paAzureMachineRecord GetSessionHost(this IRecordsDB db, string sessionHostGuid)
        {
            if (string.IsNullOrWhiteSpace(sessionHostGuid))
            {
                return null;
            }

            // The filter matches records whose session host guid field equals the given value.
            var descriptor = ResourceDescriptorFactory.Create(RecordsGroupType.AzureComputer, CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.ClusterDataProvider.CreateFilter(RecordFields.AvdSessionHostGuid, sessionHostGuid));

            // Only the first match is used, and a null query result also yields null.
            return db.Query(descriptor)?.FirstOrDefault() as paAzureMachineRecord;

        }

        public static paAvdApplicationGroup GetAvdApplicationGroup(this IRecordsDB db, string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
            {
                return null;
            }

            return db.GetRecord(ZalriVioTableNames.AvdApplicationGroups, guid) as paAvdApplicationGroup;
        }
    }
}
