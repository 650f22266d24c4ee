namespace Tracing.Support
{
    /// <summary>
    /// The event types the tracer driver reports through TracerEventDelegate.
    /// </summary>
    public enum TracerEvent
    {
        Loaded = 1,
        Timeout = 2
    }
}
