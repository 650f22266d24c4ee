/*
 * Tracks replies to a message sent to user sessions in one shared responses dialog. Each created
 * action adds a row keyed by its action id, showing the "machineUser" value and the plain-text
 * message. Each finished action updates that row with the user's reply and a status.
 */
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SendSuperMessageUIHandler : ConsoleUIHandlerBase
    {
        public SendSuperMessageUIHandler(string instructionId)
            : base(instructionId)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
            string sessionId = oAction.GetProperty("machineUser") as string;
            string response = oAction.GetProperty("userResponse") as string;
            bool timedOut = Convert.ToBoolean(oAction.GetProperty("isTimedOut"));
            string operationStatus = "Done";

            // A timed-out action shows "Timed Out" with an empty reply, whatever userResponse
            // held. Otherwise the status is "Done".
            if (timedOut)
            {
                response = string.Empty;
                operationStatus = "Timed Out";
            }
            paConsole.UI.Dialogs.SuperMessageResponsesDialog win = GetReportForm() as paConsole.UI.Dialogs.SuperMessageResponsesDialog;
            
            // If the dialog has been closed, the update is dropped.
            if (win != null)
                win.UpdateStatus(oAction.ActionId, operationStatus, response);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string sessionId = e.Action.GetProperty("machineUser") as string;
            paConsole.UI.Dialogs.SuperMessageResponsesDialog win = ShowReportForm<paConsole.UI.Dialogs.SuperMessageResponsesDialog>();

            win.AddNewUser(e.Action.ActionId, sessionId, e.Action.GetProperty("messageInPlainText") as string);

        }
    }
}
