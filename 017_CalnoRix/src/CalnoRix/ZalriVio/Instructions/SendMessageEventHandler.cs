/*
 * Handles an action that shows a message box in user sessions. Validation keeps only session
 * records that have a user name. The signature limits the lengths of the title and message and
 * restricts the icon to a fixed list. WriteInputParam turns the user's inputs into the action's
 * config: it prefixes the title and maps the icon name to message-box flags.
 * CreateDefaultActionPropertyBag declares the properties the action carries, and the ones it sets
 * itself take precedence over the base defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Desktops;
using CalnoRix.ZalriVio.Configuration.Client.PresentationObjects.Configurations;
using CalnoRix.General;
using CalnoRix.WTS;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SendMessageEventHandler : ActionEventHandler
    {
        #region Action override member for atomic records

        /// <summary>
        /// Filters the selected atomic records down to those that can receive a message.
        /// </summary>
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            //If had already been validated by the context validator,
            //just leave: no validation is needed.
            if (e.SelectedRecord is paSessionRecord)
                return;

            var validRecords = new List<paRecord>();
            foreach (var item in e.AtomicRecords)
            {
                var record = item as paSessionRecord;
                if (record != null)
                {
                    // A session with an empty or null user name is dropped, because no user is
                    // logged on to see the message.
                    if (!string.IsNullOrEmpty(record.oData.sUserName))
                        {
                            validRecords.Add(record);
                        }
                }
            }
            // The filtered list replaces the original list. It can be empty, and this method does
            // not cancel in that case.
            e.AtomicRecords = validRecords;
        }

        /// <summary>
        /// Applies the same rule to a single record. A non-session object or a null record gives
        /// false.
        /// </summary>
        public override bool ValidateSingleAtomicRecord(object record)
        {
            var recordCasted = record as paSessionRecord;
            if (recordCasted == null) return false;
            return !string.IsNullOrEmpty(recordCasted.oData.sUserName);
        }

        #endregion

        #region Sending Message Event Handler Override

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // The patterns allow 1–40 characters for the title and 1–250 for the message. Because
            // . does not match a newline, a line break inside the text fails the match.
            return new SignatureBuilder()
                .In(new ActionParameter("title")
                {
                    Validator = new TextValidator {ValidationRegex = @"^.{1,40}$"}
                })
                .In(new ActionParameter("message")
                {
                    Validator = new TextValidator {ValidationRegex = @"^.{1,250}$"}
                })
                .In(new ActionParameter("icon", null, ActionUIParameterType.Calendar, null, null)
                {
                    Validator =
                        new ListValidator("none",
                            "question", "info", "warning", "error")
                })
                ;
        }

        public override void WriteInputParam(UserInputEventArgs e)
        {
            var timeout = Convert.ToInt32(e.Parameters.GetValueOrDefault("timeout", 60));

            string title = Convert.ToString(e.Parameters.GetValueOrDefault("title", null));
            // This prefix is applied to every non-empty title.
            string TITLE = "Message from ZalriVio";
            // A non-empty title is prefixed, for example "abc" becomes "Message from ZalriVio -
            // abc". An empty title is passed on unchanged.
            if (!string.IsNullOrEmpty(title))
                title = TITLE + " - " + title;
            var icon = Convert.ToString(e.Parameters.GetValueOrDefault("icon", null));
            // MB_TOPMOST is always set. A matching icon name adds its icon flag, so "warning"
            // gives MB_TOPMOST | MB_ICONWARNING. The value "none" and any other value leave only
            // MB_TOPMOST.
            eMessageBoxFlags flag = eMessageBoxFlags.MB_TOPMOST;
            switch (icon)
            {
                case "question":
                    flag |= eMessageBoxFlags.MB_ICONQUESTION;
                    break;
                case "info":
                    flag |= eMessageBoxFlags.MB_ICONINFORMATION;
                    break;
                case "warning":
                    flag |= eMessageBoxFlags.MB_ICONWARNING;
                    break;
                case "error":
                    flag |= eMessageBoxFlags.MB_ICONERROR;
                    break;

            }

            // The title may be null or empty here, because the prefix is added only when a title
            // was given.
            e.Config.SetProperty("title", title);
            e.Config.SetProperty("message", e.Parameters.GetValueOrDefault("message", null));
            // The wait value is fixed at 20 and does not come from user input.
            e.Config.SetProperty("wait", 20);
            // The combined flags are stored as a plain int.
            e.Config.SetProperty("messageOptions", (int)flag);
        }

        /// <summary>
        /// Declares six Object-typed properties, then merges in the base handler's defaults.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var newPropBag = new ActionPropertyBag();

            try
            {
                var title = new ActionProperty("title", ActionPropertyType.Object, false,
                    "The title of the message.");
                newPropBag.AddOrEdit(title);

                var message = new ActionProperty("message", ActionPropertyType.Object, false,
                    "The content of the message.");
                newPropBag.AddOrEdit(message);

                var messageTimeout = new ActionProperty("messageTimeout", ActionPropertyType.Object, false,
                    "The time to wait before close the process.");
                newPropBag.AddOrEdit(messageTimeout);

                var wait = new ActionProperty("wait", ActionPropertyType.Object, false,
                    "The time to wait before fail the action.");
                newPropBag.AddOrEdit(wait);

                var messageOptions = new ActionProperty("messageOptions", ActionPropertyType.Object, false,
                    "The message options");
                newPropBag.AddOrEdit(messageOptions);

                var retval = new ActionProperty("retval", ActionPropertyType.Object, false, "The return value.");
                newPropBag.AddOrEdit(retval);

                // A base property is skipped when its lowercased name is already a key in the bag.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!newPropBag.ContainsKey(prop.Name.ToLower()))
                        newPropBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // Errors are logged as a warning, and the partly filled bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Send message./r/nError: " +
                    ex.Message);
            }
            return newPropBag;
        }
        #endregion

        #region ConfigUI stuff
        /// <summary>
        /// The action offers a configuration UI for its title, message and icon inputs.
        /// </summary>
        public override bool HasUIComponent => true;
        #endregion
    } // type: SendMessageEventHandler
}
