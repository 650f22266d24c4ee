/*
 * Extension methods that compare, rank and merge master claims, read membership positions, and
 * turn mismatch flags into exceptions. HasDispute decides whether two claims name a different
 * master or site mode. IsBetterThan ranks them: first by the independent-site-mode sequence when
 * their modes differ, then by grant time, then by validation time. The MembershipState overloads
 * add a rule for a node whose position is exactly Worker: when the claims tie, the online or
 * offline validation type of the incoming claim decides. Best folds a sequence of claims through
 * IsBetterThan, and EnhanceClaim merges newer times from a claim that does not dispute the current
 * one.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public static class ClusterMonitorExtensions
    {
        /// <summary>
        /// Tick zero is 0001-01-01, so subtracting this instant from a tick-based UTC time gives
        /// the time elapsed since 1970.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static bool IsLeader(this MonitorCluster cluster, MasterClaim claim)
        {
            // The master IDs are compared ignoring case. A null claim passes a null MasterId,
            // which String.Compare orders before any non-null ID, so the result is false unless
            // LocalNode.ID is also null.
            return String.Compare(cluster.LocalNode.ID, claim?.MasterId, true) == 0;
        }

        /// <summary>
        /// Example: the ticks for 1970-01-02 00:00 UTC give 86400.0. Fractional seconds are kept,
        /// and instants before 1970 give a negative result.
        /// </summary>
        public static Double TicksToEpoc(this long ticks)
        {
            var dt = new DateTime(ticks, DateTimeKind.Utc);
            TimeSpan span = (dt - UnixEpoch);
            return span.TotalSeconds;
        }

        public static Boolean IsLeader(this MembershipState state)
        {
            // Position is a flag set, so this is true whenever the Coordinator bit is present,
            // even when other bits are set too.
            return (state.Position & MembershipType.Coordinator) == MembershipType.Coordinator;
        }

        public static Boolean IsWorker(this MembershipState state)
        {
            return (state.Position & MembershipType.Worker) == MembershipType.Worker;
        }

        /// <summary>
        /// Two null claims do not dispute, and exactly one null claim is a dispute. Master IDs that
        /// differ ignoring case are a dispute; when the IDs match, the site-mode rules decide.
        /// </summary>
        public static Boolean HasDispute(this MasterClaim current, MasterClaim evidence)
        {
            if (null == current)
            {
                return null != evidence;
            }

            if (null == evidence)
            {
                return true;
            }

            if(String.Compare(current.MasterId, evidence.MasterId, true) != 0)
            {
                return true;
            }

            return current.HasDisputeOnClusterMode(evidence);
        }

        /// <summary>
        /// Both claims are dereferenced, so neither may be null. SiteId only matters when both
        /// claims are in independent-site mode; outside that mode, differing site IDs are ignored.
        /// </summary>
        public static Boolean HasDisputeOnClusterMode(this MasterClaim current, MasterClaim evidence)
        {
            if(current.IsIndependentSiteMode != evidence.IsIndependentSiteMode)
            {
                return true;
            }

            if(current.IsIndependentSiteMode)
            {
                if(current.SiteId != evidence.SiteId)
                {
                    return true;
                }
            }

            return false;
        }

        public static Boolean HasDispute(this MembershipState state, MasterClaim evidence)
        {
            var hasDispute = state.Claim.HasDispute(evidence);

            // This uses equality rather than a bit test, so only a Position of exactly Worker gets
            // the extra rule below.
            if (MembershipType.Worker == state.Position)
            {

                if (hasDispute)
                {
                    return true;
                }


                // A worker treats any online evidence as a dispute, even when the claims otherwise
                // agree.
                return evidence.IsOnlineClaim();
            }

            return hasDispute;
        }

        /// <summary>
        /// A null current never wins, and a non-null current beats null evidence. If the modes
        /// differ but the current sequence is not higher, the check falls through to the time
        /// comparisons. When everything ties, the result is false, so neither claim beats the
        /// other. Example: grant times 100 and 100 with validation times 5 and 3 give true; with
        /// validation times 3 and 5 the result is false.
        /// </summary>
        public static Boolean IsBetterThan(this MasterClaim current, MasterClaim evidence)
        {
            if(null == current)
            {
                return false;
            }

            if(null == evidence)
            {
                return true;
            }

            if (current.IsIndependentSiteMode != evidence.IsIndependentSiteMode)
            {
                if(current.IsIndependentSiteModeSqn > evidence.IsIndependentSiteModeSqn)
                {
                    return true;
                }
            }

            if (current.GrantTime < evidence.GrantTime)
            {
                return false;
            }

            if (current.GrantTime > evidence.GrantTime)
            {
                return true;
            }

            if (current.ValidationTime > evidence.ValidationTime)
            {
                return true;
            }

            return false;
        }

        public static Boolean IsBetterThan(this MembershipState state, MasterClaim evidence)
        {
            var isBetter = state.Claim.IsBetterThan(evidence);

            if (MembershipType.Worker == state.Position)
            {

                if (isBetter)
                {
                    return true;
                }

                // When neither claim beats the other, the evidence's validation type breaks the
                // tie.
                if (evidence.IsBetterThan(state.Claim))
                {
                    return false;
                }

                // In a tie, the worker's own claim wins only against offline or null evidence.
                return !evidence.IsOnlineClaim();
            }

            return isBetter;
        }

        /// <summary>
        /// This mirrors the overload above. For an exact Worker, tied claims go to the evidence
        /// only when it is online, so the two overloads never both return true for the same tie.
        /// </summary>
        public static Boolean IsBetterThan(this MasterClaim evidence, MembershipState state)
        {
            var isBetter = evidence.IsBetterThan(state.Claim);

            if (MembershipType.Worker == state.Position)
            {

                if (isBetter)
                {
                    return true;
                }

                if (state.Claim.IsBetterThan(evidence))
                {
                    return false;
                }

                return evidence.IsOnlineClaim();
            }

            return isBetter;
        }

        /// <summary>
        /// Mutates current in place, and only when the two claims agree. Each time is raised to the
        /// larger of the two values. The validation type can be upgraded to Online but is never
        /// downgraded.
        /// </summary>
        public static void EnhanceClaim(this MasterClaim current, MasterClaim evidence)
        {
            if(current.HasDispute(evidence))
            {
                return;
            }

            if (current.GrantTime < evidence.GrantTime)
            {
                current.GrantTime = evidence.GrantTime;
            }

            if (current.ValidationTime < evidence.ValidationTime)
            {
                current.ValidationTime = evidence.ValidationTime;
            }

            if(evidence.IsOnlineClaim())
            {
                if(!current.IsOnlineClaim())
                {
                    current.ValidationType = ValidationTypes.Online;
                }
            }
        }

        /// <summary>
        /// Returns null for an empty sequence. A claim replaces the current best only when it is
        /// strictly better, so among tied claims the first one encountered is kept.
        /// </summary>
        public static MasterClaim Best(this IEnumerable<MasterClaim> claims)
        {
            MasterClaim best = null;
            foreach(var claim in claims)
            {
                if(null == best)
                {
                    best = claim;
                    continue;
                }

                if(claim.IsBetterThan(best))
                {
                    best = claim;
                }
            }

            return best;
        }

        public static TimeSpan TimeFromLastOnlineValidation(this MasterClaim claim)
        {
            // ValidationTime is read as UTC ticks, and a validation time in the future gives a
            // negative span.
            var validationTime = new DateTime(claim.ValidationTime, DateTimeKind.Utc);
            return DateTime.UtcNow - validationTime;
        }

        public static bool IsOnlineClaim(this MasterClaim claim)
        {
            if(null != claim)
            {
                return claim.ValidationType == ValidationTypes.Online;
            }

            return false;
        }

        /// <summary>
        /// Builds a new claim with Offline validation and leaves the original untouched. A null
        /// claim is returned as null.
        /// </summary>
        public static MasterClaim ConvertToOffline(this MasterClaim claim)
        {
            if(null != claim)
            {
                return new MasterClaim()
                {
                    MasterId = claim.MasterId,
                    GrantTime = claim.GrantTime,
                    ValidationTime = claim.ValidationTime,
                    ValidationType = ValidationTypes.Offline,
                    SiteId = claim.SiteId,
                    IsIndependentSiteMode = claim.IsIndependentSiteMode,
                    IsIndependentSiteModeSqn = claim.IsIndependentSiteModeSqn
                };
            }

            return claim;
        }

        /// <summary>
        /// Each of these helpers tests whether a single bit of the flag set is present, whatever
        /// other bits are set.
        /// </summary>
        public static bool HasMasterDispute(this StateMismatchReason reason)
        {
            return StateMismatchReason.Master == (reason & StateMismatchReason.Master);
        }

        public static bool IsInTransition(this StateMismatchReason reason)
        {
            return StateMismatchReason.InvalidatingPerception == (reason & StateMismatchReason.InvalidatingPerception);
        }

        public static bool IsClaimObsolete(this StateMismatchReason reason)
        {
            return StateMismatchReason.ClaimEvidenceIsObsolete == (reason & StateMismatchReason.ClaimEvidenceIsObsolete);
        }

        public static bool IsDesiredPositionNotHeld(this StateMismatchReason reason)
        {
            return StateMismatchReason.Position == (reason & StateMismatchReason.Position);
        }

        public static bool IsIndependentSitesSettingsMismatch(this StateMismatchReason reason)
        {
            return StateMismatchReason.IndependentSitesSettings == (reason & StateMismatchReason.IndependentSitesSettings);
        }

        /// <summary>
        /// Always throws; it never returns normally.
        /// </summary>
        public static void ThrowInteractionException(this StateMismatchReason reason)
        {
            throw reason.CreateInteractionException();
        }

        /// <summary>
        /// Bits are checked in priority order: obsolete claim, then transition, then position. The
        /// independent-sites bit only selects the variant within each branch. A value carrying only
        /// the Master bit, or no recognised bit at all, falls through to Uknown.
        /// </summary>
        public static InteractionFailureException CreateInteractionException(this StateMismatchReason reason)
        {
            if(reason.IsClaimObsolete())
            {
                if (reason.IsIndependentSitesSettingsMismatch())
                {
                    return new InteractionFailureException(InteractionFailReason.IndependentSitesGivenClaimObsolete);
                }

                return new InteractionFailureException(InteractionFailReason.GivenClaimIsObsolete);
            }

            if(reason.IsInTransition())
            {
                if (reason.IsIndependentSitesSettingsMismatch())
                {
                    return new InteractionFailureException(InteractionFailReason.IndependentSitesNodeInTransition);
                }

                return new InteractionFailureException(InteractionFailReason.ServingNodeInTransition);
            }

            if(reason.IsDesiredPositionNotHeld())
            {
                if (reason.IsIndependentSitesSettingsMismatch())
                {
                    return new InteractionFailureException(InteractionFailReason.IndependentSitesGivenClaimObsolete);
                }

                return new InteractionFailureException(InteractionFailReason.NotInCorrectState);
            }

            return new InteractionFailureException(InteractionFailReason.Uknown);
        }
    }
}
