/*
 * Carries a push-notification incident task that runs at the server site and copies every trigger
 * action property into ActionParameters by name.
 */
using System.Collections.Generic;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentPushNotificationAction : IncidentAction
    {
        public IncidentPushNotificationAction(TriggerAction action, paRecord record) : base(action, record)
        {
            // Unlike the email action, no default is substituted here, so ResendBehavior is null
            // when the trigger action has none.
            ResendBehavior = _action.ResendBehavior;
        }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypPushNotification;

        public TriggerActionResendBehavior ResendBehavior { get; private set; }

        public Dictionary<string, string> ActionParameters { get; private set; }

        protected override void SetProperties()
        {
            // Rebuilt on each call. Dictionary.Add throws ArgumentException if two properties
            // share a Name.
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
