/*
 * Builds the default property bag for a folders request from a single foldersRequest string plus
 * the inherited worker properties, and sets isRead to true.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemGetFoldersEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemGetFoldersEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var foldersRequestProperty = new ActionProperty("foldersRequest", ActionPropertyType.String, false, "The folders request.");
                result.AddOrEdit(foldersRequestProperty);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                // Copies the base properties in, skipping those whose lowercased name already
                // exists, so foldersRequest keeps its definition.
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
                // Errors are only traced, and the caller gets back whatever the bag held when the
                // exception occurred.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
