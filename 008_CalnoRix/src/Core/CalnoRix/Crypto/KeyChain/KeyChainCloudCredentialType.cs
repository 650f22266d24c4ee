namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// The kind of cloud identity a cloud credential set holds.
    /// </summary>
    public enum KeyChainCloudCredentialType
    {
        AzureActiveDirectory,
        ServicePrincipal,
        SystemIdManagedIdentity,
        SystemAssignedMI,
        UserAssignedMI,
        ObviNex
    }
}
