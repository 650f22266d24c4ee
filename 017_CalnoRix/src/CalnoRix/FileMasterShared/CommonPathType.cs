namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// Which side of a copy is given relative to the machine and made absolute on it.
    /// </summary>
    public enum CommonPathType
    {
        None,
        Source,
        Target,
        RelativeDriveToAbsolute
    }
}
