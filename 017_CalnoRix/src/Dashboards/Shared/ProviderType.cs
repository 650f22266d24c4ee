namespace Dashboards.Shared
{
    /// <summary>
    /// What a dashboard provider serves: a machine, a user on it, a share, or one of the ways the
    /// dashboards reach it.
    /// </summary>
    public enum ProviderType
    {
        Machine,
        Machines,
        Computer,
        Computers,
        User,
        Users,
        UserNode,
        Session,
        Share,
        Local,
        Global,
        LocalOnly,
        Recovery,
        RpcProvider,
        FSRPC,
        OnPremiseProviderSimulator,
        WindowsMachine,
        File
    }
}
