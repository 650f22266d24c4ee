using CalnoRix.ZalriVio.Client.ActionsApiHandlers;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Outcome of an action check: NONE when the action is allowed, otherwise the reason's code
    /// and message.
    /// </summary>
    public class ActionsApiValidationResponse
    {
        public static ActionsApiValidationResponse NoErrorResponse => new ActionsApiValidationResponse { ErrorCode = ActionsAPIErrorCode.NONE, ErrorMessage = string.Empty };

        public ActionsAPIErrorCode ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}
