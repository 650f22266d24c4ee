namespace CalnoRix.ZalriVio.Config.Interfaces
{
    /// <summary>
    /// A connection of the folder tree to an outside platform (a cloud account, a Linux domain
    /// controller, a NetScaler, a Citrix site): where it connects and with which stored
    /// credentials.
    /// </summary>
    public interface IExtensionConfiguration
    {
        string Url { get; }

        /// <summary>The key that the connection's credential preferences are stored under.</summary>
        string CredsPreferenceId { get; }

        /// <summary>The key chain item the connection signs in with; null for none.</summary>
        string KeyChainId { get; set; }

        string AccountName { get; }

        /// <summary>The id of the connection's tree item.</summary>
        string ObjectGuid { get; }
    }
}
