/*
 * Supplies one result of type TResult through GetResult.
 */
namespace FolderTreeSync
{
    internal interface IResultSource<TResult>
    {
        TResult GetResult();
    }
}
