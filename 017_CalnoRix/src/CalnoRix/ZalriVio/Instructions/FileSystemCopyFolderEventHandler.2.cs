/*
 * Builds the default property bag for the copy-folder action. Its own source, target,
 * copy-information and response entries go in first, then entries from the worker base bag whose
 * names are still free, and finally isRead is set to false. The file-copy and move-file handlers
 * derive from this class without overriding the method, so they get the same bag.
 */
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for copy folder instructions.
    /// </summary>
    public class FileSystemCopyFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemCopyFolderEventHandler"/> class.
        /// </summary>
        public FileSystemCopyFolderEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // A new bag is made on each call, so callers never share one instance.
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // basic properties
                ActionProperty sourcePath = new ActionProperty("sourcePath", ActionPropertyType.Text, false, "The folder name to copy.");                
                properties.AddOrEdit(sourcePath);

                ActionProperty targetPath = new ActionProperty("targetPath", ActionPropertyType.Text, false, "The folder name target to copy.");                                
                properties.AddOrEdit(targetPath);

                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.Text, false, "The copy information.");
                properties.AddOrEdit(copyInfo);

                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                properties.AddOrEdit(objectRespone);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // A base entry is added only when its lower-cased name is not already a key, so
                // the four definitions above win over any base entry of the same name.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                // This runs after the merge because isRead is not among the entries defined here,
                // so it can only be present if the base bag supplied it.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Any failure is only traced, and the entries added before the exception stay in
                // the bag that is returned.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
