/*
 * Serializable flags: each restriction uses its own bit, and RestrictAll is 273, which is 1 + 16 +
 * 256, so all three bits are set.
 */
using System.Runtime.Serialization;

namespace UserManagement
{
    [DataContract]
	[System.Flags]
    public enum ScreenshotRestriction
    {
        [EnumMember] None =                         0,
        [EnumMember] WithUserApproval =             1,
        [EnumMember] WithUserNotification =         16,
        [EnumMember] WithoutUserNotification =      256,
        [EnumMember] RestrictAll =                  273
    }
}
