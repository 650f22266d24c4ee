/*
 * Carries a remote-sound incident task that runs at the organization site and reads only the
 * "Sound" property of its trigger action.
 */
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentAudibleAlertsAction : IncidentAction
    {
        public IncidentAudibleAlertsAction(TriggerAction action, paRecord record) : base(action, record)
        {
        }

        public string Sound { get; private set; }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypRemoteSound;

        protected override void SetProperties()
        {
            // When the property is missing, Sound keeps its earlier value, which is null on a new
            // instance.
            if (_action.Properties.TryGetValue("Sound", out TriggerActionProperty prop))
            {
                Sound = prop.Value;
            }
        }

        protected override ActionSiteType GetActionType()
        {
            return ActionSiteType.OrganizationSite;
        }
    }
}
