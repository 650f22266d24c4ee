/*
 * Maps an installed-software action to one of four policy entry ids, chosen by two boolean action
 * properties, and then runs the inherited record-based evaluation for that id against the action's
 * securable record. The two flags form a two-by-two table: isMachine picks the outer branch and
 * isPrograms the inner one.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class InstalledSoftwareEvaluator : SecurityPolicyDefaultEvaluator
    {
        public InstalledSoftwareEvaluator()
        {
        }

        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
        {
            // Both flags go through Convert.ToBoolean, so a null property value reads as false.
            bool fIsMachine = Convert.ToBoolean(action.GetProperty("isMachine"));
            bool fIsPrograms = Convert.ToBoolean(action.GetProperty("isPrograms"));
            string entryId = string.Empty;

            // Example: isMachine true and isPrograms false gives the second id, while both false
            // gives the fourth id in the else branch.
            if (fIsMachine)
            {
                if (fIsPrograms)
                {
                    entryId = "A1344921-4DF1-4F38-A80C-C10ADD1A4690";
                }
                else
                {
                    entryId = "D3CC3843-472E-4C06-B8E3-A35A12FB05CB";
                }
            }
            else
            {
                if (fIsPrograms)
                {
                    entryId = "A7C1F8C2-460A-4ED1-B9F6-2BB97DAE5CE4";
                }
                else
                {
                    entryId = "BFFC774C-3272-4169-8381-5732B95FF648";
                }
            }

            ISecurableRecord oSecurableRecord = GetSecurableRecord(action.RecordId);

            return Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, null);
        }

    }
}
