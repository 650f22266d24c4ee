/*
 * Handles the reboot instruction. On interactive invocation it turns result viewing on, asks the
 * user to confirm, and cancels on any answer but Yes. After confirmation it closes open windows
 * for the selected machines. On creation it marks non-abort actions as reboot operations before
 * the shutdown base handler decides whether to route them through the interaction handler.
 */
using System;
using CalnoRix.ZalriVio.Client.Base.Instructions;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections;
using CalnoRix.ZalriVio.Client.ComponentsServices;
using log4net;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RebootEventHandler : ShutdownBaseEventHandler
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public RebootEventHandler() : base() { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive runs skip both the prompt and the window closing, and they are not
            // cancelled.
            if (!e.UserInteractive)
            {
                return;
            }

            ActionProperty viewResultsProp;
            if (e.PropertyBag.TryGetValue("viewresults", out viewResultsProp))
            {
                // This is set only when the bag defines the property. ShutdownBaseEventHandler
                // hands the action to ActionInteractionHandler only when viewResults is true.
                viewResultsProp.SetValue(true);
            }

            string msg = "You are about to reboot the selected machines, if you want to continue click Yes.";
            UserOptions choice = e.Prompt(msg, "Reboot machine", PromptLevel.Warning, UserOptions.No | UserOptions.Yes);

            // Choosing No and closing the prompt both cancel the whole invocation.
            if (choice != UserOptions.Yes)
            {
                e.Cancel = true;
                return;
            }
            // close windows after reboot prompt
            CloseMachineWindows(e.SelectedRecords);
        }

        /// <summary>
        /// Close machine windows for the specified machines
        /// </summary>
        /// <param name="selectedRecords">The selected machine records</param>
        private void CloseMachineWindows(IEnumerable selectedRecords)
        {
            try
            {
                var factory = InstructionFactory.CreateFactory();
                var xqService = factory.MachineWindowCloser;
                
                // Without a closer the reboot still goes ahead; only the window cleanup is
                // skipped.
                if (xqService == null)
                {
                    log.Debug("MachineWindowCloser is null");
                    return;
                }

                var machineNames = new List<string>();
                
                foreach (var record in selectedRecords)
                {
                    // Records that are not machine records, or have no name, are skipped. A name
                    // seen twice is added twice.
                    var machine = record as paMachineRecord;
                    if (machine != null && !string.IsNullOrEmpty(machine.sName))
                    {
                        machineNames.Add(machine.sName);
                        log.Debug($"CloseMachineWindows: Adding machine '{machine.sName}' to close list");
                    }
                }

                if (machineNames.Count > 0)
                {
                    log.Info($"CloseMachineWindows: Attempting to close windows for {machineNames.Count} machines: {string.Join(", ", machineNames)}");
                    int closedCount = xqService.CloseWindowsForMachines(machineNames);
                    log.Info($"CloseMachineWindows: Closed {closedCount} windows");
                }
            }
            catch (Exception exc)
            {
                // The error is logged and not rethrown, so the method returns normally and the
                // confirmed reboot is not cancelled.
                log.Warn("Error closing machine windows", exc);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // A missing isAbort converts to false, so only actions flagged as abort keep their
            // existing shutdownOption and operation values. These values are set before the base
            // call, so the action already carries them when the base handler runs.
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int reboot = 1;
                string rebootOperation = "r";
                e.Action.SetProperty("shutdownOption", rebootOperation);
                e.Action.SetProperty("operation", reboot);
            }

            base.OnActionCreated(e);
        }
    }
}
