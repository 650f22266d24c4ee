/*
 * Validates send-message requests with three checks in a fixed order: empty request, then time,
 * then denied instruction. The first failing check's ErrorCode is returned, and an exception while
 * validating gives InvalidRequest.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class SendMessageRequestValidators : RequestValidatorListBase<SendMessageRequest>
    {
        public SendMessageRequestValidators()
        {
            validators = new System.Collections.Generic.List<IRequestValidator<SendMessageRequest>>()
            {
                new EmptySendMessageRequestValidator(),
                new TimeRequestValidator<SendMessageRequest>(),
                new DeniedInstructionRequestValidator<SendMessageRequest>()
            };
        }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidRequest;
    }
}
