namespace CalnoRix.ZalriVio.Azure.Enums
{
    /// <summary>
    /// The identity an agent signs in to Azure with, as the agent is told it. The code names it
    /// in the forms of several versions (the directory and managed identities, the system- and
    /// user-assigned ones, the service principal, the storage-file and VM identities); all are
    /// members here.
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
