/*
 * Builds the default property set for the set-permission file system action: the target path, the
 * permission, a recursion flag, a single account and its sid, multi-account results and a message
 * response object, followed by the shared worker properties. The "objectRespone" key is the one
 * FileSystemWorkerEventHandler.OnMessageReceived reads from incoming messages, and "isRead" is
 * forced to false after the merge.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class FileSystemSetPermissionEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler" />
    public class FileSystemSetPermissionEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemSetPermissionEventHandler"/> class.
        /// </summary>
        public FileSystemSetPermissionEventHandler() : base()
        {

        }

        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.
                ActionProperty Prop = new ActionProperty("path", ActionPropertyType.STRING, false,
                    "The file/folder path to set permission.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("permission", ActionPropertyType.STRING, false, "The permission to set.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("recursive", ActionPropertyType.STRING, false, "If value is true,the permission will be set to all child folders and files.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("account", ActionPropertyType.STRING, false, "The account to set permission.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("accountSid", ActionPropertyType.STRING, false, "The account sid to set permission.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("resultsmultimigrate", ActionPropertyType.MULTIPLE_RESULTS, false, "The accounts to set permission.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("isMulti", ActionPropertyType.MULTIPLE_RESULTS, false, "If value is true, migrate multi accounts, else migrate one account");
                bag.AddOrEdit(Prop);

                // The key is spelled "objectRespone" to match the name OnMessageReceived looks up
                // on incoming messages.
                Prop = new ActionProperty("objectRespone", ActionPropertyType.OBJECT, false, "The copy message response.");
                bag.AddOrEdit(Prop);

                // Own properties go in first so they take precedence: a base property is copied
                // only when no key with its lowercased name is already in the bag. The base here
                // is FileSystemWorkerEventHandler, which contributes opCode, providerhash,
                // requestId, response, messageCode and isRead.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

                // This must run after the merge because isRead exists only once the base
                // properties are added; TrySetValue then overrides the base default for this
                // action.
                bag.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // A failure is only traced as a warning, and the bag is still returned with
                // whatever properties were added before the exception.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", ex.Message));
            }

            return bag;
        }
    }
}
