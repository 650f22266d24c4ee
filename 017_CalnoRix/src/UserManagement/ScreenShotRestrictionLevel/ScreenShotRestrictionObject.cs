using System;
using UserManagement.DataContracts;

namespace UserManagement.ScreenShotRestrictionLevel
{
    /// <summary>
    /// The screenshot restriction in force for the signed-in organization, shared through the
    /// instruction factory ("screenshotRestrictionObject") with the screenshot handlers and the
    /// security policy. A level is allowed while its flag is not set in Restriction.
    /// </summary>
    public class ScreenShotRestrictionObject
    {
        public event EventHandler<RestrictionResponseEventArgs> ScreenshotPolicyResponse;

        public ScreenshotRestriction Restriction { get; set; }

        public OnlineStatus LoginMode { get; set; }

        public OrganizationInfo CurrnetOrganization { get; set; }

        public string ForestName { get; set; }

        public bool AllowWithUserApproval => (Restriction & ScreenshotRestriction.WithUserApproval) == 0;

        public bool AllowWithUserNotification => (Restriction & ScreenshotRestriction.WithUserNotification) == 0;

        public bool AllowWithoutUserNotification => (Restriction & ScreenshotRestriction.WithoutUserNotification) == 0;

        public void SetRestrictionResponse(bool isSuccess, string description)
        {
            ScreenshotPolicyResponse?.Invoke(this, new RestrictionResponseEventArgs(isSuccess, description));
        }
    }

    /// <summary>The answer to a screenshot policy change.</summary>
    public class RestrictionResponseEventArgs : EventArgs
    {
        public RestrictionResponseEventArgs(bool isSuccess, string description)
        {
            IsSuccess = isSuccess;
            Description = description;
        }

        public bool IsSuccess { get; }

        public string Description { get; }
    }
}
