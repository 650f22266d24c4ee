using System.Runtime.Serialization;

namespace AppLoadTimeTracer
{
    /// <summary>
    /// The tracer settings kept on this machine rather than sent by the monitor.
    /// </summary>
    [DataContract]
    public class LocalLoadTimeConfig
    {
    }
}
