/*
 * Describes the MSI install action. Its property defaults hold msiPath followed by the inherited
 * defaults, and it offers the ucInstallMSI control. The creation and completion callbacks are
 * empty, so nothing is taken from the selected record.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstallMSIEventHandler : ActionEventHandler
    {
        public InstallMSIEventHandler() { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                ActionProperty fpathActionProperty = new ActionProperty("msiPath", ActionPropertyType.String, false, "The msi path to install.");
                bag.AddOrEdit(fpathActionProperty);

                // Base defaults are merged only under lowercased names not yet present, which
                // leaves msiPath as declared here.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings, and the partly built bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " +
                    ex.Message);
            }

            return bag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Each call returns a fresh control.
            return new paConsole.UI.ActionsUIComponents.ucInstallMSI();
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
