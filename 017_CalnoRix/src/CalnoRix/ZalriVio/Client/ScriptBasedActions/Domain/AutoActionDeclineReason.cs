/*
 * Why an automated action was allowed or declined. NotSet is the zero default and is distinct from
 * Allowed, so an unset reason is not read as approval.
 */
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain
{
    public enum AutoActionDeclineReason
    {
        NotSet,
        Allowed,
        DeclinedBySecurity,
        DeclinedBySBASignature,
        DeclinedByDefaultComputer,
        DeclinedByDefaultCred,
        DeclineByLimitActionsForTrigger,
        DeclineByLicense,
        DeclineByExistment,
        DeclineByStartProcedure,
        DeclineByTargetType,
        DeclineByTargetExistment,
        DeclineByUserAccountControl,
    }
}
