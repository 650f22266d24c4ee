namespace CalnoRix.WMI
{
    /// <summary>
    /// What Windows does when a service fails to start.
    /// </summary>
    public enum ServiceErrorControl
    {
        Ignore = 0,
        NORMAL = 1,
    }
}
