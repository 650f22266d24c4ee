/*
 * Maps a registry action to one of four policy entry ids, chosen by the isMachine and isRead
 * action properties, and then runs the inherited record-based evaluation for that id against the
 * action's record. isMachine selects the outer branch and isRead the inner one.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class RegistryEvaluator : SecurityPolicyDefaultEvaluator
    {
        public RegistryEvaluator()
        {
        }

        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
        {
            // A null property value converts to false, so an action with neither property set
            // takes the last id.
            bool fIsMachine = Convert.ToBoolean(action.GetProperty("isMachine"));
            bool fIsRead = Convert.ToBoolean(action.GetProperty("isRead"));

            string entryId = string.Empty;

            // Example: isMachine false and isRead true gives the third id, and isMachine true with
            // isRead false gives the second.
            if (fIsMachine)
            {
                if (fIsRead)
                {
                    entryId = "2C05D6CE-31C9-4F9F-B73C-802E3EFB0A35";
                }
                else
                {
                    entryId = "96CE4DEA-EFB3-4CD9-891B-57CDC4EF3BD1";
                }
            }
            else
            {
                if (fIsRead)
                {
                    entryId = "3103F256-00B1-47F6-B88B-BB9B29A78CBE";
                }
                else
                {
                    entryId = "7A2A31C2-5319-445A-9020-BE7A9B941501";
                }
            }

            ISecurableRecord oSecurableRecord = GetSecurableRecord(action.RecordId);

            return Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, null);
        }

    }
}
