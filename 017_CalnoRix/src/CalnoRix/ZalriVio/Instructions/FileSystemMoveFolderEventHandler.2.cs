/*
 * Builds the default property bag for the move-folder action with a source path, target path, copy
 * information and a response object. It then merges in worker base entries whose names are free
 * and sets isRead to false. It defines the same four entries as the copy-folder handler but
 * derives straight from the worker handler, whereas the move-file handler derives from the
 * copy-folder one.
 */
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for get move instructions.
    /// </summary>
    public class FileSystemMoveFolderEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemMoveFolderEventHandler"/> class.
        /// </summary>
        public FileSystemMoveFolderEventHandler()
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
                // basic properties
                ActionProperty sourcePath = new ActionProperty("sourcePath", ActionPropertyType.Text, false, "The folder name to move.");
                properties.AddOrEdit(sourcePath);

                ActionProperty targetPath = new ActionProperty("targetPath", ActionPropertyType.Text, false, "The folder name target to move.");
                properties.AddOrEdit(targetPath);

                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.Text, false, "The copy information.");
                properties.AddOrEdit(copyInfo);

                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                properties.AddOrEdit(objectRespone);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // Base entries are added only when their lower-cased name is not yet a key, so the
                // entries above keep their own definitions.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                // This runs after the merge because isRead is not among the entries defined above,
                // so only the base bag can supply it.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Failures are only traced, and the bag, possibly missing later entries, is still
                // returned.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
