using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for create folder file system instructions.
    /// </summary>
    public class FileSystemCreateFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemCreateFolderEventHandler"/> class.
        /// </summary>
        public FileSystemCreateFolderEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The bag holds only the path to create plus whatever the base adds.
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // basic properties
                ActionProperty path = new ActionProperty("path", ActionPropertyType.Text, false, "The folder path to create.");
                properties.AddOrEdit(path);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // A base property is skipped when a property of the same lowercased name already
                // exists here.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                // Applied after the merge so the base value cannot override it; creating a folder
                // is a write.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Errors are logged and the partial bag is returned instead of throwing.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
