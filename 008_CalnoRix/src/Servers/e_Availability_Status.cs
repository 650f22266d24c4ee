namespace CalnoRix.Servers
{
    /// <summary>
    /// Whether a server answers over a protocol; UKNOWN when the check itself failed.
    /// </summary>
    public enum e_Availability_Status
    {
        UKNOWN,
        ONLINE,
        OFFLINE
    }
}
