using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class FileSystemSetOwnerEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler" />
    public class FileSystemSetOwnerEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemSetOwnerEventHandler"/> class.
        /// </summary>
        public FileSystemSetOwnerEventHandler() : base()
        {

        }


        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Own properties first, then base ones, so the handler's definitions win over
            // inherited ones with the same name.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("path", ActionPropertyType.STRING, false,
                    "The file/folder path to set owner.");
                bag.AddOrEdit(Prop);

                // isFile is typed as a string even though it carries a true or false meaning, so
                // consumers read it as text.
                Prop = new ActionProperty("isFile", ActionPropertyType.STRING, false, "If value is true , set owner to file else set owner to folder.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("account", ActionPropertyType.STRING, false, "The account to set owner.");
                bag.AddOrEdit(Prop);

                // Adds each worker base property whose lower-cased name is not yet in the bag,
                // leaving path, isFile and account as defined here.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

                // isRead comes from the base bag, so it can only be set after the merge; false
                // marks a manage action.
                bag.TrySetValue("isRead", false);

            }
            catch (Exception ex)
            {
                // Exceptions are logged as warnings rather than rethrown, so the method always
                // returns a bag.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }

            return bag;
        }
    }
}
