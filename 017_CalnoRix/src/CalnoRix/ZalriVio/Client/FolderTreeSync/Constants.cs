/*
 * Shared names, labels and numbers for the folder-tree sync. The top-level folder names, the
 * synced folder names and the Azure subfolder name are combined by Utils, HardcodedFoldersConfig
 * and the path providers into backslash-separated folder paths. The operation names and batch
 * sizes are kept here as one source of truth. The fields are static but not readonly or const.
 */
namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    public static class Constants
    {
        internal static string RootFolderName = "RootFolder";
        internal static string DefaultName = "Default";
        /// <summary>
        /// "EUC Environments" is the plain folder name that Utils.GetEucEnvironmentsFolderPath
        /// uses. SyncInstancePathProvider swaps its lowercase form for EucEnvironmentsSyncName, so
        /// the two names must stay different strings.
        /// </summary>
        internal static string EucEnvironmentsFolder = "EUC Environments";
        internal static string CloudConnectionsFolder = "Cloud Connections";

        internal static class ObjectTypes
        {
            internal static string ComputerType = "Computer";
            internal static string FolderType = "Folder";
        }

        internal static class ExtensionInfo
        {
            internal static string ExtensionName = "FolderTreeSync";
            internal static string Namespace => "CalnoRix.ZalriVio.Client.FolderTreeSync";

            internal static class ExtensionMetadata
            {
                internal static string ExtensionNameKey = "extension_name";
            }
        }

        internal static class SyncNames
        {
            /// <summary>
            /// These names also serve, lowercased, as the lookup keys in HardcodedFoldersConfig.
            /// AzureMachinePathProvider uses CloudConnectionsSyncName as the second segment of
            /// every Azure path.
            /// </summary>
            internal static string EucEnvironmentsSyncName = "EUC Environments Sync";
            internal static string CloudConnectionsSyncName = "Cloud Connections Sync";
        }

        public static class AzureFolders
        {
            /// <summary>
            /// AzureMachinePathProvider inserts this segment between the subscription and the host
            /// pool name for AVD machines.
            /// </summary>
            public static string AzureVirtualDesktop = "Azure Virtual Desktop";
        }

        internal static class SyncLimits
        {
            internal static int MaxBatchSize = 100;
            internal static int BatchSize = 10;
        }

        internal static class SyncOperations
        {
            internal static string SyncOperationName = "FolderTreeSyncOperation";
            internal static string GetAzureMachineRecordsOperation = "GetAzureMachineRecords";
            internal static string GetEucMachineRecordsOperation = "GetEucMachineRecords";
            internal static string ApplyFolderMappingRulesOperation = "ApplyFolderMappingRules";
            internal static string ApplyPrecedenceFilterOperation = "ApplyPrecedenceFilterToComputerObjects";
            internal static string ConvertRecordsOperation = "ConvertExternalMachineRecordsToZalriVioComputerObjects";
            internal static string ConvertRecordsAltOperation = "ConvertExternalMachineRecordsToZalriVioComputerObjects";
            internal static string GetZalriVioObjectsChangesetOperation = "GetZalriVioObjectsChangeset";
            internal static string UpdateRemoveComputersListOperation = "UpdateRemoveComputersList";
            internal static string UpdateRemoveFoldersListOperation = "UpdateRemoveFoldersList";
            internal static string ApplySyncChangesOperation = "ApplySyncChanges";
        }
    }
}
