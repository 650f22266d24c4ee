using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for delete file instructions.
    /// </summary>
    public class FileSystemDeleteFileEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemDeleteFileEventHandler"/> class.
        /// </summary>
        public FileSystemDeleteFileEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The bag holds only the path of the files to delete plus the base properties.
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // basic properties
                ActionProperty path = new ActionProperty("path", ActionPropertyType.Text, false, "The files path to delete.");
                properties.AddOrEdit(path);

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

                // Set after the merge so base defaults cannot override it; deleting is a write.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Failures are logged and the partial bag is returned, never null.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
