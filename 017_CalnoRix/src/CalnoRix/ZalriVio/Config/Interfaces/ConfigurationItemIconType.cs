namespace CalnoRix.ZalriVio.Config.Interfaces
{
    /// <summary>
    /// The icon shown beside a configuration item or module (in the audit log and the failures of
    /// an update).
    /// </summary>
    public enum ConfigurationItemIconType
    {
        None,
        Default = None,
        Folder,
        Folders,
        CompanyFolder,
        Computer,
        Computers,
        ComputerAttributes,
        RDP,
        Server,
        Monitors,
        Stress,
        Trigger,
        Alerts
    }
}
