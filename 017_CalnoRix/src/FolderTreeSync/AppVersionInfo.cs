/*
 * Holds the application's fixed version number as a shared static System.Version.
 */
namespace FolderTreeSync
{
    internal class AppVersionInfo
    {
        public static System.Version Version = new System.Version("9.2.5.1051");
    }
}
