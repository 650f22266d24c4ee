/*
 * Builds the folder-tree sync configuration from the engine's public configuration.
 * ReadConfiguration refuses to run until that configuration is loaded, reads the current
 * organization name, and then turns every XD site and Azure connection that has a Path into a
 * FolderTreeExtensionConfig, with sites first. For each entry it derives a relative folder path
 * from the folder type, an exclusion list and folder mappings parsed from text. Nothing is cached,
 * so each call reflects the configuration as it is at that moment.
 */
using log4net;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    internal class UJB : IFolderTreeSyncConfigProvider
    {
        #region Fields
        private readonly paConsoleEngine _engine;
        private readonly ILog _log = LogManager.GetLogger(LJB.P);
        #endregion

        public UJB(paConsoleEngine engine)
        {
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
        }

        public FolderTreeSyncConfig ReadConfiguration()
        {
            _log.Info("event_name=FolderSyncConfigPreRead");
            // Reading before the public configuration loads throws InvalidOperationException
            // instead of returning an empty configuration.
            if (!_engine.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                throw new InvalidOperationException("The Public Configuration has not been loaded yet.");
            }
            string organizationName = GetOrganizationName();
            // A null XDSites collection gives no site entries, and entries with a null Path are
            // skipped. The Select is lazy, so the helpers, their logging and any unsupported-type
            // exception run only when ToList enumerates it.
            IEnumerable<FolderTreeExtensionConfig> siteConfigs = _engine.PublicConfiguration.PublicConfig.FolderTree.XDSites?.Where(q => q.Value.Path != null).Select(q =>
            {
                List<string> exclusions = GetSiteExclusions(q.Value);
                CalnoRix.ZalriVio.Client.FolderSyncSettings folderSyncSettings = q.Value.FolderSyncSettings;
                string siteId = q.Value.SiteId;
                string text = GetRelativeFolderPath(q.Value.eXDFolderTypes, q.Value.Path);
                IEnumerable<FolderMappingItem> enumerable = GetFolderMappings(q.Value);
                return new FolderTreeExtensionConfig(q.Key, q.Value.sName, folderSyncSettings.Enabled, folderSyncSettings.JobInterval, folderSyncSettings.IncludeExistingComputers, folderSyncSettings.LastSyncDateTime, exclusions, folderSyncSettings.DnsMappings, folderSyncSettings.SiteMappings, enumerable, eItemType.XDSite, q.Value.eXDFolderTypes, siteId, folderSyncSettings.DeleteWhenNotAvailableMoreThan, q.Value.Path, text);
            }) ?? Enumerable.Empty<FolderTreeExtensionConfig>();
            IEnumerable<FolderTreeExtensionConfig> azureConfigs = _engine.PublicConfiguration.PublicConfig.FolderTree.AzureConnections?.Where(q => q.Value.Path != null).Select(q =>
            {
                List<string> folderPath = GetAzureExclusions(q.Value, organizationName);
                CalnoRix.ZalriVio.Client.FolderSyncSettings folderSyncSettings = q.Value.FolderSyncSettings;
                string siteId = q.Value.SiteId;
                // Azure folder types pass through the same type check as sites, so an unsupported
                // Azure type makes the whole read throw.
                string text = GetRelativeFolderPath(q.Value.eAzureFolderType, q.Value.Path);
                IEnumerable<FolderMappingItem> enumerable = GetFolderMappings(q.Value);
                return new FolderTreeExtensionConfig(q.Key, q.Value.sName, folderSyncSettings.Enabled, folderSyncSettings.JobInterval, folderSyncSettings.IncludeExistingComputers, folderSyncSettings.LastSyncDateTime, folderPath, folderSyncSettings.DnsMappings, folderSyncSettings.SiteMappings, enumerable, eItemType.AzureConnection, q.Value.eAzureFolderType, siteId, folderSyncSettings.DeleteWhenNotAvailableMoreThan, q.Value.Path, text);
            }) ?? Enumerable.Empty<FolderTreeExtensionConfig>();
            List<FolderTreeExtensionConfig> list = siteConfigs.Concat(azureConfigs).ToList();
            FolderTreeSyncConfig result = new FolderTreeSyncConfig(organizationName, list);
            _log.Info("event_name=FolderSyncConfigPostRead");
            return result;
        }

        private static string GetRelativeFolderPath(ExtensionTypes type, string path)
        {
            string arg = path;
            // Accepted types are XenClient, any value numerically between the two
            // HorizonCloudPodDesktop bounds inclusive, and XenAppDesktop. Any other type leaves a
            // token null and throws below.
            bool isSiteType = type == ExtensionTypes.XenClient || (type >= ExtensionTypes.HorizonCloudPodDesktopPersistent && type <= ExtensionTypes.HorizonCloudPodDesktopNonPersistent);
            string text = (!isSiteType ? ((type != ExtensionTypes.XenAppDesktop) ? null : CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.Z) : CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.W);
            string text2 = (isSiteType ? RJB.J : ((type == ExtensionTypes.XenAppDesktop) ? RJB.P : null));
            if (text == null || text2 == null)
            {
                throw new Exception($"Sync folders operations doesn't support connection type \"{type}\".");
            }
            // Replace is case-sensitive and searches for the lowercased token, so a path holding
            // it in another case stays unchanged. Trailing backslashes are then stripped, for
            // example "A\B\" becomes "A\B".
            return arg.Replace(text.ToLower(), text2).TrimEnd('\\');
        }

        private string GetOrganizationName()
        {
            _log.Debug("event_name=FolderSyncConfigOrganizationNamePreRead");
            string organizationName = _engine.CurrentOrganization.OrganizationName;
            _log.Debug("event_name=FolderSyncConfigOrganizationNamePostRead organization_name='" + organizationName + "'");
            return organizationName;
        }

        private List<string> GetSiteExclusions(CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem connection)
        {
            _log.Debug("event_name=FolderSyncConfigEucExclusionsPreRead");
            // Missing settings or exclusions give an empty list. Each FolderPath is normalized
            // against the connection's ObjectPath and name.
            List<string> exclusions = connection.FolderSyncSettings?.Exclusions?.Values.Select((q) => q.FolderPath)
                .Select(q => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.NormalizeExclusionFolderPath(q, connection.ObjectPath, connection.sName)).ToList() ?? new List<string>();
            _log.Debug("event_name=FolderSyncConfigEucExclusionsPostRead connection_name='" + connection.sName + "' exclusions='" + string.Join(", ", exclusions) + "'");
            return exclusions;
        }

        private List<string> GetAzureExclusions(cuAzureConnectionTreeItem connection, string organizationName)
        {
            _log.Debug("event_name=FolderSyncConfigAzureExclusionsPreRead");
            // Each folder becomes organization\RJB.P\folder, lowercased as a whole, and is then
            // passed through AddPathEndSlash. For example, organization "Org1" and folder "Sales"
            // give "org1\" + lowercased RJB.P + "\sales" before that step.
            List<string> exclusions = connection.FolderSyncSettings?.Exclusions?.Values.Select((q) => q.FolderPath)
                .Select(q => (organizationName + "\\" + RJB.P + "\\" + q).ToLower()).Select(CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.AddPathEndSlash).ToList() ?? new List<string>();
            _log.Debug("event_name=FolderSyncConfigAzureExclusionsPostRead connection_name='" + connection.sName + "' exclusions='" + string.Join(", ", exclusions) + "'");
            return exclusions;
        }

        /// <summary>
        /// Only Environment.NewLine separates entries, and blank lines are dropped. A null or empty
        /// text gives no mappings. The result is lazy, so parse errors surface only when the caller
        /// enumerates it.
        /// </summary>
        private IEnumerable<FolderMappingItem> GetFolderMappings(IExtensionSyncSettingsConfiguration configuration) =>
            string.IsNullOrEmpty(configuration.FolderSyncSettings.FolderMappings)
                ? Enumerable.Empty<FolderMappingItem>()
                : configuration.FolderSyncSettings.FolderMappings.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(q =>
                    {
                        // Each line is mode,wildcard,path: "M,abc*,Folder\Sub", with M a
                        // BuiltInSyncMappingMode name, gives SyncMode M, Wildcard "abc*" and Path
                        // "Folder\Sub". Fewer than three parts throws IndexOutOfRangeException,
                        // text after a third comma is dropped, and an unknown mode makes
                        // Enum.Parse throw.
                        var parts = q.Split(',');
                        return new FolderMappingItem
                        {
                            SyncMode = (BuiltInSyncMappingMode)Enum.Parse(typeof(BuiltInSyncMappingMode), parts[0]),
                            Wildcard = parts[1],
                            Path = parts[2]
                        };
                    });
    }
}
