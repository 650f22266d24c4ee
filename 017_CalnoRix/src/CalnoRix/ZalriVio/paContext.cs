namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The kind of process this code runs in. Audit entries take the member's name as their
    /// origin; Scheduled, Installer and External stand for actions that no user started by hand.
    /// </summary>
    public enum paContext
    {
        Main,
        Console,
        Monitor,
        Machine,
        Cluster,
        ClusterLogger,
        InsecuredShell,
        Scheduled,
        Installer,
        External
    }
}
