/*
 * Feeds SBA actions into a result dialog owned by the console UI handler for the action's
 * instruction. On creation, it shows or reuses that dialog, adds the action and restores the
 * dialog if it is hidden. On completion, it forwards the action to the dialog if the dialog is
 * still open.
 */
using System;
using System.Windows.Forms;
using paConsole.UI.ActionsUIComponents.SBA;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SBAActionUIHandler : ConsoleUIHandler
    {
        public SBAActionUIHandler(string instructionId) : base(instructionId)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
            // The report form is taken from the handler registered for the action's instruction,
            // not from this instance.
            var sbaReport = GetConsoleUIHandler(oAction.InstructionId).GetReportForm() as SBAInvokationResultDialog;

            if (sbaReport != null)
            {
                sbaReport.OnActionDone(oAction);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var sbaReport =
                GetConsoleUIHandler(e.Action.InstructionId).ShowReportForm<SBAInvokationResultDialog>();

            //add action to the report
            sbaReport.Add(e.Action);

            if (sbaReport.IsHidden)
            {
                try
                {
                    // A failure to bring the form back is logged as a warning and does not stop
                    // the action.
                    ApplicationRunner.Current.ShowForm(sbaReport);
                }
                catch (Exception ex)
                {
                    ScriptExecutionContext.Log.Warn($"Error while restoring SBA execution form from system stray.", ex);
                }
            }
        }
    }
}
