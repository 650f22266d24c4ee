namespace CalnoRix.Windows.FirewallManager
{
    /// <summary>
    /// Which remote addresses a firewall rule lets in.
    /// </summary>
    public enum sxNET_FW_SCOPE
    {
        NET_FW_SCOPE_ALL,
        NET_FW_SCOPE_LOCAL_SUBNET,
        NET_FW_SCOPE_CUSTOM,
        NET_FW_SCOPE_MAX,
    }
}
