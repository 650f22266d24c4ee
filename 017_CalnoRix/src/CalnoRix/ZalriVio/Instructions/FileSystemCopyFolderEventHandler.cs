/*
 * Builds the default property bag for a folder copy action. It holds a source path, a target path,
 * a copy-information string and an object-typed response slot, followed by the properties
 * inherited from FileSystemWorkerEventHandler. The entries added here go in first, so they win
 * over base entries with the same key, and isRead is then set to false.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemCopyFolderEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemCopyFolderEventHandler()
        { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The folder name to copy.");
                result.AddOrEdit(folderNameProperty);

                var targetFolderNameProperty = new ActionProperty("targetPath", ActionPropertyType.String, false, "The folder name target to copy.");
                result.AddOrEdit(targetFolderNameProperty);

                var copyInfoProperty = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                result.AddOrEdit(copyInfoProperty);

                var objectResponeProperty = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                result.AddOrEdit(objectResponeProperty);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                // Merges the base properties, skipping any whose lowercased name is already a key
                // in the bag.
                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }

                result.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // A failure anywhere above is only traced, and the bag is still returned with
                // whatever was added before the exception.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }
    }
}
