/*
 * Shared enums for agent operations, the cloud service flavour (Wcf or Ws), how a view state entry
 * is treated, and a connection's direction. No member has an explicit value, so each member's
 * number is its declaration position.
 */
namespace CalnoRix.ZalriVio
{
    public enum AgentOperations
    {
        Start,
        Stop,
        Restart,
        Remove,
        Upgrade,
        SetListeningPort,
        Deployment,
        DotNetDeployment,
        InstallAsMasterImage ,
        SetOutboundCommunication,
        DisableOutboundCommunication
    }

    public enum CloudServiceType
    {
        Wcf,
        Ws
    }

    public enum ViewStateEnum
    {
        RegularAdd,
        DontAdd,
        UpdateCurr
    }
    public enum ConnectionType
    {
        None,
        Inbound,
        Outbound
    }
}
