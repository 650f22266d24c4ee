using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class RenameFileFolderEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.ActionEventHandler" />
    public class RenameFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RenameFileFolderEventHandler"/> class.
        /// </summary>
        public RenameFileFolderEventHandler() : base()
        {

        }

        #region IActionEventHandler Members
        
        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Own properties are added first so that they win over base properties with the same
            // name.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("sourcePath", ActionPropertyType.STRING, false, "The source path of the file to rename.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("destPath", ActionPropertyType.STRING, false, "The destination path of the file.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("useAltCredentials", ActionPropertyType.STRING, false, "If value is true, alternative credential need to be supplied.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("altUser", ActionPropertyType.STRING, false, "Alternative credential user name.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("altDomain", ActionPropertyType.STRING, false, "Alternative credential user domain.");
                bag.AddOrEdit(Prop);

                // altPassword is created with the third argument true, unlike the other credential
                // fields.
                Prop = new ActionProperty("altPassword", ActionPropertyType.STRING, true, "Alternative credential user password.");
                bag.AddOrEdit(Prop);

                // Adds each base property whose lower-cased name is not already present.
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
                // Errors are logged as warnings and not rethrown.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Rename File/Folder.\r\nError: " + ex.Message);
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
