using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class FileSystemSetAttributesEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler" />
    public class FileSystemSetAttributesEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemSetAttributesEventHandler"/> class.
        /// </summary>
        public FileSystemSetAttributesEventHandler() : base()
        {

        }
        

        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The handler's properties are added before the base ones so that they take precedence
            // on a name clash.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("path", ActionPropertyType.STRING, false,
                    "The file/folder path to set attributes.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("attributes", ActionPropertyType.STRING, false, "The attributes to set.");
                bag.AddOrEdit(Prop);

              

                // Merges the worker base properties, skipping any whose lower-cased name is
                // already present, so nothing added above is replaced.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

                // Must come after the merge, since isRead is supplied by the worker base; false
                // marks this as a manage action.
                bag.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Failures are only logged and the possibly incomplete bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));

            }

            return bag;
        }
    }


}
