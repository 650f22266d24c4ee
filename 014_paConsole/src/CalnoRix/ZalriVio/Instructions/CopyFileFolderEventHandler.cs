/*
 * Describes the settings a copy file/folder action accepts and supplies the control used to edit
 * them. CreateDefaultActionPropertyBag fills a new bag with thirteen named string properties, then
 * merges in the base class's defaults without overriding any name already set here. The created
 * and done hooks are empty, so all behaviour lies in the bag and the UI pair: HasUIComponent
 * reports true, and GetUIComponent builds the matching ucCopyWithCreds control.
 */
using ZalriVio.Common.EventHandlers;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    public class CopyFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CopyFileFolderEventHandler()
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
            ActionPropertyBag PropertyBag = new ActionPropertyBag();
            try
            {
                // Every property, including the flags and the bandwidth figure, is typed String,
                // so values such as true or a number are carried as text and must be parsed by
                // whoever reads them.
                ActionProperty sourceFilePath = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The source path of the file to copy.");
                PropertyBag.AddOrEdit(sourceFilePath);
                ActionProperty destFilePath = new ActionProperty("destPath", ActionPropertyType.String, false, "The destination path of the file.");
                PropertyBag.AddOrEdit(destFilePath);
                ActionProperty useAltCredentials = new ActionProperty("useAltCredentials", ActionPropertyType.String, false, "If value is true, alternative credential need to be supplied.");
                PropertyBag.AddOrEdit(useAltCredentials);
                ActionProperty altUser = new ActionProperty("altUser", ActionPropertyType.String, false, "Alternative credential user name.");
                PropertyBag.AddOrEdit(altUser);
                ActionProperty altDomain = new ActionProperty("altDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
                PropertyBag.AddOrEdit(altDomain);
                // altPassword is the only property here that passes true as the third constructor
                // argument; all the others pass false.
                ActionProperty altPassword = new ActionProperty("altPassword", ActionPropertyType.String, true, "Alternative credential user password.");
                PropertyBag.AddOrEdit(altPassword);
                ActionProperty isOverwrite = new ActionProperty("isOverwrite", ActionPropertyType.String, false, "Overwrite file if already exist.");
                PropertyBag.AddOrEdit(isOverwrite);
                ActionProperty isCreateFolder = new ActionProperty("isCreateFolder", ActionPropertyType.String, false, "If folder does not exist, create it.");
                PropertyBag.AddOrEdit(isCreateFolder);
                ActionProperty isCopyOnlyNewer = new ActionProperty("isCopyOnlyNewer", ActionPropertyType.String, false, "If file already exist, copy only if the source is newer than the destination.");
                PropertyBag.AddOrEdit(isCopyOnlyNewer);
                ActionProperty isIncludeSubFolders = new ActionProperty("isIncludeSubFolders", ActionPropertyType.String, false, "Description.");
                PropertyBag.AddOrEdit(isIncludeSubFolders);
                ActionProperty isLimitBandwidth = new ActionProperty("isLimitBandwidth", ActionPropertyType.String, false, "If value is true, the bandwidth will be limited according to the user request.");
                PropertyBag.AddOrEdit(isLimitBandwidth);
                ActionProperty isForceOverwrite = new ActionProperty("isForceOverwrite", ActionPropertyType.String, false, "Force overwrite file if already exist.");
                PropertyBag.AddOrEdit(isForceOverwrite);
                ActionProperty bandwidth = new ActionProperty("bandwidth", ActionPropertyType.String, false, "The value that the bandwidth should not cross.");
                PropertyBag.AddOrEdit(bandwidth);
                // go over the rest of DCAction's properies from the base class and add them to the new bag
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // The lookup uses the lowercased base property name, so a base entry is
                    // skipped only when the bag holds that lowercased key.
                    if (!PropertyBag.ContainsKey(actionProperty.Name.ToLower()))
                        PropertyBag.AddOrEdit(actionProperty);
                }
            }
            catch (Exception ex)
            {
                // On any exception the method logs a warning and still returns the bag, which then
                // holds only the properties added before the failure instead of throwing to the
                // caller.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Copy File/Folder./r/nError: " + ex.Message);
            }
            return PropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // A new control is created on every call, so callers do not share one instance.
            return new ucCopyWithCreds();
        }

        /// <summary>
        /// Boolean flag that indicates whether this action supports a UI component at all or not
        /// </summary>
        public override bool HasUIComponent
        {
            // Must stay true while GetUIComponent returns a control, since this flag tells callers
            // whether a UI component exists.
            get { return true; }
        }



    }
}
