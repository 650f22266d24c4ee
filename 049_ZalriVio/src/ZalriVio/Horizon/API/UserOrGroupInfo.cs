/*
 * Holds one settable display name for a user or group.
 */
namespace ZalriVio.Horizon.API
{
    public class UserOrGroupInfo
    {
        public string DisplayName { get; set; }
    }
}
