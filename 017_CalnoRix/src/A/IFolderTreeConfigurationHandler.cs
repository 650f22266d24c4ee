/*
 * Applies a folder tree configuration, or removes one identified by its name.
 */
using CalnoRix.ZalriVio.Client;

namespace A
{
    internal interface IFolderTreeConfigurationHandler
    {
        void ApplyConfiguration(cuFolderTreeConfiguration configuration);

        void RemoveConfiguration(string name);
    }
}
