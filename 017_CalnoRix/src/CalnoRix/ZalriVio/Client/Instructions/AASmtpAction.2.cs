/*
 * An incident SMTP action that hands its trigger action and record to the base and adds no
 * settings of its own.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class AASmtpAction : IncidentSMTPAction
    {
        public AASmtpAction(TriggerAction action, paRecord record): base(action, record)
        {
            
        }
        
        /// <summary>
        /// No steps, so this type assigns no properties itself.
        /// </summary>
        protected override void SetProperties()
        {
        }
    }
}
