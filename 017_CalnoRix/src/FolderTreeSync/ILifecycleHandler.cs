/*
 * Lifecycle contract with an Initialize call and a matching Shutdown call.
 */
namespace FolderTreeSync
{
    internal interface ILifecycleHandler
    {
        void Initialize();

        void Shutdown();
    }
}
