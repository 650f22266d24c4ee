using System;
using ZalriVio.Common.Enums;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    /// <summary>
    /// Provides settings for remote data collector client machine
    /// </summary>
    public class DataCollectorSettingsModel
    {
        /// <summary>
        /// DC objectGuid
        /// </summary>
        public String ObjectGuid { get; }

        /// <summary>
        /// DC Display name
        /// </summary>
        public String DisplayName { get; }

        /// <summary>
        /// Flags for doing things with this data collector
        /// </summary>
        public HypervisorConnectViaOptions Flags { get; }

        /// <summary>
        /// Priority of this data collector
        /// </summary>
        public int Priority { get; }

        /// <summary>
        /// Get-only properties set here once, so the model is read-only after construction. Values
        /// are stored as given: null or empty strings and any priority value are accepted
        /// unchecked.
        /// </summary>
        public DataCollectorSettingsModel(string objectGuid, string displayName, HypervisorConnectViaOptions flags, int priority)
        {
            ObjectGuid = objectGuid;
            DisplayName = displayName;
            Flags = flags;
            Priority = priority;
        }
    }
}
