/*
 * Fails validation with UserDenied when the security policy evaluation of the instruction's right
 * or custom permission for the user returns false or throws EvaluationFailedException; otherwise
 * it passes.
 */
using System;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class UserActionApiPermissionHandler : IActionApiValidationHandler
    {
        public UserActionApiPermissionHandler() { }

        public ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.UserDenied;

        public ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user)
        {
            try
            {
                // A null InstructionInfo passes a null rights entries id to the evaluation.
                if (!SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(subject.SecurableRecord, inst.ID, user, inst.InstructionInfo?.RightsEntriesId))
                {
                    return new ActionsApiValidationResponse
                    {
                        ErrorCode = ActionsAPIErrorCode.UserDenied,
                        ErrorMessage = ActionsAPIErrorCode.UserDenied.Description()
                    };
                }

                return ActionsApiValidationResponse.NoErrorResponse;
            }
            catch (EvaluationFailedException exc)
            {
                return new ActionsApiValidationResponse
                {
                    ErrorCode = ActionsAPIErrorCode.UserDenied,
                    ErrorMessage = ActionsAPIErrorCode.UserDenied.Description() + "." + Environment.NewLine + exc.Message
                };
            }
        }
    }
}
