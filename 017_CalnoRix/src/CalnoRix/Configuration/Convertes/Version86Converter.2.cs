/*
 * Upgrades a public configuration below version 9 by filling each incident trigger's schedule type
 * from its older scheduler setting, then stamping version 9. Private configurations are never
 * converted. Any exception in the trigger pass is logged and swallowed, so the version is still
 * stamped.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using System;

namespace CalnoRix.Configuration.Convertes
{
    public class Version86Converter : ConfigurationVersionConverter
    {
        public Version86Converter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap)
            : base(publicConfiguration, privateConfiguration, configurationMap)
        { }

        public override bool CanConvert(PublicConfiguration config)
        {
            // Versions 0 through 8 qualify; after DoPublicConversion sets 9, this returns false
            // for that configuration.
            return config.ConfigurationVersion < 9;
        }

        public override bool CanConvert(PrivateConfigMngr config)
        {
            return false;
        }

        public override string GetDescription()
        {
            return "Converts scheduled trigger's scheduler type settings";
        }

        protected override void DoPrivateConversion()
        {
            //nothing to convert
        }

        protected override void DoPublicConversion()
        {
            ScheduleSettingsTypeConversion();
            // Set even if the trigger pass failed, because that pass catches its own exceptions.
            PublicConfiguration.ConfigurationVersion = 9;
        }

        private void ScheduleSettingsTypeConversion()
        {
            try
            {
                var incidentTriggers = PublicConfiguration.IncidentsConfiguration.Triggers;
                // A null Triggers gives a null count, so the comparison is false and the loop is
                // skipped; a null IncidentsConfiguration throws instead and is logged below.
                if (incidentTriggers?.Count > 0)
                {
                    foreach (var trigger in incidentTriggers)
                    {
                        var schedulerSettings = trigger.Value.TriggerScheduleSettings;
                        if (schedulerSettings != null)
                        {
                            //converting once only if needed (scheduler type not set)
                            if (schedulerSettings.ScheduleType == eScheduleType.Inactive)
                            {
                                // Matches on the enum member's name; Enum.GetName returns null for
                                // an undefined value, which falls to default.
                                switch (Enum.GetName(typeof(SchedulerType), schedulerSettings.sType))
                                {
                                    case "OneTime":
                                        schedulerSettings.ScheduleType = eScheduleType.OneTime;
                                        break;
                                    case "Hourly":
                                        schedulerSettings.ScheduleType = eScheduleType.Hourly;
                                        break;
                                    // Any other name leaves ScheduleType Inactive and disables the
                                    // whole trigger rather than guessing a schedule.
                                    default:
                                        //configuration mismatch
                                        schedulerSettings.ScheduleType = eScheduleType.Inactive;
                                        trigger.Value.Enabled = eTriggerStatus.Disabled;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Not rethrown: triggers converted before the failure keep their new values, the
                // rest stay unconverted.
                log.Error(string.Format("Fail to convert scheduled triggers settings - {0}", ex));
            }
        }
    }
}
