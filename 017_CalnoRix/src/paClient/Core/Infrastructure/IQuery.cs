/*
 * A query object that produces a result of type TResult when asked.
 */
namespace paClient.Core.Infrastructure
{
	internal interface IQuery<TResult>
	{
		TResult GetResult();
	}
}
