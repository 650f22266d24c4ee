namespace CalnoRix.ZalriVio.LinuxDC
{
    /// <summary>Where the agent's installation on a Linux computer stands, as its data collector reports it.</summary>
    public class LinuxInstallationStatus
    {
        public InstallState InstallState { get; set; }
    }
}
