/*
 * Validates run-action requests with three checks in a fixed order: empty request, then time, then
 * denied instruction. The first failing check's ErrorCode is returned, and an exception while
 * validating gives InvalidRequest.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class RunActionRequestValidators : RequestValidatorListBase<RunActionRequest>
    {
        public RunActionRequestValidators()
        {
            validators = new System.Collections.Generic.List<IRequestValidator<RunActionRequest>>()
            {
                    new EmptyRunActionRequestValidator(),
                    new TimeRequestValidator<RunActionRequest>(),
                    new DeniedInstructionRequestValidator<RunActionRequest>()
            };
        }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidRequest;
    }
}
