/*
 * Resolves a typed result from any IResultSource of the same type.
 */
namespace FolderTreeSync
{
    internal interface IResultResolver
    {
        TResult ResolveResult<TResult>(IResultSource<TResult> source);
    }
}
