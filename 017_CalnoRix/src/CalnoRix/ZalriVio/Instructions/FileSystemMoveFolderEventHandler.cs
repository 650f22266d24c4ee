/*
 * Builds the default property bag for a folder move action: source and target path strings, copy
 * information and an object-typed response slot, then the inherited worker properties, with isRead
 * set to false. The entries match the copy-folder bag and differ only in their descriptions.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemMoveFolderEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemMoveFolderEventHandler()
        { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The folder name to move.");
                result.AddOrEdit(folderNameProperty);

                var targetFolderNameProperty = new ActionProperty("targetPath", ActionPropertyType.String, false, "The folder name target to move.");
                result.AddOrEdit(targetFolderNameProperty);

                var copyInfoProperty = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                result.AddOrEdit(copyInfoProperty);

                var objectResponeProperty = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                result.AddOrEdit(objectResponeProperty);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                // A base property is merged only when no entry with its lowercased name exists
                // yet, so the move-specific entries above take precedence.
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
                // Any exception is traced as a warning, and the bag is returned with the entries
                // added before the failure.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }
    }
}
