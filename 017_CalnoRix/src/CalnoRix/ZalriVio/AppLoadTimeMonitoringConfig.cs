using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// What the agents measure of application load times, active window titles and browser URLs,
    /// as sent to them and as stored (as JSON) in the public configuration.
    /// </summary>
    public class AppLoadTimeMonitoringConfig
    {
        public DateTime Timestamp { get; set; }

        public bool EnableMeasurement { get; set; }

        public List<AppLoadTimeRule> Rules { get; set; }

        public BrowserURLSettings BrowserURLSettings { get; set; }

        public ActiveWindowSettings ActiveWindowSettings { get; set; }

        /// <summary>
        /// New settings that measure and monitor nothing, with empty rule lists.
        /// </summary>
        public static AppLoadTimeMonitoringConfig Default => new AppLoadTimeMonitoringConfig
        {
            Timestamp = DateTime.MinValue,
            Rules = new List<AppLoadTimeRule>(),
            BrowserURLSettings = new BrowserURLSettings { URLRules = new List<BrowserURLRule>() },
            ActiveWindowSettings = new ActiveWindowSettings { TitleRules = new List<ActiveWindowRule>() }
        };
    }
}
