namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// Represents that activity or session state
    /// The Flags attribute indicates that a bitwise operation other than a simple assignment (such as a bitwise-OR) should be performed on numeric values.
    /// Numerical example: (EventTypeEnum.Add | EventTypeEnum.Close)
    /// </summary>
    [System.Flags]
    public enum EventTypeEnum
    {
        /// <summary>
        /// None is 0, so HasFlag(None) is true for every value.
        /// </summary>
        None = 0,
        Add = 1,
        /// <summary>
        /// Example: Add | Close is 3, and Connect | Update is 24.
        /// </summary>
        Close = 1 << 1,
        Disconnect = 1 << 2,
        Connect = 1 << 3,
        Update = 1 << 4,
        Event = 1 << 5,
    }
}
