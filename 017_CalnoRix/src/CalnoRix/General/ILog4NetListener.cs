namespace CalnoRix.General
{
    /// <summary>
    /// Receives the log4net events of the in-code appender (see Log4NetHelper.AddListener).
    /// </summary>
    public interface ILog4NetListener
    {
        void Log(Log4NetEventArgs e);
    }
}
