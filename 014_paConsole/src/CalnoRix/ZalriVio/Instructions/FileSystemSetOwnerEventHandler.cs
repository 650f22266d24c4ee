/*
 * Defines the default properties of a file system set-owner action: the target path, whether the
 * target is a file, and the new owner account. Base defaults with names not already present are
 * then merged in, and "isRead" is set to false.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    using System.Diagnostics;

    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.General;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records;

    /// <summary>
    /// Loader handler for file system set Owner
    /// </summary> 
    public class FileSystemSetOwnerEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Create new instance of FileSystemSetOwnerEventHandler
        /// </summary>
        public FileSystemSetOwnerEventHandler() : base()
        {
        }

        /// <summary>
        /// Create default property bag
        /// </summary>
        /// <returns>Return new created property bag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The own properties go in before the base merge, so on a lower-cased name clash with
            // a base default this handler's definitions stay.
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oPropertyPath = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to set owner.");
                oBag.AddOrEdit(oPropertyPath);

                // Declared as a string, not a boolean. Per its description, the text "true"
                // selects a file owner, and any other value a folder.
                ActionProperty oPropertyIsFile = new ActionProperty("isFile", ActionPropertyType.String, false, "If value is true , set owner to file else set owner to folder.");
                oBag.AddOrEdit(oPropertyIsFile);

                ActionProperty oPropertyAccount = new ActionProperty("account", ActionPropertyType.String, false, "The account to set owner.");
                oBag.AddOrEdit(oPropertyAccount);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oBag.AddOrEdit(oProp);
                    }
                }

                // Set after the merge since "isRead" is not declared in this method, and false
                // marks changing an owner as not a read.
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
