/*
 * Produces a single result of type TResult each time GetResult is called.
 */
namespace A
{
    internal interface IResultSource<TResult>
    {
        TResult GetResult();
    }
}
