/*
 * Builds the default property bag for setting a permission. It holds path, permission and
 * recursive strings, the account both as a name and as a SID, an integer resultsmultimigrate
 * entry, an integer isMulti flag and an object-typed response slot. The inherited worker
 * properties are merged after these without replacing any key already added, and isRead is set to
 * false. Any exception is traced as a warning, and the bag is returned as built so far.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemSetPermissionEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemSetPermissionEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var pathProperty = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to set permission.");
                result.AddOrEdit(pathProperty);

                var permissionProperty = new ActionProperty("permission", ActionPropertyType.String, false, "The permission to set.");
                result.AddOrEdit(permissionProperty);

                // recursive is a String property; its description says true applies the permission
                // to all child folders and files.
                var recursiveProperty = new ActionProperty("recursive", ActionPropertyType.String, false, "If value is true,the permission will be set to all child folders and files.");
                result.AddOrEdit(recursiveProperty);

                var accountProperty = new ActionProperty("account", ActionPropertyType.String, false, "The account to set permission.");
                result.AddOrEdit(accountProperty);

                var accountSidProperty = new ActionProperty("accountSid", ActionPropertyType.String, false, "The account sid to set permission.");
                result.AddOrEdit(accountSidProperty);

                // resultsmultimigrate and isMulti are both typed Integer, and the description of
                // isMulti chooses between one account and many.
                var accountSidsProperty = new ActionProperty("resultsmultimigrate", ActionPropertyType.Integer, false, "The accounts to set permission.");
                result.AddOrEdit(accountSidsProperty);

                var isMultiProperty = new ActionProperty("isMulti", ActionPropertyType.Integer, false, "If value is true, migrate multi accounts, else migrate one account");
                result.AddOrEdit(isMultiProperty);

                var objectResponeProperty = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                result.AddOrEdit(objectResponeProperty);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                // Only base properties whose lowercased name is not already a key are copied in.
                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }
                // This is set after the merge because isRead is not among the entries added above.
                var isReadProperty = result.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }
            return result;
        }

    }
}
