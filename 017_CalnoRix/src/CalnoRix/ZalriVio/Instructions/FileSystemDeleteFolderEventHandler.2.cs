using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for delete folder instructions.
    /// </summary>
    public class FileSystemDeleteFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemDeleteFolderEventHandler"/> class.
        /// </summary>
        public FileSystemDeleteFolderEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // This handler names its input folderName, not path as the file delete handler does.
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // basic properties
                ActionProperty folderName = new ActionProperty("folderName", ActionPropertyType.Text, false, "The folder name to delete.");
                properties.AddOrEdit(folderName);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // Base properties are added only when their lowercased name is not already
                // present.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                // Set after the merge so it holds over base defaults; deleting a folder is a
                // write.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Failures are logged and the partial bag is returned, never null.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
