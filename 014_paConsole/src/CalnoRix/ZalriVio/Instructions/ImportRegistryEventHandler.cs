/*
 * Describes the import-registry action. Its property defaults hold the full path, the file name
 * and the file content, followed by the inherited defaults, and it provides the ucImportRegistry
 * control for editing them. The created and done callbacks are empty, so nothing from the selected
 * record is written into the action.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ImportRegistryEventHandler : ActionEventHandler
    {
        public ImportRegistryEventHandler() { }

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
                ActionProperty fpathTextActionProperty = new ActionProperty("filePathText", ActionPropertyType.String, false, "The full file path.");
                bag.AddOrEdit(fpathTextActionProperty);

                ActionProperty fpathActionProperty = new ActionProperty("filePath", ActionPropertyType.String, false, "The file name.");
                bag.AddOrEdit(fpathActionProperty);

                ActionProperty fstringActionProperty = new ActionProperty("fileString", ActionPropertyType.String, false, "The file content(string).");
                bag.AddOrEdit(fstringActionProperty);

                // Inherited defaults are merged after the three file properties and skipped where
                // the lowercased name already exists, so these three win over any same-named
                // default.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);

            }
            catch (Exception ex)
            {
                // A failure is logged as a warning, and the bag is returned as filled so far.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Import registry./r/nError: " +
                    ex.Message);
            }

            return bag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // A new control instance is created on every call.
            paConsole.UI.ActionsUIComponents.ucImportRegistry ucImportRegistryUIComponent = new paConsole.UI.ActionsUIComponents.ucImportRegistry();
            return ucImportRegistryUIComponent;
        }

        public override bool HasUIComponent
        {
            // Matches GetUIComponent, which always returns a control.
            get { return true; }
        }
    }
}
