namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// Default is 0, so an unset table type reads as Default.
    /// </summary>
    public enum TableTypeEnum
    {
        // schema file properties table names
        Default,
        Event
    }
}
