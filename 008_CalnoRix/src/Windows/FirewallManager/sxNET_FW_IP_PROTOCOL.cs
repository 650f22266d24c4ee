namespace CalnoRix.Windows.FirewallManager
{
    /// <summary>
    /// The protocol of an opened port.
    /// </summary>
    public enum sxNET_FW_IP_PROTOCOL
    {
        NET_FW_IP_PROTOCOL_TCP,
        NET_FW_IP_PROTOCOL_UDP,
        NET_FW_IP_PROTOCOL_ANY,
    }
}
