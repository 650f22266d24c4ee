/*
 * Builds the default property bag for the distribute action. It holds an absolute source path, a
 * relative target path, copy information, a response object, and an alternative-credential set of
 * user, password, domain and a flag. Entries from the worker base bag are merged in afterwards
 * only where their names are free. isRead is then set to false, so the action is flagged as not a
 * read.
 */
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for distribute instructions.
    /// </summary>
    public class FileSystemDistributeEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemDistributeEventHandler"/> class.
        /// </summary>
        public FileSystemDistributeEventHandler()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // basic properties
                ActionProperty sourcePath = new ActionProperty("absoluteSourcePath", ActionPropertyType.Text, false, "The folder/file name to distribute.");
                properties.AddOrEdit(sourcePath);

                ActionProperty targetPath = new ActionProperty("relativeTargetPath", ActionPropertyType.Text, false, "The folder/file name target to distribute.");
                properties.AddOrEdit(targetPath);

                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.Text, false, "The copy information.");
                properties.AddOrEdit(copyInfo);

                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                properties.AddOrEdit(objectRespone);

                ActionProperty altUser = new ActionProperty("altUser", ActionPropertyType.Text, false, "The user name.");
                properties.AddOrEdit(altUser);

                // Unlike the other entries, the password is created with true as the third
                // constructor argument, while the credential user and domain pass false.
                ActionProperty altPassword = new ActionProperty("altPassword", ActionPropertyType.Text, true, "The password.");
                properties.AddOrEdit(altPassword);

                ActionProperty altDomain = new ActionProperty("altDomain", ActionPropertyType.Text, false, "The user domain.");
                properties.AddOrEdit(altDomain);

                ActionProperty useAltCredentials = new ActionProperty("useAltCredentials", ActionPropertyType.Number, false, "Set as true.");
                properties.AddOrEdit(useAltCredentials);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // A base entry is added only when its lower-cased name is not already a key, so
                // the eight entries above take priority over base ones of the same name.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                // isRead is not defined above, so it can only come from the base bag, which is why
                // it is set only after the merge.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Errors are traced as warnings and not rethrown, and whatever entries were added
                // before the failure are still returned.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            // The result is never null, even when construction fails part way.
            return properties;
        }
    }
}
