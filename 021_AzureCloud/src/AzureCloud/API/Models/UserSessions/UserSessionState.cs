/*
 * Session states; Active, not Unknown, is zero and so the default value.
 */
namespace AzureCloud.API.Models.UserSessions
{
    public enum UserSessionState
    {
        Active,
        Disconnected,
        LogOff,
        Pending,
        Unknown,
        UserProfileDiskMounted
    }
}
