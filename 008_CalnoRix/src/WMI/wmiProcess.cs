namespace CalnoRix.WMI
{
    /// <summary>
    /// A process that WMI (Win32_Process) listed, as kept in a wmiProcessesCollection.
    /// </summary>
    public class wmiProcess
    {
    }
}
