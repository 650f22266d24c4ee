/*
 * Callback contract through which a folder tree request reports results and completion.
 */
namespace CalnoRix.FileMasterEngine
{
    public interface IFileSystemFoldersRequestCallback
    {
        void OnSubFoldersTreeRetrived(GetFoldersResults results);
        void OnFoldersTreeRetrived();
    }
}
