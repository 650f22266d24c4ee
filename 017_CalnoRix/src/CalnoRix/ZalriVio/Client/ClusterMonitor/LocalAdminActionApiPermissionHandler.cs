/*
 * Rejects an instruction when the subject's permission entry for that instruction sets a fixed
 * role identifier to Deny. Records without a securable part, or without a matching entry, pass.
 */
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class LocalAdminActionApiPermissionHandler : IActionApiValidationHandler
    {
        public LocalAdminActionApiPermissionHandler()
        {
        }

        public ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.LocalAdminDenied;

        public ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user)
        {
            if (subject.SecurableRecord == null)
            {
                return ActionsApiValidationResponse.NoErrorResponse;
            }


            // The entry is looked up by instruction id through the shared security policies
            // component.
            PermissionEntryModel perm = subject.SecurableRecord.GetPermissionEntry(inst.ID, SecurityPoliciesComponent.Instance);
            if (perm == null)
            {
                return ActionsApiValidationResponse.NoErrorResponse;
            }

            // Only an explicit Deny for this role fails; a missing role state or any other state
            // falls through to no error.
            if (perm.TryGetStateForRole("BC436F70-3E1F-466F-962F-0918569CEA53",
                   out var roleState) &&
               roleState == global::ZalriVio.Common.Enums.PermissionRoleState.Deny)
            {
                // Failures carry this handler's LocalAdminDenied code and its description.
                return new ActionsApiValidationResponse
                {
                    ErrorCode = ErrorCode,
                    ErrorMessage = ErrorCode.GetDescription()
                };
            }

            return ActionsApiValidationResponse.NoErrorResponse;
        }
    }
}
