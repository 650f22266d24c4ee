/*
 * Validates a request derived from UserAuthJsonRequest and returns an ActionsAPIErrorCode, with an
 * error code also exposed as a property.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public interface IRequestValidator<T> where T : UserAuthJsonRequest
    {
        ActionsAPIErrorCode ValidateRequest(T req);

        ActionsAPIErrorCode ErrorCode { get; }

    }

}
