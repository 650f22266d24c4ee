using ZalriVio.Common.EventHandlers;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.Diagnostics;


namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Exports the registry path in regPath to the file named in filePath.
    /// </summary>
    public class ExportRegistryEventHandler : ActionEventHandler
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ExportRegistryEventHandler()
        {

        }

        #region Public Methods
        /// <summary>
        /// Implementing all of the ActionEventHandler events — none of them are mandatory
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// This function defines the property bag (collection of properies) that this action supports
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {

            // An exception is only traced as a warning; the caller still receives the bag with
            // whatever was added before it.
            ActionPropertyBag PropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty RegPath = new ActionProperty("regPath", ActionPropertyType.String, false,
                    "The registry path to export.");
                PropertyBag.AddOrEdit(RegPath);
                ActionProperty filePath = new ActionProperty("filePath", ActionPropertyType.String, false,
                    "The destination path of the export file.");
                PropertyBag.AddOrEdit(filePath);
                // go over the rest of DCAction's properies from the base class and add them to the new bag
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Base properties are skipped when a property with the same lowercased name
                    // already exists, so regPath and filePath keep these definitions.
                    if (!PropertyBag.ContainsKey(actionProperty.Name.ToLower()))
                        PropertyBag.AddOrEdit(actionProperty);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Export registry./r/nError: " + ex.Message);
            }
            return PropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Returns a new editor each time it is asked.
            return new ucExportRegistry();

        }

        /// <summary>
        /// Boolean flag that indicates whether this action supports a UI component at all or not
        /// </summary>
        public override bool HasUIComponent
        {
            get { return true; }
        } 
        #endregion


    }
}
