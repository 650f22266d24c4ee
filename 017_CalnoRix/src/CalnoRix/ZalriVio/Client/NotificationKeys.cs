/*
 * Three string constants, each equal to its own name.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class NotificationKeys
    {
        public const string NotificationLableCommunity = "NotificationLableCommunity";
        public const string NotificationLableOrganization = "NotificationLableOrganization";
        public const string NotificationLableManagement = "NotificationLableManagement";
    }
}
