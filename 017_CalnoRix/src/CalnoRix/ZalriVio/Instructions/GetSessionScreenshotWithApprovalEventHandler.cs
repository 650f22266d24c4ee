namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Actions event handler that is fired when an explicit approval has been received for taking a screenshot of a session
    /// </summary>
    public class GetSessionScreenshotWithApprovalEventHandler : GetSnapshotEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetSessionScreenshotWithApprovalEventHandler"/> class.
        /// </summary>
        public GetSessionScreenshotWithApprovalEventHandler()
        {
        }

        /// <summary>
        /// Check for notification policy.
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.Instructions.ActionCreatedEventArgs"/> instance containing the event data.</param>
        protected override bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            // Set the notification level to approval
            e.Action.SetProperty("notificationLevel", "2");

            // Approval is level 2, the highest of the three levels used by the screenshot handlers
            // (0 silent, 1 notification, 2 approval).
            return IsNotificationLevelAllowed(2);
        }

        /// <summary>
        /// Gets the notification level.
        /// </summary>
        protected override int GetNotificationLevel()
        {
            // This value must stay equal to the level written into the action above.
            return 2;
        }
    }
}
