using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class DeleteFileFolderEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.ActionEventHandler" />
    public class DeleteFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteFileFolderEventHandler"/> class.
        /// </summary>
        public DeleteFileFolderEventHandler() : base()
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
            // Own properties first, then the base ones under names not yet present.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("sourcePath", ActionPropertyType.STRING, false, "The source path of the file to delete.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("useAltCredentials", ActionPropertyType.STRING, false, "If value is true, alternative credential need to be supplied.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("altUser", ActionPropertyType.STRING, false, "Alternative credential user name.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("altDomain", ActionPropertyType.STRING, false, "Alternative credential user domain.");
                bag.AddOrEdit(Prop);

                // altPassword is created with the third argument true, unlike the user and domain
                // fields.
                Prop = new ActionProperty("altPassword", ActionPropertyType.STRING, true, "Alternative credential user password.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isForceOverwrite", ActionPropertyType.STRING, false, "Force delete readonly files.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("bandwidth", ActionPropertyType.STRING, false, "The value that the bandwidth should not cross.");
                bag.AddOrEdit(Prop);

                // Merges base properties without replacing those added above.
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
                // Failures are only traced, so a partial bag can be returned.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete File/Folder.\r\nError: " + ex.Message);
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
                return true;
            }
        }

        #endregion
    }
}
