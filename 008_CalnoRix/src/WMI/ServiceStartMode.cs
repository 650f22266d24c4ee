namespace CalnoRix.WMI
{
    /// <summary>
    /// When Windows starts a service; the names are the ones WMI's Win32_Service takes.
    /// </summary>
    public enum ServiceStartMode
    {
        Automatic = 2,
        Manual = 3,
    }
}
