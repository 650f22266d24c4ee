/*
 * Builds the default property bag for a folder rename. It uses the same sourcePath and targetPath
 * keys as the file rename, holding the old and new folder names, then adds the inherited worker
 * properties and sets isRead to false.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemRenameFolderEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemRenameFolderEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The folder old name.");
                result.AddOrEdit(folderNameProperty);

                var targetFolderNameProperty = new ActionProperty("targetPath", ActionPropertyType.String, false, "The folder new name.");
                result.AddOrEdit(targetFolderNameProperty);


                var baseProperties = base.CreateDefaultActionPropertyBag();

                // Merges the base properties, skipping any whose lowercased name is already
                // present, so the rename paths are not replaced.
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
                // A failure is traced as a warning, and the bag is returned with whatever it
                // already held.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }
    }
}
