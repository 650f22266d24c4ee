namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// A log level request that the monitor passes on to an agent (SetAgentLogLevel,
    /// SetLogLevelClient).
    /// </summary>
    public class LogLevelRequestToAgent : LogLevelRequest
    {
    }
}
