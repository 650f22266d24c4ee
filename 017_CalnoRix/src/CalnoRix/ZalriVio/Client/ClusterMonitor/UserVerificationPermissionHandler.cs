/*
 * Passes any user for which IsValidUser returns true and otherwise fails with PermissionError.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class UserVerificationPermissionHandler : IActionApiValidationHandler
    {
        public UserVerificationPermissionHandler() { }

        public ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.PermissionError;

        public ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user)
        {
            // The subject and instruction are not consulted; only the user decides the result.
            if (user.IsValidUser())
            {
                return ActionsApiValidationResponse.NoErrorResponse;
            }

            // The message appends the user's UPN and email to the description so the caller sees
            // which identity values were checked; a null value is written as empty text.
            return new ActionsApiValidationResponse
            {
                ErrorCode = ActionsAPIErrorCode.PermissionError,
                ErrorMessage = ActionsAPIErrorCode.PermissionError.GetDescription() + "." + Environment.NewLine +
                "User must have a valid upn or email:  upn=" + user?.GetUPN() + " email=" + user?.GetEmail()
            };
        }
    }
}
