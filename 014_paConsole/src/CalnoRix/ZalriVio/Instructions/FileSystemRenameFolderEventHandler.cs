/*
 * Defines the default properties of a file system rename-folder action: the old folder name as
 * "sourcePath" and the new name as "targetPath". Base defaults with names not already present are
 * merged in, and "isRead" is set to false.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    using System.Diagnostics;

    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.General;

    /// <summary>
    /// Loader handler for file system rename Folder
    /// </summary>
    public class FileSystemRenameFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Create new instance of FileSystemRenameFolderEventHandler
        /// </summary>
        public FileSystemRenameFolderEventHandler()
        {
        }

        /// <summary>
        /// Create default property bag
        /// </summary>
        /// <returns>Return new created property bag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The own properties are added first, so on a lower-cased name clash with a base
            // default this handler's definition is kept.
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oPropertyName = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The folder old name.");
                oBag.AddOrEdit(oPropertyName);

                ActionProperty oPropertyType = new ActionProperty("targetPath", ActionPropertyType.String, false, "The folder new name.");
                oBag.AddOrEdit(oPropertyType);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oBag.AddOrEdit(oProp);
                    }
                }

                // Set after the merge since "isRead" is not declared in this method, and false
                // marks the rename as not a read.
                oBag.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Failures are traced as warnings and the partly built bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }

            return oBag;
        }
    }
}
