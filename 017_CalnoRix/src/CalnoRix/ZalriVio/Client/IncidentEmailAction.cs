/*
 * Carries a send-mail incident task that runs at the server site, passes every trigger action
 * property on by name and holds the action's resend behavior.
 */
using System.Collections.Generic;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentEmailAction : IncidentAction
    {
        public IncidentEmailAction(TriggerAction action, paRecord record) : base(action, record)
        {
            ResendBehavior = action.ResendBehavior;
            // A default TriggerActionResendBehavior replaces a missing one, so ResendBehavior is
            // never null once construction ends.
            if (ResendBehavior == null)
            {
                ResendBehavior = new TriggerActionResendBehavior();
            }
        }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypSendMail;

        public TriggerActionResendBehavior ResendBehavior { get; private set; }

        public Dictionary<string, string> ActionParameters { get; private set; }

        protected override void SetProperties()
        {
            // Each call builds a fresh dictionary, so a repeat call replaces the earlier
            // parameters. Add throws ArgumentException if two properties share a Name.
            ActionParameters = new Dictionary<string, string>();
            foreach (var prop in _action.Properties.Values)
            {
                ActionParameters.Add(prop.Name, prop.Value);
            }
        }

        protected override ActionSiteType GetActionType()
        {
            return ActionSiteType.ServerSite;
        }
    }
}
