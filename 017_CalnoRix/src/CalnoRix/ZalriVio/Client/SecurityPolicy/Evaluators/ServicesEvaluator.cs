/*
 * Replaces action-based evaluation for service actions: the action's isRead property picks one of
 * two fixed permission entry ids, and the check runs through the inherited record-based Evaluate
 * with no user. No instruction lookup is made, so the IsEvaluatable shortcut is never applied
 * here.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class ServicesEvaluator : SecurityPolicyDefaultEvaluator
    {
        public ServicesEvaluator()
            : base()
        {
        }

        public override bool Evaluate(global::CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
        {
            bool bIsRead = Convert.ToBoolean(action.GetProperty("isRead"));
            int iRecordId = action.RecordId;
            ISecurableRecord recordGuid = this.GetSecurableRecord(iRecordId);
            string entryId = string.Empty;
            if (bIsRead)
            {
                entryId = "AA82330C-B2DA-485F-8F95-7F4E3BBC0C9E";
            }
            else
            {
                entryId = "E2623A8A-F3B4-4211-B8C1-F4A23D3CC838";
            }

            return Evaluate(securityPoliciesComponent, recordGuid, entryId);
        }
    }
}
