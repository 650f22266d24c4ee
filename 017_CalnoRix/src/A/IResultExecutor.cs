/*
 * Executes a result source and returns a result of that source's type.
 */
namespace A
{
    internal interface IResultExecutor
    {
        TResult Execute<TResult>(IResultSource<TResult> source);
    }
}
