using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for get security info filesystem instructions.
    /// </summary>
    public class FileSystemGetSecurityInfoEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemGetSecurityInfoEventHandler"/> class.
        /// </summary>
        public FileSystemGetSecurityInfoEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The bag holds only the path whose security info is shown plus the base properties.
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // basic properties
                ActionProperty path = new ActionProperty("path", ActionPropertyType.Text, false, "The file/folder path to show its properties.");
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

                // True because reading security info changes nothing; set after the merge so it
                // wins over base defaults.
                properties.TrySetValue("isRead", true);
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
