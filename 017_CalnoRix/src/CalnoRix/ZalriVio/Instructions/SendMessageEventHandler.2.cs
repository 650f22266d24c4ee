/*
 * Sends a message box to user sessions. ValidateAtomicRecords and ValidateSingleAtomicRecord
 * accept only session records that carry a user name. WriteInputParam turns the caller's title,
 * message and icon parameters into the config values title, message, wait and messageOptions.
 * CreateDefaultActionPropertyBag declares those properties ahead of the base defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.WTS;
using CalnoRix.ZalriVio.Client.Records;


namespace CalnoRix.ZalriVio.Instructions
{
    public class SendMessageEventHandler : ActionEventHandler
    {
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            if (e.SelectedRecord is paSessionRecord)
            {
                return;//this is already been validated as atomic object
            }

            // Otherwise, non-session records and sessions with a null or empty user name are
            // dropped. The list may end up empty, and the action is not cancelled here.
            List<paRecord> AR = new List<paRecord>();
            foreach (object objectX in e.AtomicRecords)
            {
                paSessionRecord Record = objectX as paSessionRecord;
                if ((Record != null)
                    &&
                    (!string.IsNullOrEmpty(Record.oData.sUserName))
                    )
                {
                    AR.Add(Record);
                }
            }
            e.AtomicRecords = AR;
        }
        public override bool ValidateSingleAtomicRecord(object record)
        {
            paSessionRecord sessionRecord = record as paSessionRecord;
            if (sessionRecord == null)
            {
                return false;
            }
            // Applies the same rule as the filter above: only a session record with a user name
            // passes.
            return !string.IsNullOrEmpty(sessionRecord.oData.sUserName);
        }
        public override void WriteInputParam(UserInputEventArgs e)
        {
            // Convert.ToInt32 throws on a non-numeric timeout value, while a missing one yields
            // the default 60.
            int timeout = Convert.ToInt32(e.Parameters.GetValueOrDefault("timeout", 60));
            string mesageTitle = Convert.ToString(e.Parameters.GetValueOrDefault("title", null));
            string instructionName = "Message from ZalriVio";
            // A title is given the fixed prefix only when one was supplied, e.g. "Backup" becomes
            // "Message from ZalriVio - Backup"; a null or empty title stays as it is.
            if (!string.IsNullOrEmpty(mesageTitle))
            {
                mesageTitle = instructionName + " - " + mesageTitle;
            }


            string icon = Convert.ToString(e.Parameters.GetValueOrDefault("icon", null));
            // System-modal is always set, and at most one icon flag is added to it. For example,
            // "warning" gives MB_SYSTEMMODAL | MB_ICONWARNING, while null or any unlisted text
            // leaves only system-modal.
            eMessageBoxFlags messageIcon = eMessageBoxFlags.MB_SYSTEMMODAL;
            switch (icon)
            {
                case "question":
                    messageIcon = messageIcon | eMessageBoxFlags.MB_ICONQUESTION;
                    break;
                case "info":
                    messageIcon = messageIcon | eMessageBoxFlags.MB_ICONINFORMATION;
                    break;
                case "warning":
                    messageIcon = messageIcon | eMessageBoxFlags.MB_ICONWARNING;
                    break;
                case "error":
                    messageIcon = messageIcon | eMessageBoxFlags.MB_ICONERROR;
                    break;
            }



            e.Config.SetProperty("title", mesageTitle);
            // The message is passed through as given and is null when absent.
            e.Config.SetProperty("message", e.Parameters.GetValueOrDefault("message", null));
            // wait is fixed at 20 whatever the parameters hold.
            e.Config.SetProperty("wait", 20);
            e.Config.SetProperty("messageOptions", (int)messageIcon);
        }
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag Bag = new ActionPropertyBag();
            try
            {
                ActionProperty Action = new ActionProperty("title", ActionPropertyType.String, false, "The title of the message.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("message", ActionPropertyType.String, false, "The content of the message.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("messageTimeout", ActionPropertyType.String, false, "The time to wait before close the process.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("wait", ActionPropertyType.String, false, "The time to wait before fail the action.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("messageOptions", ActionPropertyType.String, false, "The message options");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("retval", ActionPropertyType.String, false, "The return value.");
                Bag.AddOrEdit(Action);


                // A base default is added only when its lower-cased name is not already in the
                // bag, so the definitions above take precedence.
                foreach (ActionProperty P in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!Bag.ContainsKey(P.Name.ToLower()))
                    {
                        Bag.AddOrEdit(P);
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception is traced as a warning, and the bag built up to that point is
                // still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Send message./r/nError: " + Ex.Message);
            }
            return Bag;
        }

        public override bool HasUIComponent
        {
            // Reports a UI component, unlike the VM power and WOL handlers.
            get { return true; }
        }

    }
}
