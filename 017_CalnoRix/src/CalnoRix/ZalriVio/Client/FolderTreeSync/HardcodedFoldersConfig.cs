/*
 * Maps the two synced top-level folders to fixed GUIDs. A folder gets one only when its name
 * matches a known sync name and its path sits directly under the organization.
 * GetHardcodedFolderGuid looks up the folder name in a table built on each call. It then asks that
 * entry for the expected path and compares it with Utils.RecordPathEqualsToPath, so case and a
 * trailing backslash are ignored.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    public static class HardcodedFoldersConfig
    {
        /// <summary>
        /// Example: orgName "Acme", folderName "Cloud Connections Sync" and folderPath "acme\cloud
        /// connections sync\" both normalize to "acme\cloud connections sync\", so the Cloud
        /// Connections GUID is returned. The same name at a deeper path returns null, and a null
        /// folderName throws on ToLower.
        /// </summary>
        public static Guid? GetHardcodedFolderGuid(
            string orgName,
            string folderName,
            string folderPath)
        {
            // Keys are stored lowercased, so the lookup ignores the case of the folder name.
            var configEntryExists = HardcodedFolders.TryGetValue(folderName.ToLower(), out var config);

            if (!configEntryExists)
            {
                return null;
            }

            var expectedHardcodedPath = config.GetExpectedHardcodedPath(orgName, folderPath);

            if (Utils.RecordPathEqualsToPath(folderPath, expectedHardcodedPath))
            {
                return config.FolderGuid;
            }

            return null;
        }

        /// <summary>
        /// A new dictionary is built on every access. Add throws on a duplicate key, so each sync
        /// name may appear only once.
        /// </summary>
        private static Dictionary<string, HardcodedFolderEntry> HardcodedFolders
        {
            get
            {
                var result = new Dictionary<string, HardcodedFolderEntry>();

                result.Add(
                    Constants.SyncNames.EucEnvironmentsSyncName.ToLower(),
                    new HardcodedFolderEntry
                    {
                        GetExpectedHardcodedPath = (orgName, folderPath) =>
                        {
                            // this will simply combine the organization name and the hardcoded euc environments folder name to form the path
                            return $@"{orgName}\{Constants.SyncNames.EucEnvironmentsSyncName}";
                        },
                        FolderGuid = new Guid("c420cf4a-afa2-4ee7-8ad1-30eeeecec59a")
                    });

                result.Add(Constants.SyncNames.CloudConnectionsSyncName.ToLower(),
                    new HardcodedFolderEntry
                    {
                        GetExpectedHardcodedPath = (orgName, folderPath) =>
                        {
                            // this will simply combine the organization name and the hardcoded cloud connections folder name to form the path
                            return $@"{orgName}\{Constants.SyncNames.CloudConnectionsSyncName}";
                        },
                        FolderGuid = new Guid("20fb6a65-83ac-4913-8710-0e37cf428ccf")
                    });

                return result;
            }
        }

        /// <summary>
        /// Holds a delegate that takes the org name and the folder path and returns the path where
        /// the folder must be, plus the GUID to return when the path matches.
        /// </summary>
        private class HardcodedFolderEntry
        {
            public Func<string, string, string> GetExpectedHardcodedPath { get; set; }
            public Guid FolderGuid { get; set; }
        }
    }
}
