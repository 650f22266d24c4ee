/*
 * Builds the default property bag for setting an owner from the path, an isFile flag held as a
 * string and the account to make owner. The inherited worker properties follow, with isRead set to
 * false.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemSetOwnerEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemSetOwnerEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to set owner.");
                result.AddOrEdit(folderNameProperty);

                // isFile is declared as a String property rather than Boolean; its description
                // says true selects a file and anything else a folder.
                var isFileProperty = new ActionProperty("isFile", ActionPropertyType.String, false, "If value is true , set owner to file else set owner to folder.");
                result.AddOrEdit(isFileProperty);

                var accountProperty = new ActionProperty("account", ActionPropertyType.String, false, "The account to set owner.");
                result.AddOrEdit(accountProperty);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                // Base properties whose lowercased name is already a key are skipped.
                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }
                var isReadProperty = result.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Any exception is traced as a warning, and the partly built bag is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
