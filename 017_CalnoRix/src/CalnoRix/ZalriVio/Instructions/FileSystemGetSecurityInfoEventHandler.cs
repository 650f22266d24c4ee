/*
 * Builds the default property bag for a security information query from a path string and the
 * inherited worker properties, with isRead set to true. The bag has the same shape as the
 * show-properties handler's, including the path description.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemGetSecurityInfoEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemGetSecurityInfoEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to show its properties.");
                result.AddOrEdit(folderNameProperty);


                // The base bag is merged after the path entry, so a same-named base property does
                // not replace it.
                var baseProperties = base.CreateDefaultActionPropertyBag();

                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }

                var isReadProperty = result.TrySetValue("isRead", true);
            }
            catch (Exception ex)
            {
                // Exceptions are traced as warnings, and the bag is returned regardless.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
