/*
 * Supplies three fixed name segments as read-only static string properties.
 */
namespace FolderTreeSync
{
    static class ServiceNameSegments
    {
        public static string CoreSegment => "core";

        public static string ConfigurationSegment => "Configuration";

        public static string CommonSegment => "Common";
    }
}
