/*
 * Carries an SMTP incident task whose site type is None. SetProperties only copies every trigger
 * action property into ActionParameters by name.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentSMTPAction : IncidentAction
    {
        public IncidentSMTPAction(TriggerAction action, paRecord record) : base(action, record)
        {
        }

        /// <summary>
        /// SetProperties does not fill To, CC, Subject, Message, Attachment or AttachmentName; they
        /// change only through their public setters.
        /// </summary>
        public string To { get; set; }
        public string CC { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string Attachment { get; set; }
        public string AttachmentName { get; set; }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypSMTP;

        public Dictionary<string, string> ActionParameters { get; private set; }

        protected override void SetProperties()
        {
            // A new dictionary on each call. A duplicate property Name makes Add throw
            // ArgumentException.
            ActionParameters = new Dictionary<string, string>();

            foreach (var prop in _action.Properties.Values)
            {
                ActionParameters.Add(prop.Name, prop.Value);
            }
        }

        protected override ActionSiteType GetActionType()
        {
            return ActionSiteType.None;
        }
    }
}
