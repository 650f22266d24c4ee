using ZalriVio.Common.EventHandlers;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Delete action sharing the credential fields and their names with the copy action, so the
    /// same alternate credential settings apply to both.
    /// </summary>
    public class DeleteFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DeleteFileFolderEventHandler()
        {

        }
        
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

            // Built inside a try; on an exception the partly filled bag is still returned and the
            // error only traced as a warning.
            ActionPropertyBag PropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty path = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The source path of the file to delete.");
                PropertyBag.AddOrEdit(path);
                ActionProperty useAltCredentials = new ActionProperty("useAltCredentials", ActionPropertyType.String, false, "If value is true, alternative credential need to be supplied.");
                PropertyBag.AddOrEdit(useAltCredentials);
                ActionProperty altUser = new ActionProperty("altUser", ActionPropertyType.String, false, "Alternative credential user name.");
                PropertyBag.AddOrEdit(altUser);
                ActionProperty altDomain = new ActionProperty("altDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
                PropertyBag.AddOrEdit(altDomain);
                // The password alone is created with the third argument set to true.
                ActionProperty altPassword = new ActionProperty("altPassword", ActionPropertyType.String, true, "Alternative credential user password.");
                PropertyBag.AddOrEdit(altPassword);
                // The property keeps the name isForceOverwrite even though here it means forcing
                // the deletion of read-only files.
                ActionProperty isForceOverwrite = new ActionProperty("isForceOverwrite", ActionPropertyType.String, false, "Force delete readonly files.");
                PropertyBag.AddOrEdit(isForceOverwrite);
                ActionProperty bandwidth = new ActionProperty("bandwidth", ActionPropertyType.String, false, "The value that the bandwidth should not cross.");
                PropertyBag.AddOrEdit(bandwidth);
                // go over the rest of DCAction's properies from the base class and add them to the new bag
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Lowercased lookup: a base property matching one defined above, ignoring
                    // case, is not added, so these definitions take precedence.
                    if (!PropertyBag.ContainsKey(actionProperty.Name.ToLower()))
                        PropertyBag.AddOrEdit(actionProperty);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete File/Folder./r/nError: " + ex.Message);
            }
            return PropertyBag;
        }


        public override IActionUIComponent GetUIComponent()
        {
            // Returns a fresh editor on each call.
            return new ucDeleteFileWithCreds();

        }

        /// <summary>
        /// Boolean flag that indicates whether this action supports a UI component at all or not
        /// </summary>
        public override bool HasUIComponent
        {
            get { return true; }
        }

    }
}
