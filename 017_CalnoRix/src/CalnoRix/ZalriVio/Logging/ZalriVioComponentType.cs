namespace CalnoRix.ZalriVio.Logging
{
    /// <summary>
    /// The program whose logging is set up; it names the log and its configuration file.
    /// </summary>
    public enum ZalriVioComponentType
    {
        Console,
    }
}
