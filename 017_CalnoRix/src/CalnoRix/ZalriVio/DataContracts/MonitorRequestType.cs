namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// What a request asks of a monitor. The console's monitor actions store the name in their
    /// "Command" property and the management handler parses it back by name, so names, not
    /// numbers, travel.
    /// </summary>
    public enum MonitorRequestType
    {
        Unknown,
        NoRequest,
        Start,
        Stop,
        Restart,
        Shutdown,
        Maintenance,
        MaintenanceMode,
        SetMaintenanceMode,
        Capacity,
        ChangeCapacity,
        ChangeCapacityDuringRuntime,
        ChangeMonitorCapacity,
        ChangeRecordsCapacity,
        ChangeLogLevel,
        SetLogLevel,
        SetLogLevelClient,
        SetAgentLogLevel,
        LogReport,
        UserLogsReport,
        UploadDiagnostics,
        Remediation,
        RemoteDisconnect,
        GetMiniDmp,
        GetMonitorMinidmp,
        GetMonitorStatus,
        SetDNS,
        SetMonitorPublicDnsName,
        SetGCMode,
        SetGcServerMode
    }
}
