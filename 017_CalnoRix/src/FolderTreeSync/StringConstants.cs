/*
 * Four fixed string constants shared by name; as const values, they are compiled into each place
 * that uses them.
 */
namespace FolderTreeSync
{
    internal static class StringConstants
    {
        public const string AutomatedActionsCategory = "Automated Actions";

        public const string AutomationEngineName = "Automation Engine";

        public const string LocalSystemAccountName = "Default (Local system)";

        public const string NetworkServiceAccountName = "Default (Network Service)";
    }
}
