namespace CalnoRix.WMI
{
    /// <summary>
    /// The Win32 service type of a service to install.
    /// </summary>
    public enum ServiceType
    {
        OwnProcess = 0x10,
        OWN_PROCESS = OwnProcess,
    }
}
