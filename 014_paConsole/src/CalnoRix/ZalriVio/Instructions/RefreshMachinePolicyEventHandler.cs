/*
 * Prepares the machine policy refresh action, which takes nothing from the selected record. Its
 * bag declares args with a default gpupdate command line, followed by the inherited defaults. It
 * offers the ucRefreshPolicy control constructed with true.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RefreshMachinePolicyEventHandler : ActionEventHandler
    {
        public RefreshMachinePolicyEventHandler() { }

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
                ActionProperty argsActionProperty = new ActionProperty("args", ActionPropertyType.String, false, "The arguments for gpupdate.");
                bag.AddOrEdit(argsActionProperty);
                // Default arguments: /force reapplies all policy settings, /wait:60 waits up to 60
                // seconds for processing, and /target:computer limits the run to computer policy.
                // String.Format with no placeholders returns the text unchanged.
                argsActionProperty.SetValue(String.Format("/force /wait:60 /target:computer"));

                // Base defaults are added only under lowercased names not yet present, so the args
                // default set here is kept.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // A failure is logged as a warning, and whatever the bag holds so far is returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Copy File/Folder./r/nError: " +
                    ex.Message);
            }

            return bag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // This is the same control the user-policy handler creates, but that handler passes
            // false.
            return new paConsole.UI.ActionsUIComponents.ucRefreshPolicy(true);
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
