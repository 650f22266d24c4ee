/*
 * Pushes a stored screenshot restriction choice into the security policies and the organization
 * settings. The restriction object is read from the instruction factory's store. Nothing happens
 * when all three allow options are set, or when the level already matches the security settings
 * model. Otherwise the folders and computers of the folder tree are updated in one security policy
 * batch and submitted, and only after that is the organization setting updated and submitted in a
 * batch of its own.
 */
using ZalriVio.Common.Enums.SecurityPolicy;
using ZalriVio.Common.Parameters;
using ZalriVio.ConfigurationModels.Models.ScreenSnapShotRestrictionModels;
using ZalriVio.ConfigurationModels.Models.SecurityPolicyModels;
using ZalriVio.ConfigurationModels.Models.SecurityPolicyModels.ControlsModels;
using ZalriVio.UserManagement.Contracts.Base.Models;
using ZalriVio.UserManagement.Contracts.Base.Models.Policy;
using LibUserManagement.Models;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.Engine;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.UI.RunActions;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Engine;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.ServiceInterfaces.ARM;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.UI;
using CalnoRix.ZalriVio.UI.Auditing;
using CalnoRix.ZalriVio.UI.OrganizationTree;
using CalnoRix.ZalriVio.UI.Settings;
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization.Json;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using UserManagement;


namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public partial class SecurityPolicyFactory : ISecurityPolicyUIManager
    {
        private async Task UpdateScreenShortRestriction()
        {
            var cc = engine.PublicConfiguration.PublicConfig;
            var screenShotRestrictionObject = InstructionFactory.CreateFactory().GetStoredObject("screenshotRestrictionObject") as ScreenShotRestrictionLevel.ScreenShotRestrictionObject;

            // All three allow flags set means the method stops here, so no policy or setting is
            // touched.
            if (screenShotRestrictionObject.AllowWithoutUserNotification && screenShotRestrictionObject.AllowWithUserNotification && screenShotRestrictionObject.AllowWithUserApproval)
                return;

            int screenShotRestrictionLevel = Convert.ToInt32(screenShotRestrictionObject.Restriction);
            // Comparing against the level already in the model skips both submissions when the
            // value has not changed.
            if (SecuritySettingsModel.ScreenShotRestriction != screenShotRestrictionLevel)
            {
                SecurityPoliciesUpdateBatch securityPolicyBatch = securityPoliciesComponent.InitializeUpdate();
                // Folders and computers are written into the same batch, so they are submitted
                // together in the single call below.
                UpdateScreenShortRestriction(cc.FolderTree.Folders.Values, screenShotRestrictionObject, securityPolicyBatch);
                UpdateScreenShortRestriction(cc.FolderTree.Computers.Values, screenShotRestrictionObject, securityPolicyBatch);
                await securityPoliciesComponent.SubmitChanges(securityPolicyBatch);

                // The organization setting is written only after the policy batch is awaited, so
                // if that submission throws, the organization setting stays unchanged.
                var organizationSettingsUpdate = OrganizationSettingsComponent.InitializeUpdate();
                organizationSettingsUpdate.UpdateScreenShotRestriction(Convert.ToInt32(screenShotRestrictionObject.Restriction));
                await OrganizationSettingsComponent.SubmitChanges(organizationSettingsUpdate);
            }
        }
    }
}
