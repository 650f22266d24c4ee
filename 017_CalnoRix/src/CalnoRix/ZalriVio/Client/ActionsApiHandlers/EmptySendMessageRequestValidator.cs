/*
 * Requires inst, operationId and at least one action, and every action must carry both id and
 * nodeId; a failure is tied to InvalidRequest.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class EmptySendMessageRequestValidator : RequestValidatorBase<SendMessageRequest>
    {
        public EmptySendMessageRequestValidator()
        { }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidRequest;

        protected override bool IsValid(SendMessageRequest request)
        {
            if (string.IsNullOrEmpty(request.inst) || string.IsNullOrEmpty(request.operationId))
                return false;
            // A single action with id set but an empty nodeId makes the whole request invalid.
            if (request.actions == null || request.actions.Length == 0 || request.actions.Any(x => string.IsNullOrEmpty(x.id) || string.IsNullOrEmpty(x.nodeId)))
                return false;

            return true;
        }
    }
}
