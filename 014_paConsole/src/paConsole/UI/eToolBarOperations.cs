/*
 * Operation codes for the Home, Incidents, Insights, Menu, RDP, Quavivia, Security and
 * StressSettings toolbars. Every enum uses uint and positional values starting at 0, so members of
 * different enums share numbers and only the enum type tells them apart.
 */
namespace paConsole.UI
{
    /// <summary>
    /// Values run from ShowMachines 0 to ShowVGPUs 68; IMainViewControl.SwitchView takes this type,
    /// and inserting a member renumbers all later operations, changing any stored or cast value.
    /// </summary>
    public enum eToolBarHomeOperations : uint
    {
        ShowMachines,
        ShowSessions,
        ShowProcesses,
        ShowAccounts,
        ShowExecutables,
        ShowHosts,
        ShowDatastores,
        ShowDSHA,
        ShowVDisk,
        ShowLogicalDisks,
        ShowFsLogixDisks,
        ShowNetScalers,
        ShowLoadBalancers,
        ShowHDXSessions,
        ShowGateways,
        ChooseColumns,
        ToogleAllowGrouping,
        Connect,
        Disconnect,
        AddMachine,
        AddFolder,
        MoveItem,
        Rename,
        Delete,
        Focus,
        RemoveFocus,
        ToogleShowSystemSessions,
        Export,
        ActionsClick,
        Dashboards,
        ScheduleExport,
        ShowFolders,
        ToogleHideComputersDomain,
        ToogleHideActionsPane,
        ShowConfigurationErrorBalloon,
        AgentProperties,
        RDP,
        SSH,
        AgentOperation,
        ToogleShowNavigationBar,
        ToogleShowNavigationHistory,
        /// <summary>
        /// SwitchView, at 41, is an operation code here, separate from the IMainViewControl method
        /// of the same name.
        /// </summary>
        SwitchView,
        ToogleHideDisconnectedComputers,
        ShowParentGrid,
        HideComputersWithErrors,
        OpenLicense,
        AddHypervisorConnection,
        VirtualExpert,
        OpenSBA,
        FreezeColumn,
        ShowPoweredOffComputers,
        HideUnmanagedVMs,
        HideUnmanagedSessions,
        OpenHistoricalReporting,
        AddXDSiteConnection,
        ShowAddXDSite,
        AddCloudConnection,
        ShowPublishedApplications,
        ShowApplications,
        AddNetScalerConnection,
        AddLinuxDC,
        ShowRecommendationsForNonStressedMetrics,
        SwitchConsoleEdition,
        ShowAvdWorkspaces,
        ShowAvdAppGroups,
        ShowAvdHostPools,
        SyncFolder,
        ShowGPUs,
        ShowVGPUs
    }

    /// <summary>
    /// Starts again at 0, so Summary has the same number as ShowMachines.
    /// </summary>
    public enum eToolBarIncidentsOperations : uint
    {
        Summary,
        Refresh,
        Delete,
        GroupBy,
        RequestedViewChanged,
        ExportToExcel,
        SelectRootFolder
    }

    public enum eToolBarInsightsOperations : uint
    {
        UserAccess
    }

    public enum eToolBarMenuOperations : uint
    {
        Save,
        LogIn,
        LogOff,
        BugReport,
        FeatureRequest,
        Exit,
        OfflineFile,
        ProxySettings,
        About,
        CheckForNewVersion,
        AskTheSupportTeam,
        NotificationsSettings,
        NotificationsMinimizeToTray,
        ManageADConnections,
        CredentialsStore,
        RegisterNow,
        DownloadUserGuide,
        ZalriVioSettings,
        AccountManagement,
        ChangeOrganization
    }

    public enum eToolBarRDPOperations : uint
    {
        /// <summary>
        /// Connect and Disconnect are 0 and 1 here but 17 and 18 in the home enum, so these names
        /// are not interchangeable by value.
        /// </summary>
        Connect,
        Disconnect,
        Reconnect,
        ConnectDisconnect,
        AddMachine,
        AddFolder,
        Properties,
        Rename,
        Delete,
        Move,
        CloseTab,
        CloseAllTabs,
        CloseOtherTabs
    }

    public enum eToolBarQuaviviaOperations : uint
    {
        LaunchDEX
    }

    /// <summary>
    /// ExpandAll, CollapseAll and Apply are 0, 1 and 2 both here and in the stress settings enum,
    /// so equal numbers across the two do not mean the same toolbar.
    /// </summary>
    public enum eToolBarSecurityOperations : uint
    {
        ExpandAll,
        CollapseAll,
        Apply,
        Reset,
        ADMInfo
    }

    public enum eToolBarStressSettingsOperations : uint
    {
        ExpandAll,
        CollapseAll,
        Apply,
        RestoreDefaults,
        PropagateSettings,
        ResetSettings,
        OpenCounterInfo
    }
}
