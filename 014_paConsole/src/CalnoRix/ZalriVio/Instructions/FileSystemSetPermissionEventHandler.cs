/*
 * Defines the default properties of a file system set-permission action: path, permission,
 * recursion flag, account and account SID. It also declares a single or multiple account mode
 * ("isMulti" with "resultsmultimigrate") and the "objectRespone" flag. Base defaults with names
 * not already present are merged in, and the action is marked as not a read.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    using System.Diagnostics;

    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.General;

    /// <summary>
    /// Loader handler for file system set Permission
    /// </summary> 
    public class FileSystemSetPermissionEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Create new instance of FileSystemSetPermissionEventHandler
        /// </summary>
        public FileSystemSetPermissionEventHandler()
        {
        }

        /// <summary>
        /// Create default property bag
        /// </summary>
        /// <returns>Return new created property bag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The own properties go in before the base merge, so on a lower-cased name clash with
            // a base default this handler's definitions are kept.
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oProperty = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to set permission.");
                oBag.AddOrEdit(oProperty);

                ActionProperty oPropertypermission = new ActionProperty("permission", ActionPropertyType.String, false, "The permission to set.");
                oBag.AddOrEdit(oPropertypermission);

                // A string rather than a boolean. Per its description, "true" applies the
                // permission to all child folders and files.
                ActionProperty oPropertyrecursive = new ActionProperty("recursive", ActionPropertyType.String, false, "If value is true,the permission will be set to all child folders and files.");
                oBag.AddOrEdit(oPropertyrecursive);
                                
                ActionProperty oAccopuntProperty = new ActionProperty("account", ActionPropertyType.String, false, "The account to set permission.");
                oBag.AddOrEdit(oAccopuntProperty);

                ActionProperty oSidProperty = new ActionProperty("accountSid", ActionPropertyType.String, false, "The account sid to set permission.");
                oBag.AddOrEdit(oSidProperty);
              
                // Both this and "isMulti" are Boolean typed. "isMulti" true selects the
                // multiple-account path, otherwise one account is used.
                ActionProperty oResultstProperty = new ActionProperty("resultsmultimigrate", ActionPropertyType.Boolean, false, "The accounts to set permission.");
                oBag.AddOrEdit(oResultstProperty);

                ActionProperty orespon = new ActionProperty("isMulti", ActionPropertyType.Boolean, false, "If value is true, migrate multi accounts, else migrate one account");
                oBag.AddOrEdit(orespon);

                // Unlike the two properties above, this flag uses BooleanAsText, so its value is
                // carried as text.
                ActionProperty oMessageresponse = new ActionProperty("objectRespone", ActionPropertyType.BooleanAsText, false, "The copy message response.");
                oBag.AddOrEdit(oMessageresponse);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oBag.AddOrEdit(oProp);
                    }
                }

                // Set after the merge since "isRead" is not declared in this method, and false
                // marks changing permissions as not a read.
                oBag.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Failures are traced as warnings and the partly built bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }

            return oBag;
        }
    }
}
