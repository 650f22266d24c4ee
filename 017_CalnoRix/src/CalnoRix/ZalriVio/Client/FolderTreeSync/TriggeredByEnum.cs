/*
 * Monitor is 1 and Console 2; the default 0 is unnamed.
 */
namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal enum TriggeredByEnum
    {
        Monitor = 1,
        Console
    }
}
