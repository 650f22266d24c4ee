using System.Collections.Generic;

namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// Finds credential sets across the key chains.
    /// </summary>
    public interface IKeyChainFactory
    {
        KeyChainItem FindKeyChainItemInShareAndPrimaryByKey(string key);

        List<KeyChainItem> GetAllItems(bool includeMonitorShared);
    }
}
