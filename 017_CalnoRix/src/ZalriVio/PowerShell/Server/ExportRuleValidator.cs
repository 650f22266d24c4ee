/*
 * Checks export rules and callers before they are used. ValidatePsContract collects every range
 * and order problem in a rule as messages instead of throwing, and an empty list means the rule
 * passed. ValidateUserRights throws: first when the caller has neither a UPN nor an email, then
 * when the security policy does not grant the export-rules permission.
 */
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Collections.Generic;

namespace ZalriVio.PowerShell.Server
{
    public static class ExportRuleValidator
    {
        public static List<string> ValidatePsContract(PsExportRule ps)
        {
            var errorMsgs = new List<string>();

            // Valid times of day run from 00:00 up to, but not including, 24:00.
            if (ps.StartTime < TimeSpan.Zero || ps.StartTime >= TimeSpan.FromHours(24))
            {
                errorMsgs.Add($"{nameof(ps.StartTime)} should be between {TimeSpan.Zero} and {TimeSpan.FromHours(24)}.");
            }
            if (ps.EndTime < TimeSpan.Zero || ps.EndTime >= TimeSpan.FromHours(24))
            {
                errorMsgs.Add($"{nameof(ps.EndTime)} should be between {TimeSpan.Zero} and {TimeSpan.FromHours(24)}.");
            }
            // A start equal to the end is accepted. One rule can collect several messages, for
            // example an out-of-range start that is also after the end.
            if (ps.StartTime > ps.EndTime)
            {
                errorMsgs.Add($"{nameof(ps.StartTime)} ({ps.StartTime}) should be less than {nameof(ps.EndTime)} ({ps.EndTime}).");
            }
            if (ps.Interval < TimeSpan.FromMinutes(1) || ps.Interval > TimeSpan.FromDays(100000))
            {
                errorMsgs.Add($"{nameof(ps.Interval)} should be between {TimeSpan.FromMinutes(1)} and {TimeSpan.FromDays(100000)}.");
            }
            // DeleteOlderThan is nullable, and comparisons with null are false, so a rule without
            // a retention period passes this check.
            if (ps.DeleteOlderThan < TimeSpan.FromMinutes(1) || ps.DeleteOlderThan > TimeSpan.FromDays(100000))
            {
                errorMsgs.Add($"{nameof(ps.DeleteOlderThan)} should be between {TimeSpan.FromMinutes(1)} and {TimeSpan.FromDays(100000)}.");
            }

            return errorMsgs;
        }

        public static void ValidateUserRights(PrincipleContext user)
        {
            // The identity check runs first, so a missing identity is reported as
            // ArgumentNullException before the policy is consulted.
            ValidateUserContext(user);
            ValidateUserSecurityPolicy(user);
        }

        private static void ValidateUserContext(PrincipleContext user)
        {
            // Passes if either the UPN or the email is present. A null user fails.
            if (string.IsNullOrWhiteSpace(user?.GetUPN()) && string.IsNullOrWhiteSpace((user?.Email)))
            {
                throw new ArgumentNullException("upn", "User Principal Name and email are null (or empty).");
            }
        }

        private static void ValidateUserSecurityPolicy(PrincipleContext user)
        {
            const string MANAGE_EXPORT_RULES_PERMISSION_GUID = "a20ab551-2386-4299-9a8e-c50454c3100f";
            if (!SecurityPolicyFactory.Instance.IsAllowPermission(MANAGE_EXPORT_RULES_PERMISSION_GUID, user))
            {
                throw new UnauthorizedAccessException($"User with UPN ({user?.GetUPN()}) does not have rights to interact with the Export Rules configuration.");
            }
        }
    }
}
