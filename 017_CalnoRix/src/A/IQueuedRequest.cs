/*
 * Declares a request that produces its typed response through GetResult.
 */
namespace A
{
	internal interface IQueuedRequest<TResponse>
	{
		TResponse GetResult();
	}
}
