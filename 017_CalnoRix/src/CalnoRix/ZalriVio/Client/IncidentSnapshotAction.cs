/*
 * Carries a make-snapshot incident task at the organization site. It reads no properties from its
 * trigger action, so SetProperties does nothing.
 */
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentSnapshotAction : IncidentAction
    {
        public IncidentSnapshotAction(TriggerAction action, paRecord record) : base(action, record)
        {
        }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypMakeSnapshot;

        protected override void SetProperties()
        {
        }

        protected override ActionSiteType GetActionType()
        {
            return ActionSiteType.OrganizationSite;
        }
    }
}
