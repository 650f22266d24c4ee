using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class FileSystemRenameFileEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler" />
    public class FileSystemRenameFileEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemRenameFileEventHandler"/> class.
        /// </summary>
        public FileSystemRenameFileEventHandler() : base()
        {

        }


        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The bag starts empty so that the properties added first take precedence; base
            // properties are merged in afterwards only under names not already taken.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("sourcePath", ActionPropertyType.STRING, false,
                    "The file old name.");
                bag.AddOrEdit(Prop);

                // The same local is reused for each property, and each one is stored before it is
                // replaced, so reordering these pairs is harmless but dropping an AddOrEdit loses
                // that property.
                Prop = new ActionProperty("targetPath", ActionPropertyType.STRING, false, "The file new name.");
                bag.AddOrEdit(Prop);

           

                // Base properties are merged after the handler's own properties, so a handler
                // property with the same name wins over the inherited one.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    // The lookup uses the lower-cased name, which assumes the bag stores keys
                    // lower-cased; a differently cased key would otherwise slip past this check.
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

                // This runs after the merge because isRead is defined by the worker base; setting
                // it earlier would have nothing to set. False marks this as a manage action.
                bag.TrySetValue("isRead", false);       
            }
            catch (Exception ex)
            {
                // Any failure is only traced, so the caller still gets a bag, possibly partial,
                // and never an exception.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }

            return bag;
        }
    }
}
