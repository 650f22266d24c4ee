/*
 * Maps each AwsPlatforms value to a human-readable label.
 */
namespace AwsCollector
{
    public static class AWSplatformsExtension
    {
        public static string ToFriendlyString(this AwsPlatforms me)
        {
            switch (me)
            {
                case AwsPlatforms.Linux:
                    return "Linux";
                case AwsPlatforms.Windows:
                    return "Windows";
                case AwsPlatforms.WindowsSqlStd:
                    return "Windows SQL Std";
                case AwsPlatforms.WindowsSqlWeb:
                    return "Windows SQL Web";
                case AwsPlatforms.WindowsSqlEnterprise:
                    return "Windows SQL Server Enterprise";
                case AwsPlatforms.SUSE:
                    return "SUSE";
                case AwsPlatforms.RHEL:
                    return "RHEL";
                // Any value without a case here gives an empty string instead of throwing.
                default:
                    return "";
            }
        }
    }
}
