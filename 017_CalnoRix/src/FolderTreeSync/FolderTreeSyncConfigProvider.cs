/*
 * Builds the folder-tree sync configuration from the engine's loaded public configuration.
 * ReadConfiguration checks that the public configuration is loaded and reads the current
 * organization name. It then maps each site entry and each Azure connection entry whose Path is
 * non-null into one extension config, using helpers for exclusions, the normalized folder path and
 * folder mappings. Site entries come before Azure entries in the result. The engine is the only
 * shared state, and it is reread on every call.
 */
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using Constants = CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class FolderTreeSyncConfigProvider : IFolderTreeSyncConfigProvider
    {
        /// <summary>
        /// Source of both the public configuration and the current organization; the constructor
        /// rejects null, so later reads need no null check on it.
        /// </summary>
        private readonly paConsoleEngine _engine;
        private readonly ILog _log = LogManager.GetLogger(Constants.ExtensionInfo.Namespace);

        public FolderTreeSyncConfigProvider(paConsoleEngine engine)
        {
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
        }
        
        public FolderTreeSyncConfig ReadConfiguration()
        {
            _log.Info("event_name=FolderSyncConfigPreRead");

            // Checked before anything is read, so configuration that has not finished loading is
            // never mapped into a result.
            if (!_engine.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                throw new InvalidOperationException("The Public Configuration has not been loaded yet.");
            }

            var organizationName = GetOrganizationName();
            var extensionsConfigs = _engine.PublicConfiguration.PublicConfig.FolderTree.XDSites?
                                           .Where(pair => pair.Value.Path != null)
                                           .Select(kvp =>
                                           {
                                               var exclusions = GetEUCExclusions(kvp.Value);
                                               var syncSettings = kvp.Value.FolderSyncSettings;
                                               var siteId = kvp.Value.SiteId;
                                               // Throws for folder types other than the four
                                               // handled in GetNormalizedFolderPath, which aborts
                                               // the whole read.
                                               var folderPath = GetNormalizedFolderPath(kvp.Value.eXDFolderTypes, kvp.Value.Path);
                                               var folderMappings = GetFolderMappings(kvp.Value);

                                               return new FolderTreeExtensionConfig(kvp.Key, kvp.Value.sName, syncSettings.Enabled,
                                                                                    syncSettings.JobInterval,
                                                                                    syncSettings.IncludeExistingComputers,
                                                                                    syncSettings.LastSyncDateTime, exclusions,
                                                                                    syncSettings.DnsMappings, syncSettings.SiteMappings, folderMappings, eItemType.XDSite,
                                                                                    kvp.Value.eXDFolderTypes, siteId,
                                                                                    syncSettings.DeleteWhenNotAvailableMoreThan, kvp.Value.Path, folderPath);
                                           }) ?? Enumerable.Empty<FolderTreeExtensionConfig>();

            var azureConfigs = _engine.PublicConfiguration.PublicConfig.FolderTree.AzureConnections?.Where(pair => pair.Value.Path != null)
                                      .Select(kvp =>
                                      {
                                          // Unlike site exclusions, Azure exclusions are rebuilt
                                          // under the organization name rather than normalized
                                          // against the item's object path.
                                          var exclusions = GetEUCExclusions(kvp.Value, organizationName);
                                          var syncSettings = kvp.Value.FolderSyncSettings;
                                          var siteId = kvp.Value.SiteId;
                                          var folderPath = GetNormalizedFolderPath(kvp.Value.eAzureFolderType, kvp.Value.Path);
                                          var folderMappings = GetFolderMappings(kvp.Value);

                                          return new FolderTreeExtensionConfig(kvp.Key, kvp.Value.sName, syncSettings.Enabled,
                                                                               syncSettings.JobInterval,
                                                                               syncSettings.IncludeExistingComputers,
                                                                               syncSettings.LastSyncDateTime, exclusions,
                                                                               syncSettings.DnsMappings, syncSettings.SiteMappings, folderMappings, eItemType.AzureConnection,
                                                                               kvp.Value.eAzureFolderType, siteId,
                                                                               syncSettings.DeleteWhenNotAvailableMoreThan, kvp.Value.Path, folderPath);
                                      }) ?? Enumerable.Empty<FolderTreeExtensionConfig>();

            // ToList forces both lazy sequences, so all per-entry work happens here, with site
            // configs first and Azure configs after them.
            var extensions = extensionsConfigs.Concat(azureConfigs).ToList();

            var config = new FolderTreeSyncConfig(organizationName, extensions);

            _log.Info("event_name=FolderSyncConfigPostRead");

            return config;
        }

        /// <summary>
        /// Rewrites a stored tree path into its sync-side form by swapping the local root folder
        /// name for the sync name of its connection family. For example, a path of the form
        /// "org\r\site\" becomes "org\S\site", where r is the lowercased root folder and S is the
        /// sync name.
        /// </summary>
        private static string GetNormalizedFolderPath(ExtensionTypes connectionType, string path)
        {
            string rootDirectory;
            string serverDirectory;

            switch (connectionType)
            {
                case ExtensionTypes.XenDesktop:
                case ExtensionTypes.Horizon:
                case ExtensionTypes.AzureVirtualDesktop:
                    rootDirectory = Constants.EucEnvironmentsFolder;
                    serverDirectory = Constants.SyncNames.EucEnvironmentsSyncName;
                    break;
                case ExtensionTypes.Azure:
                    rootDirectory = Constants.CloudConnectionsFolder;
                    serverDirectory = Constants.SyncNames.CloudConnectionsSyncName;
                    break;
                default:
                    // Any unlisted type, including new enum members, ends up here and fails the
                    // caller.
                    throw new Exception($"Sync folders operations doesn't support connection type \"{connectionType}\".");
            }

            // Replace is ordinal and case-sensitive, so only lowercase occurrences of the root
            // folder are rewritten, and every one of them is. A path without it only loses its
            // trailing backslashes, and TrimEnd strips all of those.
            return path.Replace(rootDirectory.ToLower(), serverDirectory).TrimEnd('\\');
        }

        private string GetOrganizationName()
        {
            _log.Debug("event_name=FolderSyncConfigOrganizationNamePreRead");
            var organizationName = _engine.CurrentOrganization.OrganizationName;
            _log.Debug($"event_name=FolderSyncConfigOrganizationNamePostRead organization_name='{organizationName}'");
            return organizationName;
        }

        /// <summary>
        /// Takes each exclusion's FolderPath and normalizes it against the connection's object path
        /// and name. A null FolderSyncSettings or Exclusions yields an empty list instead of null.
        /// </summary>
        private List<string> GetEUCExclusions(cuXDSiteConnectionItem connectionItem)
        {
            _log.Debug("event_name=FolderSyncConfigEucExclusionsPreRead");
            var exclusions = connectionItem.FolderSyncSettings?.Exclusions?.Values.Select(folderSyncExclusion => folderSyncExclusion.FolderPath)
                                           .Select(exclusion => Utils.NormalizeExclusionFolderPath(exclusion, connectionItem.ObjectPath, connectionItem.sName))
                                           .ToList();

            exclusions = exclusions ?? new List<string>();

            _log.Debug($"event_name=FolderSyncConfigEucExclusionsPostRead connection_name='{connectionItem.sName}' exclusions='{string.Join(", ", exclusions)}'");

            return exclusions;
        }
        
        private List<string> GetEUCExclusions(cuAzureConnectionTreeItem connectionItem, string organizationName)
        {
            _log.Debug("event_name=FolderSyncConfigAzureExclusionsPreRead");
            
            var exclusions = connectionItem.FolderSyncSettings?.Exclusions?.Values
                                           .Select(folderSyncExclusion => folderSyncExclusion.FolderPath)
                                           .Select(exclusion => $"{organizationName}\\{Constants.SyncNames.CloudConnectionsSyncName}\\{exclusion}".ToLower())
                                           .Select(Utils.AddPathEndSlash)
                                           .ToList();
            
            exclusions = exclusions ?? new List<string>();

            _log.Debug($"event_name=FolderSyncConfigAzureExclusionsPostRead connection_name='{connectionItem.sName}' exclusions='{string.Join(", ", exclusions)}'");

            return exclusions;
        }

        /// <summary>
        /// FolderMappings is text with one mapping per line in the form "mode,wildcard,path". For
        /// example, "M,*.x,Dir" yields SyncMode M, Wildcard "*.x" and Path "Dir". The result is
        /// lazy, so parsing errors appear only when it is enumerated.
        /// </summary>
        private IEnumerable<FolderMappingItem> GetFolderMappings(IExtensionSyncSettingsConfiguration connectionSettings)
        {
            // Null or empty mapping text means the connection has no mappings.
            if (string.IsNullOrEmpty(connectionSettings.FolderSyncSettings.FolderMappings))
            {
                return Enumerable.Empty<FolderMappingItem>();
            }

            return connectionSettings.FolderSyncSettings.FolderMappings
                                     .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                                     .Select(c =>
                                     {
                                         // Fewer than three fields throws on indexing, and fields
                                         // past the third are ignored. A comma inside the path
                                         // would cut the path short. Enum.Parse is case-sensitive
                                         // and throws on an unknown mode name.
                                         var config = c.Split(',');
                                         return new FolderMappingItem
                                         {
                                             SyncMode = (BuiltInSyncMappingMode)Enum.Parse(typeof(BuiltInSyncMappingMode), config[0]),
                                             Wildcard = config[1],
                                             Path = config[2],
                                         };
                                     });
        }
    }
}
