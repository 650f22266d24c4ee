namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The power actions a shutdown instruction asks of a machine, sent as its "operation"
    /// property; the values are shutdownOperation's, which the handlers read it back as.
    /// </summary>
    public enum MachineWindowsActionType
    {
        Shutdown = (int)shutdownOperation.Shutdown,
        Reboot = (int)shutdownOperation.Reboot,
        Abort_Shutdown = (int)shutdownOperation.Abort,
    }
}
