/*
 * Builds the default property bag for a gather action. It holds a gather request string, copy
 * information, an object-typed response slot and alternate credentials: user, password, domain and
 * a useAltCredentials Boolean. The inherited worker properties follow without replacing keys
 * already added, and isRead is set to false. It mirrors the distribute bag, except that one
 * request string takes the place of the source and target paths.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemGatherEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemGatherEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var result = new ActionPropertyBag();

            try
            {
                var folderNameProperty = new ActionProperty("gatherRequest", ActionPropertyType.String, false, "The gather request information.");
                result.AddOrEdit(folderNameProperty);

                var copyInfoProperty = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                result.AddOrEdit(copyInfoProperty);

                var objectResponeProperty = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                result.AddOrEdit(objectResponeProperty);

                var userNameProperty = new ActionProperty("altUser", ActionPropertyType.String, false, "The user name.");
                result.AddOrEdit(userNameProperty);

                // Unlike its neighbours, the password property passes true as the third
                // constructor argument.
                var passwordProp = new ActionProperty("altPassword", ActionPropertyType.String, true, "The password.");
                result.AddOrEdit(passwordProp);

                var domainProperty = new ActionProperty("altDomain", ActionPropertyType.String, false, "The user domain.");
                result.AddOrEdit(domainProperty);

                var useAltCredentialsProp = new ActionProperty("useAltCredentials", ActionPropertyType.Boolean, false, "Set as true.");
                result.AddOrEdit(useAltCredentialsProp);

                var baseProperties = base.CreateDefaultActionPropertyBag();

                // A base property is added only when its lowercased name is not already present.
                foreach (var prop in baseProperties.Values)
                {
                    if (!result.ContainsKey(prop.Name.ToLower()))
                    {
                        result.AddOrEdit(prop);
                    }
                }

                result.TrySetValue("isRead", false);
            }
            catch (Exception ex)
            {
                // Any exception is traced as a warning, and the bag is returned with whatever was
                // added before it.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", ex.Message));
            }
            return result;
        }
    }
}
