namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Collections.Generic;
    using CalnoRix.Configuration;
    using Newtonsoft.Json;

    /// <summary>
    /// The legacy app load time section of the public configuration: the monitoring settings kept
    /// as JSON, and the two flags that force measurement off.
    /// </summary>
    public class AppLoadTimeConfigElement
    {
        [ConfigAttribute]
        public string ConfigJson { get; set; }

        [ConfigAttribute]
        public bool FeatureDisabled { get; set; }

        [ConfigAttribute]
        public bool RequireUserReenable { get; set; }

        /// <summary>
        /// A new element holding settings that measure and monitor nothing, with empty rule lists.
        /// </summary>
        public static AppLoadTimeConfigElement Default
        {
            get
            {
                var config = new AppLoadTimeMonitoringConfig
                {
                    Timestamp = DateTime.MinValue,
                    Rules = new List<AppLoadTimeRule>(),
                    BrowserURLSettings = new BrowserURLSettings { URLRules = new List<BrowserURLRule>() },
                    ActiveWindowSettings = new ActiveWindowSettings { TitleRules = new List<ActiveWindowRule>() }
                };
                return new AppLoadTimeConfigElement { ConfigJson = JsonConvert.SerializeObject(config) };
            }
        }
    }
}
