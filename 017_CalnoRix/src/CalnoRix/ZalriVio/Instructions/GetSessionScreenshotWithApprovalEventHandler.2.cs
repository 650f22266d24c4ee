/*
 * Runs the screenshot action at notification level 2 by replacing the base policy check, which
 * marks the action with "2" and tests that level.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class GetSessionScreenshotWithApprovalEventHandler : GetSnapshotEventHandler
    {
        protected override bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("notificationLevel", "2");
            return IsNotificationLevelAllowed(2);
        }
        protected override int GetNotificationLevel()
        {
            return 2;
        }
    }
}
