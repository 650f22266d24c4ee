/*
 * Builds the default property bag for a file delete action from a single path string and the
 * inherited worker properties, with isRead set to false.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemDeleteFileEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemDeleteFileEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("path", ActionPropertyType.String, false, "The files path to delete.");
                result.AddOrEdit(folderNameProperty);
                var baseProperties = base.CreateDefaultActionPropertyBag();

                // Only base properties whose lowercased name is not yet a key are copied, so the
                // path entry added above is kept.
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
                // Any exception is traced as a warning, and the bag is returned as built so far.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
