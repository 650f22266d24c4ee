/*
 * Builds the default property bag for a create-folder action from one path string plus the
 * inherited worker properties, with isRead set to false.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemCreateFolderEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemCreateFolderEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("path", ActionPropertyType.String, false, "The folder path to create.");
                result.AddOrEdit(folderNameProperty);
                // Base properties are fetched after the path is added, so a base entry with the
                // same lowercased key does not replace it.
                var baseProperties = base.CreateDefaultActionPropertyBag();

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
                // Errors are traced as warnings, and the partly built bag is returned instead of
                // throwing.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
