using System;
using ZalriVio;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Adapters;
using CalnoRix.ZalriVio.Client.AgentManager;
using CalnoRix.ZalriVio.Client.Records.Operations;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Screenshot variant at notification level 2; the other variant uses 1.
    /// </summary>
    public class GetSessionScreenshotWithApprovalEventHandler : GetSnapshotEventHandler
    {
        public GetSessionScreenshotWithApprovalEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Checks if the request is approved based on the notification policy
        /// </summary>
        /// <returns>True is approved, false is not</returns>
        protected override bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            // The level is written onto the action before the policy check, so it is set whether
            // or not the check passes.
            e.Action.SetProperty("notificationLevel", "2");
            
            // Must stay equal to the value set above and the one returned by GetNotificationLevel.
            return IsNotificationLevelAllowed(2);
        }

        /// <summary>
        /// Gets the notification level
        /// </summary>
        /// <returns>The notification level</returns>
        protected override int GetNotificationLevel()
        {
            return 2;
        }
    }

}
