using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{    /// <summary>
    /// Class FileSystemRenameFolderEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler" />
    public class FileSystemRenameFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemRenameFolderEventHandler"/> class.
        /// </summary>
        public FileSystemRenameFolderEventHandler() : base()
        {

        }


        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Own properties go in first so that the merge below cannot overwrite them with base
            // properties of the same name.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("sourcePath", ActionPropertyType.STRING, false,
                    "The folder old name.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("targetPath", ActionPropertyType.STRING, false, "The folder new name.");
                bag.AddOrEdit(Prop);

           

                // Only base properties whose lower-cased name is missing are added, so the
                // handler's sourcePath and targetPath keep their folder descriptions.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

                // isRead exists only after the base merge, which is why it is set last; false
                // marks a manage action rather than a monitor action.
                bag.TrySetValue("isRead", false);           

            }
            catch (Exception ex)
            {
                // Errors are traced as warnings and swallowed, so a partial bag is still returned
                // to the studio.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }

            return bag;
        }
    }
}
