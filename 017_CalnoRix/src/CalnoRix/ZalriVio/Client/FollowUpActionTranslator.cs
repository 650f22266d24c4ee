/*
 * Turns a follow-up action property's stored value into display text for auditing. The
 * two-argument GetVal picks the conversion from the property's Name. Event types become
 * EventLogEntryType names, email recipients go through TriggerAction, schedule IDs go through the
 * injected schedule translator, and other properties return their stored Value.
 */
using System.Diagnostics;
using ZalriVio.Core.Configuration;
using ZalriVio.Core.Configuration.TemplateProcess;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class FollowUpActionTranslator : AuditValTranslator
    {
        /// <summary>
        /// Only the ScheduleID case uses it, through its single-argument GetVal.
        /// </summary>
        private readonly IScheduleTranslator m_ScheduleTranslator;

        public FollowUpActionTranslator(IPublicConfiguration config, IScheduleTranslator scheduleTranslator) : base(config)
        {
            m_ScheduleTranslator = scheduleTranslator;
        }

        /// <summary>
        /// The big switch for translation according to property name
        /// </summary>
        public override object GetVal(object val, object instance)
        {
            var eventTypeVal = -1;
            var instanceToUpdate = instance as TriggerActionProperty;
            switch (instanceToUpdate.Name)
            {
                case "EventType":
                    // TryParse leaves 0 on non-numeric text. For example "2" becomes "Warning",
                    // while 0 is no defined member of the enum, so its ToString gives "0".
                    int.TryParse(val.ToString(), out eventTypeVal);
                    return ((EventLogEntryType)eventTypeVal).ToString();
                case "EventId":
                    // Returns the property's own Value, not the incoming val.
                    return instanceToUpdate.Value;
                case "EmailTo":
                    return TriggerAction.GetMembersFromId(val.ToString());
                case "ScheduleID":
                    return m_ScheduleTranslator.GetVal(val)?.ToString();
                case "Sound":
                    return instanceToUpdate.Value;
                case "To":
                case "CC":
                default:
                    return instanceToUpdate.Value;
            }
        }

        /// <summary>
        /// If we didn't get the instance to update, there's no point in update at all, so just return an empty string
        /// </summary>
        public override object GetVal(object val)
        {
            return "";
        }
    }
}
