/*
 * Builds the default property bag for setting attributes from a path string and a string of
 * attributes to set, then the inherited worker properties, with isRead set to false.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemSetAttributesEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemSetAttributesEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to set attributes.");
                result.AddOrEdit(folderNameProperty);

                var fileProperty = new ActionProperty("attributes", ActionPropertyType.String, false, "The attributes to set.");
                result.AddOrEdit(fileProperty);


                // Base properties come after path and attributes, and any whose lowercased name is
                // already a key are left out.
                var baseProperties = base.CreateDefaultActionPropertyBag();

                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }

                // isRead comes from the merged base properties, since it is not added in this
                // method.
                var isReadProperty = result.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Exceptions are traced, not thrown.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
