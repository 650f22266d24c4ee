/*
 * Extends ISharedCredentialsStore with a method that takes a console site's shared credentials map
 * and a monitor-shared flag and returns KeyChainItem entries.
 */
using global::ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IConsoleSharedCredentialsStore : ISharedCredentialsStore
    {
        List<KeyChainItem> GetSharedCredentialsForConsole(Dictionary<string, SharedCredentialsItemModel> sharedCredentialsInConsoleSite, bool isMonitorShared);
    }
}
