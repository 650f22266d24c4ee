namespace libAppExecute.Startup
{
    /// <summary>
    /// A step that always runs and never ends the start-up chain.
    /// </summary>
    public abstract class StreightHandlerBase : IStartupHandler
    {
        public bool IsFinishStartup
        {
            get { return false; }
        }

        public abstract void HandleStartup(string[] args);

        public bool ShouldHandle(string[] args)
        {
            return true;
        }
    }
}
