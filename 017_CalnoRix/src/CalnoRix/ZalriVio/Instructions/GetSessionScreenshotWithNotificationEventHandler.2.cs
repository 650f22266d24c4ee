/*
 * Runs the screenshot action at notification level 1 by replacing the base policy check, which
 * marks the action with "1" and tests that level.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class GetSessionScreenshotWithNotificationEventHandler : GetSnapshotEventHandler
    {
        protected override bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("notificationLevel", "1");
            return IsNotificationLevelAllowed(1);
        }

        protected override int GetNotificationLevel()
        {
            return 1;
        }
    }
}
