/*
 * Defines the default properties of a file system move-folder action: source path, target path,
 * copy information and the "objectRespone" flag, followed by any base defaults not already
 * present. It then marks the action as not a read.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    using System.Diagnostics;

    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.General;

    /// <summary>
    /// Loader handler for file system move Folder
    /// </summary>
    public class FileSystemMoveFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Create new instance of FileSystemMoveFolderEventHandler
        /// </summary>
        public FileSystemMoveFolderEventHandler()
        {
        }

        /// <summary>
        /// Create default property bag
        /// </summary>
        /// <returns>Return new created property bag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // This handler's properties go in before the base defaults, so a base property with
            // the same lower-cased name is skipped and these definitions stay.
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oPropertyName = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The folder name to move.");
                oBag.AddOrEdit(oPropertyName);
                
                ActionProperty oPropertyType = new ActionProperty("targetPath", ActionPropertyType.String, false, "The folder name target to move.");
                oBag.AddOrEdit(oPropertyType);

                ActionProperty oPropertyMode = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                oBag.AddOrEdit(oPropertyMode);

                ActionProperty oMessageresponse = new ActionProperty("objectRespone", ActionPropertyType.BooleanAsText, false, "The copy message response.");
                oBag.AddOrEdit(oMessageresponse);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oBag.AddOrEdit(oProp);
                    }
                }

                // Runs after the merge because "isRead" is not declared here and can only arrive
                // through the base defaults. False presumably marks moving a folder as a change,
                // not a read.
                oBag.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Errors are only traced as warnings, and the bag is still returned with whatever
                // was added before the failure.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }

            return oBag;
        }       
    }
}
