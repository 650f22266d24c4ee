/*
 * Maps a file-system action to one of two policy entry ids, chosen by the action's isRead
 * property, and then runs the inherited record-based evaluation for that id against the action's
 * securable record.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class FileSystemEvaluator : SecurityPolicyDefaultEvaluator
    {
        public FileSystemEvaluator()
        {
        }

        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
        {
            // A null property value converts to false, so an action without isRead takes the
            // second entry id; a non-boolean string would throw FormatException.
            bool flag = Convert.ToBoolean(action.GetProperty("isRead"));

            string entryId = string.Empty;

            if (flag)
            {
                entryId = "8BED4C05-9CFB-4838-BADB-0C50C99CA7C0";
            }
            else
            {
                entryId = "2E429324-2F4F-452C-BC09-FD1C6DF864AC";
            }

            // The record is looked up from the action's record id and passed with a null user, so
            // the check runs without an explicit principal.
            ISecurableRecord oSecurableRecord = GetSecurableRecord(action.RecordId);

            return Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, null);
        }
    }
}
