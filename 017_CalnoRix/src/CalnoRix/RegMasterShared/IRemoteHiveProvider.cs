using System;
using CalnoRix.General;
using Dashboards.Shared;

namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// A registry hive the registry dashboard works on: a machine's, a user's or a loaded hive
    /// file. Each operation comes as a call that answers at once and as one that answers through
    /// the dashboard request; searches report through events.
    /// </summary>
    public interface IRemoteHiveProvider
    {
        ProviderDescriptor HiveDescription { get; }

        string[] GetSubKeysNames(string keyName);
        RegMasterRegistryValue[] GetValues(string keyName);
        RegMasterRegistryValue GetValue(string keyName, string valueName);
        ActionResultValue CreateSubKey(string keyName, string newKeyName);
        ActionResultValue DeleteSubKey(string keyName);
        ActionResultValue CopySubKeyTree(string sourceKey, string targetParentKeyName, bool isOverwrite);
        ActionResultValue MoveSubKeyTree(string sourceKey, string targetParentKeyName, bool isOverwrite);
        ActionResultValue CreateValue(string keyName, RegMasterRegistryValue val);
        ActionResultValue DeleteValue(string keyName, string valueName);
        ActionResultValue CopyValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite);
        ActionResultValue MoveValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite);
        ActionResultValue RenameKey(string oldName, string newName);
        ActionResultValue RenameValue(string sourceKey, string oldName, string newName);

        void GetSubKeysNamesAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName);
        void GetValuesAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName);
        void GetValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName);
        void CreateSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string newKeyName);
        void DeleteSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName);
        void CopySubKeyTreeAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite);
        void MoveSubKeyTreeAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite);
        void CreateValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, RegMasterRegistryValue val);
        void DeleteValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName);
        void CopyValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite);
        void MoveValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite);
        void RenameKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string oldName, string newName);
        void RenameValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string oldName, string newName);

        void StartSearch(RegistrySearchRequest request);
        void StopSearch();
        void FindNext();
        bool IsSearching { get; }

        event EventHandler<SearchResultFoundEventArgs> SearchResultFound;
        event EventHandler<SearchEndedEventArgs> SearchEnded;
        event EventHandler Disposed;
    }
}
