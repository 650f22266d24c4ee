/*
 * Copies two incident flags from public configuration into organization settings: the custom
 * config's UserApprovedCommonConfig and the standard config's DisableIncidentsReport. The step
 * runs only when Revision is at least 2, the version is below 11, and
 * UserApprovedCommonIncidentsConfig has no value yet. It does not change ConfigurationVersion
 * itself. The HasValue check is what skips the step once that setting has a value.
 */
using System;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.Configuration.Convertes
{
    public class Version91Converter : ConfigurationVersionConverter
    {
        /// <summary>
        /// Kept as a field because CanConvert reads Revision from this injected instance, not from
        /// the config argument it receives.
        /// </summary>
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;

        public Version91Converter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap, IOrganizationSettingsComponent organizationSettingsComponent) : base(publicConfiguration, privateConfiguration, configurationMap)
        {
            _publicConfiguration = publicConfiguration;
            _organizationSettingsComponent = organizationSettingsComponent;
        }

        public override bool CanConvert(PublicConfiguration config)
        {
            // All three conditions must hold. Revision 1 or version 11 makes the step skip even
            // when the organization setting is unset.
            return _publicConfiguration.Revision >= 2 && config.ConfigurationVersion < 11 && !_organizationSettingsComponent.OrganizationSettings.UserApprovedCommonIncidentsConfig.HasValue;
        }

        public override bool CanConvert(PrivateConfigMngr config)
        {
            return false;
        }

        public override string GetDescription()
        {
            return "Put incident flags to Organization settings";
        }

        protected override void DoPrivateConversion()
        {
            
        }

        protected override void DoPublicConversion()
        {
            PutIncidentFlagsToOrganizationSettings();
        }

        private void PutIncidentFlagsToOrganizationSettings()
        {
            try
            {
                // Both flags go into one update object, so they are submitted together in a single
                // call.
                var organizationSettingsUpdate = _organizationSettingsComponent.InitializeUpdate();
                organizationSettingsUpdate.UpdateUserApprovedCommonIncidentsConfig(CalnoRix.ZalriVio.CoreComponents.OrganizationSettingsExtensions.ConvertFromUserApprovedCommonConfig(PublicConfiguration.IncidentsCustomConfiguration.UserApprovedCommonConfig));
                organizationSettingsUpdate.UpdateDisableIncidentsReport(PublicConfiguration.IncidentsConfiguration.DisableIncidentsReport);
                // The async submit is blocked on, because DoPublicConversion is synchronous and
                // has to finish before it returns.
                _organizationSettingsComponent.SubmitChanges(organizationSettingsUpdate).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the caller sees the conversion as finished
                // either way.
                ConfigurationVersionConverter.log.Error(string.Format("Fail to put incident flags to Organization settings - {0}", ex));
            }
        }
    }
}
