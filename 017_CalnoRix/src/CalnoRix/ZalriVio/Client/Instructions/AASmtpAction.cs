/*
 * An IncidentSMTPAction built from the same action and record, whose SetProperties override sets
 * nothing.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class AASmtpAction : IncidentSMTPAction
    {
        public AASmtpAction(TriggerAction action, paRecord record) : base(action, record)
        {
        }

        protected override void SetProperties()
        {
        }
    }
}
