/*
 * Groups an organization name with its extension configurations, rejecting a missing name and
 * using an empty list when no configurations are given.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config
{
    public class FolderTreeSyncConfig
    {
        public FolderTreeSyncConfig(string organizationName, IReadOnlyCollection<FolderTreeExtensionConfig> extensionConfigs)
        {
            // A null name throws at construction, so OrganizationName is never null.
            OrganizationName = organizationName ?? throw new ArgumentNullException(nameof(organizationName));
            // A null collection becomes an empty list, so callers can enumerate ExtensionConfigs
            // without a null check.
            ExtensionConfigs = extensionConfigs ?? new List<FolderTreeExtensionConfig>();
        }
        public string OrganizationName { get; }
        public IReadOnlyCollection<FolderTreeExtensionConfig> ExtensionConfigs { get; }
    }
}
