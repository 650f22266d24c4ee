/*
 * Base for single-rule validators: a subclass supplies IsValid and an ErrorCode, and
 * ValidateRequest maps a passing request to NONE and a failing one to that ErrorCode.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public abstract class RequestValidatorBase<T> : IRequestValidator<T> where T:UserAuthJsonRequest
    {
        protected abstract bool IsValid(T request);

        public ActionsAPIErrorCode ValidateRequest(T req)
        {
            if (IsValid(req))
                return ActionsAPIErrorCode.NONE;

            return ErrorCode;
        }

        public abstract ActionsAPIErrorCode ErrorCode { get; }
    }
}
