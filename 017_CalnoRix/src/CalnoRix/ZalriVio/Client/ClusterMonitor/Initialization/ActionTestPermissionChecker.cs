/*
 * Defines an action validation handler whose error code is ActionsAPIErrorCode.NONE and whose
 * Validate ignores the instruction, record and principal and returns the no-error response.
 */
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class ActionTestPermissionChecker : IActionApiValidationHandler
    {
        public ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.NONE;

        public ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user)
        {
            return ActionsApiValidationResponse.NoErrorResponse;
        }
    }
}
