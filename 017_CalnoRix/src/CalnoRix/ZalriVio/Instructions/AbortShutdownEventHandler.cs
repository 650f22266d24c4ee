/*
 * Shutdown-related action handlers that write the operation to run onto a new action, and three of
 * them also ask the user to confirm before the action runs on the selected records. Each concrete
 * handler's OnActionCreated stores a ShutdownOperations member name in shutdownOption and its
 * value in operation. It then calls its base, and PsShutdownBaseEventHandler uses viewResults to
 * decide whether to hand the action to ActionInteractionHandler. On a Yes answer, windows for the
 * selected machine records are closed through the factory's IMachineWindowCloser. The reboot and
 * shutdown variants write nothing when the action's isAbort property is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Stamps ShutdownOperations.a onto the created action without looking at isAbort, then defers
    /// to ShutdownBaseEventHandler.
    /// </summary>
    public class AbortShutdownEventHandler : ShutdownBaseEventHandler
    {
        public AbortShutdownEventHandler() : base()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Both forms of the same member are stored: the integer value goes under operation,
            // and the member's name, the literal "a" produced by nameof, goes under
            // shutdownOption.
            int operation = (int)ShutdownOperations.a;
            string shutdownOption = nameof(ShutdownOperations.a);

            e.Action.SetProperty("shutdownOption", shutdownOption);
            e.Action.SetProperty("operation", operation);
            e.Action.SetProperty("viewResults", true);

            // Called last so the base sees the properties just written.
            base.OnActionCreated(e);
        }
    }

    /// <summary>
    /// Same stamping as AbortShutdownEventHandler but on the PsShutdown base. Because viewResults
    /// is set true here, the base's OnActionCreated always forwards this action to
    /// ActionInteractionHandler.
    /// </summary>
    public class PsAbortShutdownEventHandler : PsShutdownBaseEventHandler
    {
        public PsAbortShutdownEventHandler() : base()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            int operation = (int)ShutdownOperations.a;
            string shutdownOption = nameof(ShutdownOperations.a);

            e.Action.SetProperty("shutdownOption", shutdownOption);
            e.Action.SetProperty("operation", operation);
            e.Action.SetProperty("viewResults", true);

            base.OnActionCreated(e);
        }
    }

    public class PsRebootEventHandler : PsShutdownBaseEventHandler
    {
        public PsRebootEventHandler() : base()
        {

        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            string message = string.Format("You are about to Reboot/Abort PsReboot machine, if you want to continue click Yes.");
            // Any answer other than Yes cancels the action and leaves all windows open. Only a Yes
            // leads to machine windows being closed, at this confirmation step.
            if (e.Prompt(message, "PsReboot machine", PromptLevel.Medium, UserOptions.YesNo) != UserOptions.Yes)
            {
                e.Cancel = true;
            }
            else
            {
                CloseMachineWindows(e.SelectedRecords);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // With isAbort true nothing is written, so the base acts on whatever viewResults the
            // action already holds. Convert.ToBoolean turns a missing (null) value into false,
            // which skips the interaction handler.
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int operation = (int)ShutdownOperations.r;
                string shutdownOption = nameof(ShutdownOperations.r);

                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", operation);
                e.Action.SetProperty("viewResults", true);
            }

            base.OnActionCreated(e);
        }
    }

    /// <summary>
    /// Shared base for the PsShutdown handlers: it supplies the action's property schema, returns
    /// "psShutdown" from GetUtilityName, and provides a best-effort helper for closing machine
    /// windows.
    /// </summary>
    public class PsShutdownBaseEventHandler : SysinternalsUtilityEventHandler
    {
        public PsShutdownBaseEventHandler() : base()
        {

        }

        /// <summary>
        /// Close Custom Code Machine Windows
        /// </summary>
        protected void CloseMachineWindows(System.Collections.IEnumerable selectedRecords)
        {
            try
            {
                // Without a registered closer there is nothing to close, so the method returns
                // without logging.
                IMachineWindowCloser windowCloser = InstructionFactory.CreateFactory().MachineWindowCloser;
                if (windowCloser == null)
                {
                    return;
                }
                
                var machineNames = new List<string>();
                // Only paMachineRecord items with a non-empty sName contribute, and duplicate
                // names are passed on as they are. For example, machine records named "A" and ""
                // plus a session record give the list ["A"].
                foreach (var record in selectedRecords)
                {
                    if (record is Client.Records.paMachineRecord machineRecord)
                    {
                        if (!string.IsNullOrEmpty(machineRecord.sName))
                        {
                            machineNames.Add(machineRecord.sName);
                        }
                    }
                }
                
                // The closer is called only when at least one name was collected.
                if (machineNames.Count > 0)
                {
                    windowCloser.CloseWindowsForMachines(machineNames);
                }
            }
            catch (Exception)
            {
                // Don't fail the operation if window closing fails
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // viewResults is the switch for user interaction: when it is false or missing,
            // ActionInteractionHandler is bypassed both here and in OnActionDone.
            if (!Convert.ToBoolean(e.Action.GetProperty("viewResults")))
            {
                return;
            }

            ActionInteractionHandler.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            if (Convert.ToBoolean(oAction.GetProperty("viewResults")))
            {
                ActionInteractionHandler.OnActionDone(oAction);
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // A fresh bag is filled with this class's four properties before any base property is
            // considered.
            ActionPropertyBag pb = new ActionPropertyBag();

            try
            {
                ActionProperty ap = new ActionProperty("shutdownOption", ActionPropertyType.String, false, "The operation option.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("operation", ActionPropertyType.String, false, "The operation code.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("viewResults", ActionPropertyType.String, false, "If the value is true, the progress view will be shown.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("isAbort", ActionPropertyType.Boolean, false, "If the value is true, the operation is abort.");
                pb.AddOrEdit(ap);

                // Base properties are copied only when their lower-cased name is absent, so the
                // definitions above take precedence over any same-named base entries.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pb.ContainsKey(prop.Name.ToLower()))
                    {
                        pb.AddOrEdit(prop);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure a warning is traced and the bag is returned with whatever was added
                // before the exception.
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Service./r/nError: " + ex.Message);
            }

            return pb;
        }

        /// <summary>
        /// Returns a value indicating whether this action handler has a UI component.
        /// </summary>
        /// <value>Returns false.</value>
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Name of the utility this handler family drives.
        /// </summary>
        protected override string GetUtilityName()
        {
            return "psShutdown";
        }
    }

    public class PsShutdownEventHandler : PsShutdownBaseEventHandler
    {
        public PsShutdownEventHandler() : base()
        {
        }

        /// <summary>
        /// Same confirm-then-close flow as PsRebootEventHandler; OnActionCreated stamps
        /// ShutdownOperations.s instead of r.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            string message = string.Format("You are about to PsShutdown/Abort PsShutdown computer, if you want to continue click Yes.");
            if (e.Prompt(message, "PsShutdown machine", PromptLevel.Medium, UserOptions.YesNo) != UserOptions.Yes)
            {
                e.Cancel = true;
            }
            else
            {
                CloseMachineWindows(e.SelectedRecords);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int operation = (int)ShutdownOperations.s;
                string shutdownOption = nameof(ShutdownOperations.s);

                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", operation);
                e.Action.SetProperty("viewResults", true);
            }

            base.OnActionCreated(e);
        }
    }

    /// <summary>
    /// Shutdown handler on ShutdownBaseEventHandler with its own logging copy of the window-closing
    /// helper. It does not set viewResults when the action is created, but forces it true in the
    /// property bag at confirmation.
    /// </summary>
    public class ShutdownEventHandler : ShutdownBaseEventHandler
    {
        /// <summary>
        /// Logger named after this class through reflection on the declaring type.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ShutdownEventHandler() : base()
        {
            
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // In non-interactive runs the method returns before prompting, so the action is not
            // cancelled here and no windows are closed.
            if (e.UserInteractive == false)
            {
                return;
            }

            ActionProperty ap = null;
            // The bag is searched with the lower-case key "viewresults"; if no such property
            // exists, nothing is forced.
            if (e.PropertyBag.TryGetValue("viewresults", out ap))
            {
                ap.SetValue(true);
            }

            string message = string.Format("You are about to shutdown the selected machines, if you want to continue click Yes.");
            // Anything but Yes cancels; Yes triggers the logging window-closing helper below.
            if (e.Prompt(message, "Shutdown machine", PromptLevel.Medium, UserOptions.YesNo) != UserOptions.Yes)
            {
                e.Cancel = true;
            }
            else
            {
                CloseMachineWindows(e.SelectedRecords);
            }
        }

        /// <summary>
        /// Close Custom Code Machine Windows
        /// </summary>
        private void CloseMachineWindows(System.Collections.IEnumerable selectedRecords)
        {
            try
            {
                IMachineWindowCloser windowCloser = InstructionFactory.CreateFactory().MachineWindowCloser;
                
                if (windowCloser == null)
                {
                    logger.Debug("MachineWindowCloser is null");
                    return;
                }
                
                var machineNames = new List<string>();
                foreach (var record in selectedRecords)
                {
                    // Same filter as the base helper: only named paMachineRecord entries are
                    // collected, each one logged at debug level.
                    if (record is Client.Records.paMachineRecord machineRecord)
                    {
                        if (!string.IsNullOrEmpty(machineRecord.sName))
                        {
                            machineNames.Add(machineRecord.sName);
                            logger.Debug($"CloseMachineWindows: Adding machine '{machineRecord.sName}' to close list");
                        }
                    }
                }
                
                if (machineNames.Count > 0)
                {
                    logger.Info($"CloseMachineWindows: Attempting to close windows for {machineNames.Count} machines: {string.Join(", ", machineNames)}");
                    // The count returned by the closer is only logged.
                    var closedCount = windowCloser.CloseWindowsForMachines(machineNames);
                    logger.Info($"CloseMachineWindows: Closed {closedCount} windows");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings and swallowed, so the confirmed action still goes
                // ahead.
                logger.Warn("Error closing machine windows", ex);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int operation = (int)ShutdownOperations.s;
                string shutdownOption = nameof(ShutdownOperations.s);

                e.Action.SetProperty("shutdownOption", shutdownOption);
                // operation is stored as its string form here, whereas the Ps handlers store the
                // int value.
                e.Action.SetProperty("operation", operation.ToString());
            }

            base.OnActionCreated(e);
        }
    }
}
