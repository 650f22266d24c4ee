/*
 * Shared limits: a default timeout of 1800 seconds, which is thirty minutes, and a maximum batch
 * size of 5000.
 */
namespace FolderTreeSync
{
    internal static class SyncLimits
    {
        public const int DefaultTimeoutSeconds = 1800;

        public const int MaxBatchSize = 5000;
    }
}
