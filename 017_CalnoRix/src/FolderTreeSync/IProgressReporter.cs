/*
 * Reports progress as a single float value.
 */
namespace FolderTreeSync
{
    internal interface IProgressReporter
    {
        float GetProgress();
    }
}
