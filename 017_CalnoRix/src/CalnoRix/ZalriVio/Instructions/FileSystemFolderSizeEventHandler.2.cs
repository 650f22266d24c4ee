/*
 * Builds the default property bag for the folder-size action from a size request string, a
 * response object and a folder-typed relative path. It then merges in the worker base entries
 * whose names are still free. Unlike the copy, move and distribute handlers, it sets isRead to
 * true, which marks the action as a read.
 */
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for folder size instructions.
    /// </summary>
    public class FileSystemFolderSizeEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemFolderSizeEventHandler"/> class.
        /// </summary>
        public FileSystemFolderSizeEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                ActionProperty sizeRequestString = new ActionProperty("sizeRequestString", ActionPropertyType.Text, false, "The folder size request information.");
                properties.AddOrEdit(sizeRequestString);

                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                properties.AddOrEdit(objectRespone);

                // This is the only entry here declared with the Folder type, while the request and
                // response use Text and Object.
                ActionProperty relativepath = new ActionProperty("relativepath", ActionPropertyType.Folder, false, "Specific path calculate size.");
                properties.AddOrEdit(relativepath);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // Base entries are skipped when their lower-cased name is already a key, so the
                // three definitions above override base ones of the same name.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                properties.TrySetValue("isRead", true);
            }
            catch (Exception ex)
            {
                // A failure is only traced, and the partly filled bag is still returned.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
