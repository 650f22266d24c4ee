using ZalriVio.ConfigurationModels;
using ZalriVio.Configuration.Client.EntityFlow;
using ZalriVio.ConfigurationModels.Models.AIConnections;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Communication;
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.ConfigurationModels;


namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Synchronizer between monitor's shared configuration and the console's cloud services configuration 
    /// </summary>
    public interface IMonitorSharedConfigSynchronizer : ICloudServicesConsumer
    {
        /// <summary>
        /// gets monitor's configured primary Active Directory connection
        /// </summary>
        ADConnectionModel GetPrimaryADConnection();

        /// <summary>
        /// gets monitor's configured Active Directory connections
        /// </summary>
        IEnumerable<ADConnectionModel> GetMonitorADConnection();

        /// <summary>
        /// Gets Monitor's configured general SMTP settings
        /// </summary>
        IEnumerable<SMTPSettingsModel> GetMonitorSMTPSettings();

        /// <summary>
        /// Gets Monitor's configured proxy
        /// </summary>
        ProxySettingsModel GetProxySettingsConfigElement(string monitorId);
        /// <summary>
        /// Proxy settings already converted for use, for the given monitor.
        /// </summary>
        ProxySettings GetMonitorProxySettings(string monitorId);
        /// <summary>
        /// Resolves proxy settings for an organization and monitor from a map of proxy models keyed
        /// by resource. Callers can pass a map they already hold instead of having it read again.
        /// </summary>
        ProxySettings GetProxySettingsFromConfig(string orgId, string monitorId, Dictionary<string, ProxySettingsModel> proxySettingsByResource);

        /// <summary>
        /// Gets Monitor's configured advanced settings
        /// </summary>
        AdvancedSettingsModel GetMonitorAdvancedSettings();

        /// <summary>
        /// triggered in case the monitor element related to Active Directory connections configuration has been changed
        /// </summary>
        event EventHandler<EventArgs> ActiveDirectoryConnectionsChanged;
        /// <summary>
        /// triggered in case the monitor SMTP settings element configuration has been changed
        /// </summary>
        event EventHandler<EventArgs> SMTPSettingsChanged;

        /// <summary>
        /// triggered in case the monitor advanced settings element configuration has been changed
        /// </summary>
        event EventHandler<EventArgs> AdvancedSettingsChanged;

        /// <summary>
        /// triggered in case the monitor proxy configuration has been changed
        /// </summary>
        event EventHandler<EventArgs> ProxySettingsChanged;

        /// <summary>
        /// Raised when the export schedule configuration changes.
        /// </summary>
        event EventHandler<EventArgs> ExportScheduleConfigChanged;
        /// <summary>
        /// Raised when the export schedule credentials change. Credentials are reported separately
        /// from the schedule itself.
        /// </summary>
        event EventHandler<EventArgs> ExportScheduleCredentialsConfigChanged;

    }

}
