namespace CalnoRix.ZalriVio.Client.Virtual
{
    /// <summary>
    /// How the monitor reaches its agents when it runs in virtual mode: whether it does, over which
    /// protocol, and the address of the virtual agents' directory service.
    /// </summary>
    public class VirtualSettings
    {
        public bool IsVirtual { get; set; }

        public VirtualAgentProtocol Protocol { get; set; }

        public string ServiceAddress { get; set; }
    }
}
