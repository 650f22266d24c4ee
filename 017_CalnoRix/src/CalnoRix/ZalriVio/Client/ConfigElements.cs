/*
 * Defines seven keyed configuration collections, one for each element type: AD connections,
 * credentials, SMTP settings, advanced settings, proxy settings, export schedules and shared
 * credentials. Each class only fixes the element type of KeyedConfigurationCollection and adds a
 * parameterless constructor and a static Default property. Default is declared with new, so it
 * hides the base member of that name, and reading it through the derived type yields that derived
 * type. Each read of Default calls the constructor again, so every caller gets its own instance
 * and nothing is shared between reads.
 */
using ZalriVio.ConfigurationModels.Models.AWS;
using ZalriVio.ConfigurationModels.Models.ZalriVioLibrary;
using ZalriVio.ConfigurationModels.Models.ExportScheduler;
using libCalnoRixCommonLIB;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Lib;
using CalnoRix.Configuration.Model;
using CalnoRix.ZalriVio.Client.ActiveDirectory;
using CalnoRix.ZalriVio.Client.Badges;
using CalnoRix.ZalriVio.Client.Behaviors;
using CalnoRix.ZalriVio.Client.DetailsPane;
using CalnoRix.ZalriVio.Client.Diagnostics;
using CalnoRix.ZalriVio.Client.Groups;
using CalnoRix.ZalriVio.Client.InternNetwork;
using CalnoRix.ZalriVio.Client.Licenses;
using CalnoRix.ZalriVio.Client.Migration;
using CalnoRix.ZalriVio.Client.MonitoredListView;
using CalnoRix.ZalriVio.Client.Notifications;
using CalnoRix.ZalriVio.Client.Sessions;
using CalnoRix.ZalriVio.Client.QuickActions;
using CalnoRix.ZalriVio.Client.UserManagement;
using CalnoRix.ZalriVio.Client.WinAdminTools;
using CalnoRix.ZalriVio.ConfigurationModels.Models.AIOps;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ConnectionSettings;
using CalnoRix.ZalriVio.ConfigurationModels.Models.DailyReports;
using CalnoRix.ZalriVio.ConfigurationModels.Models.Organization;
using CalnoRix.ZalriVio.ConfigurationModels.Models.Reporting.CustomReporting.Templates;
using CalnoRix.ZalriVio.ConfigurationModels.Models.VirtualExpertConfigurations;
using CalnoRix.ZalriVio.Entities;
using CalnoRix.ZalriVio.ScriptRunner;
using CalnoRix.ZalriVio.Calnorix.ZalriVio.Actions.Contracts;
using CalnoRix.ZalriVio.Transformations.ItemSupport;
using CalnoRix.ZalriVio.Store.Interfaces;
using System.Security;
using CalnoRix.ZalriVio.ConfigurationModels.Models.Diagnostics;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ITSM.Seriveceweaver.Authentication;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Interfaces.BaseImplementations;
using CalnoRix.ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfigurations;

namespace CalnoRix.ZalriVio.Client
{
    #region Organ Configuration
    /// <summary>
    /// This class is responsible of the AD config collection
    /// It allows AD server connection string definitions and credentials assignment to them
    /// </summary>
    public class ADConnectionsConfig : KeyedConfigurationCollection<ADConnectionConfigElement>
    {
        /// <summary>
        /// Empty body, so all setup comes from the base KeyedConfigurationCollection constructor.
        /// </summary>
        public ADConnectionsConfig()
        {
        }
        /// <summary>
        /// Reading ADConnectionsConfig.Default gives an ADConnectionsConfig, while code that reads
        /// Default through the base type name still reaches the base member, because new hides it
        /// rather than overriding it.
        /// </summary>
        public static new ADConnectionsConfig Default
        {
            get
            {
                // Returns a fresh object on every call, so edits made to one Default result never
                // show up in the next.
                return new ADConnectionsConfig();
            }
        }
    }

    /// <summary>
    /// Holds CredentialConfigElement entries and follows the same constructor and Default pattern
    /// as ADConnectionsConfig.
    /// </summary>
    public class CredentialsConfig : KeyedConfigurationCollection<CredentialConfigElement>
    {
        public CredentialsConfig()
        {
        }
        public static new CredentialsConfig Default
        {
            get
            {
                return new CredentialsConfig();
            }
        }
    }

    /// <summary>
    /// Keeps SMTPSettingsConfigElement entries, and like the other collections here its Default
    /// builds a new instance on each read.
    /// </summary>
    public class SMTPSettingsConfig : KeyedConfigurationCollection<SMTPSettingsConfigElement>
    {
        public SMTPSettingsConfig()
        {
        }
        public static new SMTPSettingsConfig Default
        {
            get
            {
                return new SMTPSettingsConfig();
            }
        }
    }

    public class AdvancedSettingsConfig : KeyedConfigurationCollection<AdvancedSettingsConfigElement>
    {
        public AdvancedSettingsConfig()
        {
        }
        public static new AdvancedSettingsConfig Default
        {
            get
            {
                return new AdvancedSettingsConfig();
            }
        }
    }

    /// <summary>
    /// Holds ProxySettingsConfigElement entries and has the same shape as the collections above.
    /// </summary>
    public class ProxySettingsConfig : KeyedConfigurationCollection<ProxySettingsConfigElement>
    {
        public ProxySettingsConfig()
        {
        }
        public static new ProxySettingsConfig Default
        {
            get
            {
                return new ProxySettingsConfig();
            }
        }
    }

    public class ExportScheduleConfig : KeyedConfigurationCollection<ExportScheduleConfigElement>
    {
        public ExportScheduleConfig()
        {
        }
        public static new ExportScheduleConfig Default
        {
            get
            {
                return new ExportScheduleConfig();
            }
        }
    }

    /// <summary>
    /// This name ends in Collection rather than Config, but the class has the same shape:
    /// SharedCredentialConfigElement entries and a Default that returns a new instance.
    /// </summary>
    public class SharedCredentialConfigCollection : KeyedConfigurationCollection<SharedCredentialConfigElement>
    {
        public SharedCredentialConfigCollection()
        {
        }
        public static new SharedCredentialConfigCollection Default
        {
            get
            {
                return new SharedCredentialConfigCollection();
            }
        }
    }
    #endregion
}
