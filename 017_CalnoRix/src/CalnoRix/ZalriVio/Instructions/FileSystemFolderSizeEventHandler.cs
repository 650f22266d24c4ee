/*
 * Builds the default property bag for a folder size query from a size request string, an
 * object-typed response slot and a relativepath entry, then the inherited worker properties.
 * Unlike the copy and delete bags, it sets isRead to true.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemFolderSizeEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemFolderSizeEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("sizeRequestString", ActionPropertyType.String, false, "The folder size request information.");
                result.AddOrEdit(folderNameProperty);

                var objectResponeProperty = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                result.AddOrEdit(objectResponeProperty);

                // relativepath is the only entry here declared with ActionPropertyType.NoType, and
                // unlike the others its name is all lowercase.
                var relativePathProperty = new ActionProperty("relativepath", ActionPropertyType.NoType, false, "Specific path calculate size.");
                result.AddOrEdit(relativePathProperty);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }

                // isRead is set only after the base merge, since this method does not add it
                // itself.
                result.TrySetValue("isRead", true);
            }
            catch (Exception ex)
            {
                // Exceptions are traced as warnings and do not stop the bag from being returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }
    }
}
