using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The state of a monitor, as the monitor reports it to the consoles and as the console's
    /// installer tracks a monitor it deploys.
    /// </summary>
    [DataContract]
    public enum eMonitorStatus
    {
        [EnumMember]
        None,
        [EnumMember]
        Initial,
        [EnumMember]
        Config,
        [EnumMember]
        Pinging,
        [EnumMember]
        TestingRPC,
        [EnumMember]
        TestingWMI,
        [EnumMember]
        TestingFramework,
        [EnumMember]
        TestingOSCompatability,
        [EnumMember]
        Connecting,
        [EnumMember]
        Connected,
        [EnumMember]
        Deploying,
        [EnumMember]
        Installing,
        [EnumMember]
        Redeploy,
        [EnumMember]
        UpgradeNeeded,
        [EnumMember]
        DotNETFrameworkError,
        [EnumMember]
        PendingSetup,
        [EnumMember]
        StartingMonitor,
        [EnumMember]
        Started,
        [EnumMember]
        ConnectedToCloudService,
        [EnumMember]
        Login,
        [EnumMember]
        Logged,
        [EnumMember]
        LoggedIn,
        [EnumMember]
        Loggedoff,
        [EnumMember]
        AdvancedLoginFailed,
        [EnumMember]
        MakAuthenticationFailed,
        [EnumMember]
        ConfigurationLoaded,
        [EnumMember]
        JoiningCluster,
        [EnumMember]
        CoordinatorNorAvailable,
        [EnumMember]
        Running,
        [EnumMember]
        StatusCheckInProgress,
        [EnumMember]
        Disconnected,
        [EnumMember]
        Unreachable,
        [EnumMember]
        Error,
        [EnumMember]
        Aborted,
        [EnumMember]
        StoppingMonitor,
        [EnumMember]
        Stopped,
        [EnumMember]
        Uninstalling
    }
}
