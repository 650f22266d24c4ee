/*
 * Defines the default properties of a file system show-properties action: a single "path", plus
 * base defaults with names not already present. It marks the action as a read, unlike the other
 * file system handlers here, which set "isRead" to false.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    using System.Diagnostics;

    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.General;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records;

    /// <summary>
    /// Loader handler for file system show Properties
    /// </summary> 
    public class FileSystemShowPropertiesEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Create new instance of FileSystemShowPropertiesEventHandler
        /// </summary>
        public FileSystemShowPropertiesEventHandler() : base()
        {
        }

        /// <summary>
        /// Create default property bag
        /// </summary>
        /// <returns>Return new created property bag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The path property goes in before the base merge, so a base default with the same
            // lower-cased name is skipped.
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oPropertyPath = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to show its properties.");
                oBag.AddOrEdit(oPropertyPath);
               
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oBag.AddOrEdit(oProp);
                    }
                }

                // True because showing properties only reads the file or folder. The value is set
                // after the merge since "isRead" is not declared in this method.
                oBag.TrySetValue("isRead", true);
            }
            catch (Exception ex)
            {
                // Failures are traced as warnings and the partly built bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }

            return oBag;
        }
    }
}
