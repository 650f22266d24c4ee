namespace libAppExecute.Startup
{
    /// <summary>
    /// One step of a program's start-up, run in list order by StartupHelper.RunHandlers.
    /// </summary>
    public interface IStartupHandler
    {
        /// <summary>
        /// True when no handler after this one may run once HandleStartup has returned.
        /// </summary>
        bool IsFinishStartup { get; }

        void HandleStartup(string[] args);

        /// <summary>
        /// Asked before HandleStartup with the same arguments; false skips the handler.
        /// </summary>
        bool ShouldHandle(string[] args);
    }
}
