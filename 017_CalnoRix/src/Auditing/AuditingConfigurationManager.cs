/*
 * Keeps the current auditing settings and keeps them in step with the public configuration. The
 * constructor starts from AuditingSettings.Default and subscribes to the configuration adapter's
 * loaded and update events. A full load passes the loaded AuditLogConfiguration to
 * CurrentSettings.Update and sets the cloud auditing URL. An update does the same with a matching
 * element update. Either path then raises ConfigurationChanged with the same settings instance.
 * That instance is never replaced after construction, so a reference taken from CurrentSettings
 * keeps seeing later changes.
 */
using System;
using System.Linq;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using Auditing;
using Auditing.Models;

namespace Auditing
{
    public class AuditingConfigurationManager : IAuditingConfigurationManager
    {
        private readonly IPublicConfiguration _publicConfiguration;
        private IAuditingSettings settings;

        public AuditingConfigurationManager(IPublicConfiguration publicConfiguration)
        {
            _publicConfiguration = publicConfiguration;
            // The handlers are attached in the constructor, so only loads and updates raised after
            // this manager exists reach it.
            _publicConfiguration.ConfigurationAdapter.ConfigurationLoaded +=
                OnPublicConfigurationLoaded;
            _publicConfiguration.ConfigurationAdapter.ConfigurationUpdate +=
                PublicConfigurationOnConfigurationUpdate;

            // Defaults are in place before any event arrives, so CurrentSettings is usable
            // straight after construction.
            CurrentSettings = AuditingSettings.Default;
        }

        private void PublicConfigurationOnConfigurationUpdate(object sender,
            ConfigurationUpdateEventsArgs updateEvents)
        {
            // Only updates in the "CentralizedAuditingConfiguration" category count. If several
            // match, only the first one's ElementObject is applied.
            var auditingCategoryChanges =
                updateEvents.ElementUpdates.Where(
                    data => data.Category == "CentralizedAuditingConfiguration").ToList();

            if (auditingCategoryChanges.Any())
            {
                CurrentSettings.Update(auditingCategoryChanges.First().ElementObject as AuditingSettings);
                ConfigurationChanged?.Invoke(this, new AuditingConfigurationEventArgs() { Settings = CurrentSettings });
            }
        }

        public event EventHandler<AuditingConfigurationEventArgs> ConfigurationChanged;

        private void OnPublicConfigurationLoaded(object sender,
            ConfigurationEventArgs<PublicConfiguration> eventArgs)
        {
            CurrentSettings.Update(eventArgs.ConfigurationObject.AuditLogConfiguration);
            // This is assigned after Update, so the URL from Director is what CloudAuditingURL
            // holds once the load finishes.
            CurrentSettings.CloudAuditingURL = Director.GetAuditingUrl();

            if (CurrentSettings != null)
            {
                ConfigurationChanged?.Invoke(this, new AuditingConfigurationEventArgs() { Settings = CurrentSettings });
            }
        }

        public IAuditingSettings CurrentSettings
        {
            get { return settings; }
            // Only the constructor calls this setter, so the settings object keeps the same
            // identity for the manager's lifetime.
            private set { settings = value; }
        }
    }
}
