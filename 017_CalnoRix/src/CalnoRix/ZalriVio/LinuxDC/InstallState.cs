namespace CalnoRix.ZalriVio.LinuxDC
{
    /// <summary>The stages of the agent's installation on a Linux computer.</summary>
    public enum InstallState
    {
        Unknown,
        Installing,
        Installed,
        InstallError
    }
}
