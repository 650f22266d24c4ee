/*
 * Copies two incident flags from the public configuration into organisation settings and submits
 * them in one update. It runs only when the source configuration's Revision is at least 2, its
 * version is below 11, and organisation settings have no UserApprovedCommonIncidentsConfig value
 * yet.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.Configuration.Convertes
{
    public class Version91Converter : ConfigurationVersionConverter
    {
        /// <summary>
        /// Holds the same interface the base class keeps privately, so CanConvert can read
        /// Revision.
        /// </summary>
        private readonly IPublicConfiguration _sourcePublicConfiguration;
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;

        public Version91Converter(IPublicConfiguration publicConfiguration,
            IPrivateConfiguration privateConfiguration,
            ConfigurationMap configurationMap,
            IOrganizationSettingsComponent organizationSettingsComponent)
            : base(publicConfiguration, privateConfiguration, configurationMap)
        {
            _sourcePublicConfiguration = publicConfiguration;
            _organizationSettingsComponent = organizationSettingsComponent;
        }

        /// <summary>
        /// ConfigurationVersion is never changed here, so the HasValue test is what makes
        /// CanConvert false once organisation settings hold the value.
        /// </summary>
        public override bool CanConvert(PublicConfiguration config) =>
            _sourcePublicConfiguration.Revision >= 2 && config.ConfigurationVersion < 11 &&
            !_organizationSettingsComponent.OrganizationSettings.UserApprovedCommonIncidentsConfig.HasValue;

        public override bool CanConvert(PrivateConfigMngr config) => false;

        public override string GetDescription()=> "Put incident flags to Organization settings";

        protected override void DoPrivateConversion()
        {
          
        }

        protected override void DoPublicConversion()
        {
            PutIncidentFlagsToOrgSettings();

        }

        private void PutIncidentFlagsToOrgSettings()
        {
            try
            {
                var updates = _organizationSettingsComponent.InitializeUpdate();
                updates.UpdateUserApprovedCommonIncidentsConfig(
                    OrganizationSettingsExtensions.ConvertFromUserApprovedCommonConfig(
                        PublicConfiguration.IncidentsCustomConfiguration.UserApprovedCommonConfig));
                updates.UpdateDisableIncidentsReport(PublicConfiguration.IncidentsConfiguration.DisableIncidentsReport);
                
                // Blocks until the asynchronous submit completes, so an exception it raises is
                // caught and logged below.
                _organizationSettingsComponent.SubmitChanges(updates, true).GetAwaiter().GetResult();
                
            }
            catch (Exception exception)
            {
                log.Error($"Fail to put incident flags to Organization settings - {exception}");
            }
        }
    }
}
