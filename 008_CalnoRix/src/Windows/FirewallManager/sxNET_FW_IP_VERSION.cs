namespace CalnoRix.Windows.FirewallManager
{
    /// <summary>
    /// The IP version a firewall rule applies to.
    /// </summary>
    public enum sxNET_FW_IP_VERSION
    {
        NET_FW_IP_VERSION_V4,
        NET_FW_IP_VERSION_V6,
        NET_FW_IP_VERSION_ANY,
        NET_FW_IP_VERSION_MAX,
    }
}
