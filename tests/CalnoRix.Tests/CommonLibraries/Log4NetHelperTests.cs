using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.General;
using log4net;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The trace monitor's feed: events at or above the threshold reach the listener, and their
    // level names map to the trace levels the monitor colours.
    public class Log4NetHelperTests
    {
        private class Listener : ILog4NetListener
        {
            public readonly List<Log4NetEventArgs> Events = new List<Log4NetEventArgs>();

            public void Log(Log4NetEventArgs e)
            {
                if (e.Source == "Log4NetHelperTests")
                    lock (Events)
                        Events.Add(e);
            }
        }

        [Fact]
        public void ListenerGetsEventsFromTheThresholdUp()
        {
            var listener = new Listener();
            Log4NetHelper.EnableInCodeAppender();
            Log4NetHelper.AddListener(listener);
            Log4NetHelper.SetLevelThreshold(SourceLevels.Warning);
            ILog log = LogManager.GetLogger("Log4NetHelperTests");

            log.Info("not shown");
            log.Error("shown");

            var e = Assert.Single(listener.Events);
            Assert.Equal("shown", e.Message);
            Assert.Equal(SourceLevels.Error, Log4NetHelper.LevelDisplayNameToSourceLevels(e.Level));
            Assert.Equal(SourceLevels.Critical, Log4NetHelper.LevelDisplayNameToSourceLevels("FATAL"));
            Assert.Equal(SourceLevels.Verbose, Log4NetHelper.LevelDisplayNameToSourceLevels("DEBUG"));
        }
    }
}
