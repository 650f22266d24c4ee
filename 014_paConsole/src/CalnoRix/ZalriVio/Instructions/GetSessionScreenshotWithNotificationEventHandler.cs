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
    /// Screenshot variant at notification level 1; the approval variant uses 2.
    /// </summary>
    public class GetSessionScreenshotWithNotificationEventHandler : GetSnapshotEventHandler
    {
        public GetSessionScreenshotWithNotificationEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Checks if the request is approved based on the notification policy
        /// </summary>
        /// <returns>True is approved, false is not</returns>
        protected override bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            // Stored on the action even when the policy check below returns false.
            e.Action.SetProperty("notificationLevel", "1");
            
            // Keep this, the property value and GetNotificationLevel at the same level.
            return IsNotificationLevelAllowed(1);
        }

        /// <summary>
        /// Gets the notification level
        /// </summary>
        /// <returns>The notification level</returns>
        protected override int GetNotificationLevel()
        {
            return 1;
        }
    }

}
