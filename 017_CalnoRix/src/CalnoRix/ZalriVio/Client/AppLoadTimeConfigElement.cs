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
                var config = AppLoadTimeMonitoringConfig.Default;
                return new AppLoadTimeConfigElement { ConfigJson = JsonConvert.SerializeObject(config) };
            }
        }
    }
}
