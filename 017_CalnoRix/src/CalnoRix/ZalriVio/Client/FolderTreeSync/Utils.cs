/*
 * String helpers for building and comparing backslash-separated folder paths, and for picking a
 * machine's display name by connection type. Most comparisons lowercase both sides and pass them
 * through AddPathEndSlash first, so case and trailing backslashes never affect a match.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    public static class Utils
    {
        /// <summary>
        /// Uses the plain "EUC Environments" folder name, not the "EUC Environments Sync" name.
        /// </summary>
        public static string GetEucEnvironmentsFolderPath(string orgName)
        {
            return $@"{orgName}\{Constants.EucEnvironmentsFolder}";
        }

        public static string GetCloudConnectionsFolderPath(string orgName)
        {
            return $@"{orgName}\{Constants.CloudConnectionsFolder}";
        }

        /// <summary>
        /// Both sides end in one backslash, so the prefix test matches whole segments only.
        /// "org\ab" does not belong to "org\a" because "org\ab\" does not start with "org\a\". A
        /// path equal to the comparison path counts as belonging.
        /// </summary>
        public static bool RecordBelongsToPath(
            string recordPath,
            string comparisonPath)
        {
            var normalizedActualPath = recordPath.AddPathEndSlash().ToLower();
            var normalizedComparisonPath = comparisonPath.AddPathEndSlash().ToLower();

            return normalizedActualPath.StartsWith(normalizedComparisonPath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Example: "Org\X\" and "org\x" both become "org\x\" and compare equal.
        /// </summary>
        public static bool RecordPathEqualsToPath(
            string recordPath,
            string comparisonPath)
        {
            var normalizedActualPath = recordPath.AddPathEndSlash().ToLower();
            var normalizedComparisonPath = comparisonPath.AddPathEndSlash().ToLower();

            return normalizedActualPath.Equals(normalizedComparisonPath, StringComparison.Ordinal);
        }

        public static bool RecordNameEqualsToName(
            string recordName,
            string comparisonName)
        {
            var normalizedActualName = recordName.ToLower();
            var normalizedComparisonName = comparisonName.ToLower();

            return normalizedActualName.Equals(normalizedComparisonName, StringComparison.Ordinal);
        }

        /// <summary>
        /// This is a plain substring test. The part is not slash-normalized, so "pool\" matches
        /// "org\pool" because that path becomes "org\pool\".
        /// </summary>
        public static bool RecordPathContainsPart(
            string recordPath,
            string part)
        {
            var normalizedActualPath = recordPath.AddPathEndSlash().ToLower();
            var normalizedPart = part.ToLower();

            return normalizedActualPath.Contains(normalizedPart);
        }

        /// <summary>
        /// Takes the last case-insensitive occurrence of the segment and returns everything before
        /// it without trailing backslashes. For example, "Org\EUC\Manual\x" with "manual" gives
        /// "Org\EUC". If the segment is absent, LastIndexOf returns -1 and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetSegmentParentPath(
            string originalPath,
            string segmentName)
        {
            var manaualSegmentStartIndex = originalPath.ToLower()
                .LastIndexOf(segmentName.ToLower(), StringComparison.OrdinalIgnoreCase);

            return originalPath.Substring(0, manaualSegmentStartIndex).TrimEnd('\\');
        }

        /// <summary>
        /// Removes as many characters as the connection name has from the end of the connection
        /// path, so that path is expected to end with the name. Example: "org\euc\site1" with
        /// "site1" leaves "org\euc\", and exclusion "pool" becomes "org\euc\pool\". An exclusion
        /// that already starts with that provider path is kept as it is, then a single trailing
        /// backslash is ensured.
        /// </summary>
        public static string NormalizeExclusionFolderPath(
            string exclusion,
            string eucConnectionPath,
            string eucConnectionName)
        {
            var eucConnectionProviderPath = eucConnectionPath.Remove(
                eucConnectionPath.Length - eucConnectionName.Length,
                eucConnectionName.Length)
                .ToLower();

            return (exclusion.StartsWith(eucConnectionProviderPath)
                    ? exclusion
                    : eucConnectionProviderPath + exclusion)
                .AddPathEndSlash();
        }

        /// <summary>
        /// For XenApp, XenDesktop and WVDService, sName is used when it contains a dot, otherwise
        /// GuestHostName. For AzureHostExtension the name is the last '/'-separated segment of the
        /// SessionHostFullId property ("a/b/host1" gives "host1"), or an empty string when that
        /// property is missing. Any other type throws ArgumentException.
        /// </summary>
        public static string GetMachineName(MachineDetails machineDetails)
        {
            switch (machineDetails.ParentConnectionType)
            {
                case ExtensionTypes.XenApp:
                case ExtensionTypes.XenDesktop:
                case ExtensionTypes.WVDService:
                    {
                        return machineDetails.sName.Contains('.')
                            ? machineDetails.sName
                            : machineDetails.GuestHostName;
                    }

                case ExtensionTypes.AzureHostExtension:
                    {
                        return machineDetails.Properties.TryGetValue(
                            nameof(SessionHost.SessionHostFullId),
                            out var sessionHostFullId)
                            ? sessionHostFullId.Split('/').Last()
                            : string.Empty;
                    }

                default:
                    {
                        throw new ArgumentException($"Unsupported connection type:{machineDetails.ParentConnectionType}");
                    }
            }
        }

        /// <summary>
        /// Trims every trailing backslash and then adds exactly one, so "a\\" becomes "a\" and an
        /// empty string becomes "\".
        /// </summary>
        public static string AddPathEndSlash(
            this string path)
        {
            return $@"{path.TrimEnd('\\')}\";
        }
    }
}
