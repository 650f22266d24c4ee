/*
 * Moves scheduled triggers whose ScheduleType is still NoSchedule onto a ScheduleType taken from
 * the name of their older sType value, and disables those whose name has no match. Only public
 * configurations below version 9 are converted, and the version is then set to 9.
 */
using CalnoRix.ZalriVio.Client;
using System;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Collections;

namespace CalnoRix.Configuration.Convertes
{
    public class Version86Converter : ConfigurationVersionConverter
    {
        public Version86Converter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap)
            : base(publicConfiguration, privateConfiguration, configurationMap)
        {
        }

        /// <summary>
        /// Public configurations below version 9 need this step; private configurations never do.
        /// </summary>
        public override bool CanConvert(PublicConfiguration config) => config.ConfigurationVersion < 9;

        public override bool CanConvert(PrivateConfigMngr config) => false;

        public override string GetDescription() => "Converts scheduled trigger's scheduler type settings";

        protected override void DoPrivateConversion()
        {
            
        }

        protected override void DoPublicConversion()
        {
            ConvertTriggersScheduler();
            // Set to 9 even when ConvertTriggersScheduler logged a failure, because that method
            // catches its own exceptions.
            PublicConfiguration.ConfigurationVersion = 9;
        }
        private void ConvertTriggersScheduler()
        {
            try
            {
                var triggers = PublicConfiguration.IncidentsConfiguration.Triggers;
                // With no triggers there is nothing to convert, and the version is still raised by
                // the caller.
                if (triggers == null || triggers.Count <= 0) return;

                foreach (var trigger in triggers)
                {
                    var scheduleSettings = trigger.Value.TriggerScheduleSettings;


                    // Only settings still at NoSchedule are remapped, so a trigger that already
                    // has a schedule type is left alone.
                    if (scheduleSettings != null && scheduleSettings.ScheduleType == TriggerScheduleType.NoSchedule)
                    {
                        // Enum.GetName returns null for a value with no defined name, and that
                        // falls to the default case.
                        var schedulerTypeName = Enum.GetName(typeof(SchedulerType), scheduleSettings.sType);
                        switch (schedulerTypeName)
                        {
                            case "OneTime":
                                scheduleSettings.ScheduleType = TriggerScheduleType.OneTime;
                                break;
                            case "Hourly":
                                scheduleSettings.ScheduleType = TriggerScheduleType.Hourly;
                                break;
                            // Any sType name other than OneTime or Hourly keeps NoSchedule and
                            // sets Enabled to 0, turning the trigger off.
                            default:
                                scheduleSettings.ScheduleType = TriggerScheduleType.NoSchedule;
                                trigger.Value.Enabled = 0;
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the loop, so triggers after the failing one keep their old
                // settings.
                log.Error($"Fail to convert scheduled triggers settings - {e}");
            }

        }
    }
}
