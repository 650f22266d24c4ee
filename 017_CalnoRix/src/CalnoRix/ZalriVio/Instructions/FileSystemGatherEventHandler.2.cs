/*
 * Builds the default property bag for the gather action. It holds a gather request, copy
 * information, a response object, and an alternative-credential set of user, password, domain and
 * a flag, followed by worker base entries whose names are still free. It then sets isRead to
 * false. The entries match the distribute handler's, except that the single gather request takes
 * the place of the source and target paths.
 */
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for gather instructions.
    /// </summary>
    public class FileSystemGatherEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemGatherEventHandler"/> class.
        /// </summary>
        public FileSystemGatherEventHandler()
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
                ActionProperty gatherRequest = new ActionProperty("gatherRequest", ActionPropertyType.Text, false, "The gather request information.");
                properties.AddOrEdit(gatherRequest);

                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.Text, false, "The copy information.");
                properties.AddOrEdit(copyInfo);

                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                properties.AddOrEdit(objectRespone);

                ActionProperty altUser = new ActionProperty("altUser", ActionPropertyType.Text, false, "The user name.");
                properties.AddOrEdit(altUser);

                // The password is the only entry here built with true as the third constructor
                // argument.
                ActionProperty altPassword = new ActionProperty("altPassword", ActionPropertyType.Text, true, "The password.");
                properties.AddOrEdit(altPassword);

                ActionProperty altDomain = new ActionProperty("altDomain", ActionPropertyType.Text, false, "The user domain.");
                properties.AddOrEdit(altDomain);

                ActionProperty useAltCredentials = new ActionProperty("useAltCredentials", ActionPropertyType.Number, false, "Set as true.");
                properties.AddOrEdit(useAltCredentials);

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // A base entry is copied in only if its lower-cased name is not already a key, so
                // the seven entries above are never replaced by base ones.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }

                // This is set after the merge because isRead is supplied only by the base bag, not
                // by the entries defined above.
                properties.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Exceptions are traced as warnings and swallowed, so the caller receives whatever
                // was built before the failure.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return properties;
        }
    }
}
