namespace CalnoRix.ZalriVio.Azure.Enums
{
    /// <summary>
    /// The identity an agent signs in to Azure with, as the agent is told it; the members are the
    /// names that the several versions of the code use.
    /// </summary>
    public enum AgentAzureIdentityType
    {
        None,
        Standard,
        User,
        ServicePrincipal,
        Msi,
        ActiveDirectory,
        ActiveDirectoryUser,
        ManagedIdentity,
        SystemAssigned,
        UserAssigned,
        AzureVm,
        AzureStorageFile
    }
}
