namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// The operations of the installed software dashboard on a machine.
    /// </summary>
    public enum InstalledSoftwareProviderOperationCode
    {
        GetInstalledSoftware,
        GetInstalledUpdates,
        UninstallSoftwre,
        ModifySoftwre,
        RepairSoftwre
    }
}
