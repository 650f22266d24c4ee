/*
 * Declares running a queued request and returning the response type that request carries.
 */
namespace A
{
    internal interface IQueueExecutor
    {
        TResponse Execute<TResponse>(IQueuedRequest<TResponse> request);
    }
}
