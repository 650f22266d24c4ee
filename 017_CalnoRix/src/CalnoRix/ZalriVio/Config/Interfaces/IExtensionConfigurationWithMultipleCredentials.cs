namespace CalnoRix.ZalriVio.Config.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// A connection that signs in with any of several stored credentials, tried in turn.
    /// </summary>
    public interface IExtensionConfigurationWithMultipleCredentials : IExtensionConfiguration
    {
        /// <summary>The key chain items the connection may sign in with.</summary>
        IReadOnlyCollection<string> KeyChainIdCollection { get; }

        void RemoveKeyChainId(string keyChainId);
    }
}
