using log4net;

namespace CalnoRix.DS
{
    /// <summary>
    /// The loggers of the directory classes: verbose tracing and timings.
    /// </summary>
    public static class LOGGERS
    {
        public static readonly ILog VERBOSE_LOGGER = LogManager.GetLogger("CalnoRix.DS.Verbose");

        public static readonly ILog PERF_LOGGER = LogManager.GetLogger("CalnoRix.DS.Performance");
    }
}
