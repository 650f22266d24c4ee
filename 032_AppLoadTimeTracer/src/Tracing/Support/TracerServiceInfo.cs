namespace Tracing.Support
{
    /// <summary>
    /// Where the tracer host listens and where it records, under each service id, whether it
    /// loaded.
    /// </summary>
    public static class TracerServiceInfo
    {
        public const string ServiceLoadedRegKey = @"HKEY_CURRENT_USER\Software\CalnoRix\AppLoadTimeTracer\ServiceLoaded";

        public const string PipeAddress = "net.pipe://localhost/AppLoadTimeTracer";
    }
}
