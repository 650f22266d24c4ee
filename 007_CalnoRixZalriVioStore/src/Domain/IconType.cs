namespace CalnoRix.ZalriVio.Store.Domain
{
    /// <summary>
    /// The kinds of icon data an IconDescriptor carries, with the values of its IconType.
    /// </summary>
    public enum IconType : ushort
    {
        NoIcon = 0,
        Icon = 1,
        PNG = 2
    }
}
