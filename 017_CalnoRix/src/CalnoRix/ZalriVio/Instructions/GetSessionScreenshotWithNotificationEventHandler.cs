namespace CalnoRix.ZalriVio.Instructions
{

    /// <summary>
    /// Actions event handler that is fired when a session screenshot has been taken, the user will receive only a notification
    /// about taking the screenshot and won't need to explicitly approve taking the screenshot.
    /// </summary>
    public class GetSessionScreenshotWithNotificationEventHandler : GetSnapshotEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetSessionScreenshotWithNotificationEventHandler"/> class.
        /// </summary>
        public GetSessionScreenshotWithNotificationEventHandler()
        {
        }

        /// <summary>
        /// Check for notification policy.
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.Instructions.ActionCreatedEventArgs"/> instance containing the event data.</param>
        protected override bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            // Set the notification level to notification
            e.Action.SetProperty("notificationLevel", "1");

            // Level 1 means the user is only notified and need not approve.
            return IsNotificationLevelAllowed(1);
        }

        /// <summary>
        /// Gets the notification level.
        /// </summary>
        protected override int GetNotificationLevel()
        {
            // This value must stay equal to the level written into the action above.
            return 1;
        }
    }
}
