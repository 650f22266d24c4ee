/*
 * Prepares a screenshot action for one session record. When the action is created, the policy
 * check stamps a notification level on the action and may abort it, and then the session's title,
 * id, machine and account are copied onto the action. Subclasses change only the level by
 * overriding the policy check and the level getter. The default property bag declares the machine
 * and account properties and then merges in the base properties.
 */
using System;
using System.Diagnostics;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class GetSnapshotEventHandler : BaseSnapshotEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Records that are not session records leave the action untouched.
            if (!(e.Record is paSessionRecord record))
                return;

            // A failed policy check aborts the action with a message, and the properties below are
            // still written afterwards.
            if (!this.CheckForNotificationPolicy(e))
                e.Action.AbortExecution("You are not allowed to perform this action due to screenshot restrictions.");

            var title = $"Session {record.oData.iSessionID} on {record.oData.sServerName} ({record.oData.sUserName})";
            e.Action.SetProperty("title", title);
            e.Action.SetProperty("sessionId", record.oData.iSessionID);
            e.Action.SetProperty("machineName", record.oData.sServerName);
            e.Action.SetProperty("accountName", $"{record.oData.sUserDomain}\\{record.oData.sUserName}");

            // A new GUID is assigned only when "id" is missing, empty or not a string, so an id
            // that was already set is kept.
            if (string.IsNullOrEmpty(e.Action.GetProperty("id") as string))
                e.Action.SetProperty("id", Guid.NewGuid().ToString());
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();
            try
            {
                ActionProperty p;

                p = new ActionProperty("machineName", ActionPropertyType.String, false, "The machine name.");
                result.AddOrEdit(p);

                p = new ActionProperty("accountName", ActionPropertyType.String, false, "The account name.");
                result.AddOrEdit(p);

                // A base property is added only when its lowercased name is not already a key, so
                // the two entries above win over base entries with the same name.
                foreach (var property in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!result.ContainsKey(property.Name.ToLower()))
                    {
                        result.AddOrEdit(property);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning, and whatever was added before the failure is
                // still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// The base level is 0, and the two subclasses use 1 and 2 with the same pattern: they
        /// write the level as a string property and then test it with IsNotificationLevelAllowed.
        /// </summary>
        protected virtual bool CheckForNotificationPolicy(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("notificationLevel", "0");
            return IsNotificationLevelAllowed(0);
        }

        public override bool ValidateSingleAtomicRecord(object record)
        {
            // A record is valid only if it is a session record with a non-empty user name.
            return record is paSessionRecord sessionRecord && !string.IsNullOrEmpty(sessionRecord.oData.sUserName);
        }
    }
}
