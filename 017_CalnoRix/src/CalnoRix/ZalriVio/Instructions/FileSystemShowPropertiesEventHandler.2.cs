using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class FileSystemShowPropertiesEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler" />
    public class FileSystemShowPropertiesEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemShowPropertiesEventHandler"/> class.
        /// </summary>
        public FileSystemShowPropertiesEventHandler() : base()
        {

        }


        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The path property is added before the base merge so that it takes precedence.
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("path", ActionPropertyType.STRING, false,
                    "The file/folder path to show its properties.");
                bag.AddOrEdit(Prop);
        

                // Only base properties not already present by lower-cased name are added.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

                // Unlike the other manage handlers this sets isRead to true, marking showing
                // properties as a monitor (read) action.
                bag.TrySetValue("isRead", true);
            }
            catch (Exception ex)
            {
                // Errors are traced, not thrown, so the studio still receives a bag.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));

            }

            return bag;
        }
    }

}
