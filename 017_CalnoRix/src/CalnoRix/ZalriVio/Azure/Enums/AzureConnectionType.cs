namespace CalnoRix.ZalriVio.Azure.Enums
{
    /// <summary>
    /// How an Azure connection reaches Azure: through the cloud services or straight to Azure,
    /// and which Azure cloud (global or US government); the configuration keeps it as a number.
    /// </summary>
    public enum AzureConnectionType
    {
        CloudServices,
        Azure,
        AzureGlobal,
        AzureUsGov
    }
}
