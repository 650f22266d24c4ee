/*
 * Shared base for shutdown-style actions that run the psShutdown Sysinternals utility. Its reboot,
 * shutdown and abort subclasses set the option, the operation and viewResults when an action is
 * created and then call up. This class forwards creation and completion to the interaction handler
 * only when viewResults is true. It also provides a best-effort helper that closes open windows
 * for the machines being acted on, and it declares the property bag entries the subclasses rely
 * on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PsShutdownBaseEventHandler : SysinternalsUtilityEventHandler
    {
        public PsShutdownBaseEventHandler()
        {
        }

        protected void CloseMachineWindows(System.Collections.IEnumerable selectedRecords)
        {
            // Errors from the factory or the closer are swallowed, so closing windows never stops
            // the shutdown action.
            try
            {
                var closer = InstructionFactory.CreateFactory().MachineWindowCloser;
                // With no closer available, the helper does nothing.
                if (closer == null) return;
                
                var list = new List<string>();
                foreach (object obj in selectedRecords)
                {
                    // Only machine records with a non-empty name are collected; any other record
                    // is skipped.
                    if (obj is paMachineRecord rec && !string.IsNullOrEmpty(rec.sName))
                        list.Add(rec.sName);
                }
                if (list.Count > 0)
                {
                    closer.CloseWindowsForMachines(list);
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var viewResults = Convert.ToBoolean(e.Action.GetProperty("viewResults"));
            // A missing or false viewResults skips the interaction handler entirely.
            if (!viewResults) return;
            
            ActionInteractionHandler.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            var viewResults = Convert.ToBoolean(oAction.GetProperty("viewResults"));
            if (viewResults)
                ActionInteractionHandler.OnActionDone(oAction);
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var ret = new ActionPropertyBag();
            try
            {
                var prop = new ActionProperty("shutdownOption", ActionPropertyType.String, false, "The operation option.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("operation", ActionPropertyType.String, false, "The operation code.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("viewResults", ActionPropertyType.String, false,"If the value is true, the progress view will be shown.");
                ret.AddOrEdit(prop);

                // isAbort lets subclasses skip writing their own option and operation in
                // OnActionCreated.
                prop = new ActionProperty("isAbort", ActionPropertyType.Boolean, false,"If the value is true, the operation is abort.");
                ret.AddOrEdit(prop);

                // Inherited defaults, including the entry named after the utility from the
                // external utility base, are merged only where the name is not already used.
                var defaultProps = base.CreateDefaultActionPropertyBag();
                foreach (ActionProperty prop2 in defaultProps.Values)
                {
                    if (!ret.ContainsKey(prop2.Name.ToLower()))
                    {
                        ret.AddOrEdit(prop2);
                    }
                }
            }
            catch (Exception x)
            {
                General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Service./r/nError: " + x.Message, Array.Empty<object>());
            }
            return ret;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This name sets both the local file name and the downloaded file name used by the utility
        /// base, for example psShutdown.exe.
        /// </summary>
        protected override string GetUtilityName()
        {
            return "psShutdown";
        }
    }
}
