namespace CalnoRix.ServicesDashboardShared
{
    /// <summary>
    /// The operation a services action asks the agent for; it travels as the action's "opCode"
    /// property and names the operation in the dashboard's results.
    /// </summary>
    public enum ServiceProviderOperationCode
    {
        GetAllServices,
        Start,
        StartService,
        Stop,
        StopService,
        Pause,
        PauseService,
        OPCODE_SERVICE_PAUSE,
        Restart,
        RestartService,
        OPCODE_SERVICE_RESTART,
        Remove,
        RemoveService,
        EditProperties,
        EditServiceProperties,
        ChangeLogLevel,
        SetGcServerMode
    }
}
