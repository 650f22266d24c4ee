namespace HyperVCollector
{
    /// <summary>
    /// Values of Msvm_SummaryInformation.IntegrationServicesVersionState: whether a VM's
    /// integration services match the host's.
    /// </summary>
    public enum IntegrationServicesVersionState : ushort
    {
        Unknown = 0,
        UpToDate = 1,
        Mismatch = 2
    }
}
