/*
 * Sync mapping modes; All is 0, the default value.
 */
namespace ZalriVio.Common.Enums
{
    public enum BuiltInSyncMappingMode
    {
        All, ComputersOnly, FoldersOnly
    }
}
