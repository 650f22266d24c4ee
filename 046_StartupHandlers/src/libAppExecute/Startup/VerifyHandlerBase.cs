namespace libAppExecute.Startup
{
    /// <summary>
    /// A check that always runs; when it fails it sets IsFinishStartup and the chain stops after it.
    /// </summary>
    public abstract class VerifyHandlerBase : IStartupHandler
    {
        public bool IsFinishStartup { get; protected set; }

        public abstract void HandleStartup(string[] args);

        public bool ShouldHandle(string[] args)
        {
            return true;
        }
    }
}
