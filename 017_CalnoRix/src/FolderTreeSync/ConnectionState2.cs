/*
 * Two-state connection enum whose values start at 1, so the default value, zero, matches neither
 * member.
 */
namespace FolderTreeSync
{
    internal enum ConnectionState2
    {
        Connected = 1,
        Disconnected = 2,
    }
}
