using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class CopyFileFolderEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.ActionEventHandler" />
    public class CopyFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyFileFolderEventHandler"/> class.
        /// </summary>
        public CopyFileFolderEventHandler() : base()
        {

        }

        #region IActionEventHandler Members

        /// <summary>
        /// This function called when a user drops action into the studio workspace.
        /// Use this method if the ActionEventHandler configured to have an UI component, Otherwise remove this handler.
        /// advanced use: Set the e.Action fields with correct values to alter the newly created Action's propeties.
        /// Advanced use: a value of false in e.AllowChange forces the removal of the new action from the workspace.
        /// Attention: unlike OnActionPublished , in generic actions using this event is mandatory.
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
          
   
        }

        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Own properties are added first so that the base merge cannot overwrite them.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("sourcePath", ActionPropertyType.STRING, false, "The source path of the file to copy.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("destPath", ActionPropertyType.STRING, false, "The destination path of the file.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("useAltCredentials", ActionPropertyType.STRING, false, "If value is true, alternative credential need to be supplied.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("altUser", ActionPropertyType.STRING, false, "Alternative credential user name.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("altDomain", ActionPropertyType.STRING, false, "Alternative credential user domain.");
                bag.AddOrEdit(Prop);

                // altPassword is the only property created with the third argument true, unlike
                // the other credential fields.
                Prop = new ActionProperty("altPassword", ActionPropertyType.STRING, true, "Alternative credential user password.");
                bag.AddOrEdit(Prop);

                // The copy options are string flags carried as text, including bandwidth, which
                // pairs with isLimitBandwidth.
                Prop = new ActionProperty("isOverwrite", ActionPropertyType.STRING, false, "Overwrite file if already exist.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isCreateFolder", ActionPropertyType.STRING, false, "If folder does not exist, create it.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isCopyOnlyNewer", ActionPropertyType.STRING, false, "If file already exist, copy only if the source is newer than the destination.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isIncludeSubFolders", ActionPropertyType.STRING, false, "Description.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isLimitBandwidth", ActionPropertyType.STRING, false, "If value is true, the bandwidth will be limited according to the user request.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isForceOverwrite", ActionPropertyType.STRING, false, "Force overwrite file if already exist.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("bandwidth", ActionPropertyType.STRING, false, "The value that the bandwidth should not cross.");
                bag.AddOrEdit(Prop);

                // Base properties are added only when the lower-cased name is not already in the
                // bag.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the bag built so far is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Copy File/Folder.\r\nError: " + ex.Message);
            }

            return bag;
        }

        #endregion

        #region Properties

        /// <summary>
        /// signals if at design time there should be UI for the action
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                // True means the studio shows a UI for this action at design time.
                return true;
            }
        }

        #endregion
    }
}
