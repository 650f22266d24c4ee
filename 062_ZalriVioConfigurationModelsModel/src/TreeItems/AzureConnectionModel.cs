using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems;

/// <summary>
/// Read-only record of one cloud-subscription connection; every value is set once in the
/// constructor and has no setter.
/// </summary>
public class AzureConnectionModel : BasicFolderModel
{
    /// <summary>
    /// Nothing is validated here; nulls are stored as given. The first ten arguments go to the base
    /// folder fields.
    /// </summary>
    public AzureConnectionModel(
        string parentGuid,
        string name,
        string description,
        string objectGuid,
        int excludeFromMonitor,
        string siteId,
        int weight,
        double preferredWeight,
        IEnumerable<ViewPresetModel> viewPresets,
        bool overridePresets,
        AzureFolderType folderType,
        string serviceUrl,
        string accessKey,
        string accountName,
        string subscriptionOriginalName,
        string runActionUserId,
        string subscriptionId,
        long lastChangeSet,
        ProxySettingsModel proxySettings,
        IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors,
        string keyChainId,
        int azureConnectionType,
        IReadOnlyCollection<string> keyChainIds,
        bool isAvdCollectionDisabled,
        FolderSyncSettingsModel folderSyncSettings,
        AzureCollectingRulesSettingsModel collectingRulesSettings,
        AzureIdentityType identityType)
        : base(parentGuid,
            name,
            description,
            objectGuid,
            excludeFromMonitor,
            siteId,
            weight,
            preferredWeight,
            viewPresets,
            overridePresets)
    {
        FolderType = folderType;
        ServiceUrl = serviceUrl;
        AccessKey = accessKey;
        AccountName = accountName;
        SubscriptionOriginalName = subscriptionOriginalName;
        RunActionUserId = runActionUserId;
        SubscriptionId = subscriptionId;
        LastChangeSet = lastChangeSet;
        ProxySettings = proxySettings;
        DataCollectors = dataCollectors;
        // Kept only as the fallback for GetKeyChainIds, which returns it as a one-item list when
        // KeyChainIds is null or empty and it is non-null.
        KeyChainId = keyChainId;
        // The collection reference is stored as passed in, so later changes to a mutable
        // collection given here show through this property.
        KeyChainIds = keyChainIds;
        IsAvdCollectionDisabled = isAvdCollectionDisabled;
        AzureConnectionType = azureConnectionType;
        FolderSyncSettings = folderSyncSettings;
        CollectingRulesSettings = collectingRulesSettings;
        IdentityType = identityType;
    }

    /// <summary>
    /// Fixed per type, so every instance reports the same tree item kind.
    /// </summary>
    public override FolderItemType ItemType => FolderItemType.AzureConnection;

    public AzureFolderType FolderType { get; }

    public string ServiceUrl { get; }

    public string AccessKey { get; }
    public string AccountName { get; }

    public string SubscriptionOriginalName { get; }
    public string RunActionUserId { get; }

    public string SubscriptionId { get; }

    public long LastChangeSet { get; }
    public ProxySettingsModel ProxySettings { get; }

    public IReadOnlyCollection<DataCollectorSettingsModel> DataCollectors { get; }

    /// <summary>
    /// Use <see cref="KeyChainIds"/> instead
    /// </summary>
    [System.Obsolete("Use KeyChainIds instead")]
    public string KeyChainId { get; }

    /// <summary>
    /// May be null or empty for records that only carry KeyChainId, so callers should read ids
    /// through GetKeyChainIds instead of reading this property directly.
    /// </summary>
    public IReadOnlyCollection<string> KeyChainIds { get; }
    public bool IsAvdCollectionDisabled { get; }

    public int AzureConnectionType { get; }
    public FolderSyncSettingsModel FolderSyncSettings { get; }
    public AzureCollectingRulesSettingsModel CollectingRulesSettings { get; }
    public AzureIdentityType IdentityType { get; }

    /// <summary>
    /// Gets all key chain IDs, handling both new multi-credential (KeyChainIds) and legacy (KeyChainId) properties.
    /// This method implements proper fallback logic: if KeyChainIds is null or empty, it will use KeyChainId.
    /// This ensures correct behavior when reading legacy data that only has KeyChainId set.
    /// </summary>
    /// <returns>A collection of key chain IDs. Returns empty collection if neither property is set.</returns>
    public IReadOnlyCollection<string> GetKeyChainIds()
    {
        // Priority check: if KeyChainIds has content, use it (multi-credential mode)
        if (KeyChainIds?.Any() == true)
            return KeyChainIds;

        // Fallback check: if KeyChainId is set, convert to array (backward compatibility)
        if (KeyChainId != null)
            return new[] { KeyChainId };

        // Default: return empty collection
        return new List<string>();
    }
}
