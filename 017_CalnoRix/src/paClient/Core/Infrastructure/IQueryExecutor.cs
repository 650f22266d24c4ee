/*
 * Runs an IQuery and returns its result, with the result type inferred from the query.
 */
namespace paClient.Core.Infrastructure
{
	internal interface IQueryExecutor
	{
		TResult Execute<TResult>(IQuery<TResult> query);
	}
}
