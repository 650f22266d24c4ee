/*
 * Declares PolicyTreeDefaults, an internal class with no members.
 */
namespace FolderTreeSync
{
    class PolicyTreeDefaults
    {
    }
}
