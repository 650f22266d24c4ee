namespace CalnoRix.WTS
{
    /// <summary>
    /// The protocol a session's client connects with, as the terminal server reports it (a
    /// 16-bit number); Unknown when it could not be read.
    /// </summary>
    public enum SessionClientProtocolType
    {
        Unknown = -1,
    }
}
