/*
 * Extends the security policy factory with handlers that rebuild security state when the public
 * configuration loads, push a changed screenshot restriction to every folder, computer and the
 * organization settings, reset roles and permissions to defaults, and flush a pending policy
 * update batch. These handlers share the factory's components and fields, such as
 * SecuritySettingsModel and the pending policies update. It also declares two exception types.
 * EvaluationFailedException carries the role, entry and error code of a failed permission check,
 * builds the "Access Denied" text from them, and maps an error code and action to a user-facing
 * failure message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Records.Base;
using ZalriVio.Configuration.Common.Client.Abstractions;
using ZalriVio.Configuration.Common.Client.Abstractions.Models;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVioEvents.Lib;
using LicensingClient.Models;
using LicensingClient.Models.Responses;
using log4net.Util;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using UserManagement.ScreenShotRestrictionLevel;
using Convert = System.Convert;
using CalnoRix.ZalriVio.Client.Entities;
using CalnoRix.Services;
using paClient.Core.Configuration.DataModelAdaptors;
using paClient.Core.Configuration.Models;
using paClient.Core.Helpers;
using paClient.Core.Identities;
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public partial class SecurityPolicyFactory : ISecurityPolicyUIManager
    {
        /// <summary>
        /// Net public manager update 0154 - Handle the PublicConfigurationLoaded Event
        /// </summary>
        public async Task HandlePublicConfigurationLoaded(object oPublicConfiguration)
        {
            // Any exception is logged and swallowed, so awaiting callers never see a failure. A
            // throw partway through leaves the later steps, including the token subscription,
            // unrun for this load.
            try
            {
                // Unload runs first so that settings, permissions and roles are rebuilt for the
                // new configuration rather than layered onto the old state.
                Unload();

                //UM-13201 , IsEvaluateDisable logic should not depend on fail to retrieve inheritance flags/
                bool isEvaluateEnabled = ScreenShotRestrictionEvaluation();
                // The screenshot evaluation result was captured before this call. It is applied
                // only after roles are updated, so IsEvaluateDisable is not set from a half-loaded
                // state.
                await InitSecuritySettings();
                InitSecurityPermissions();

                UpdateSecurityRoles();

                //here it is necessary to update it since the the PublicConfigurationLoaded is getting invoked AFTER LoggedInUser in UM since UM-13201
                IsEvaluateDisable = !isEvaluateEnabled;

                // isLoadPending makes the TokensChanged subscription happen once across repeated
                // configuration loads. Without it, each load would add another handler and
                // OnTokensChanged would run several times per change. Nothing shown here resets
                // the flag.
                if (!isLoadPending)
                {
                    ServiceDirector.GetService<IAccountIdentitiesManager>().TokensChanged += OnTokensChanged;
                    isLoadPending = true;
                }
            }
            catch (Exception ex)
            {
                // The full exception description goes to the trace as an Error event, the only
                // record that the load failed.
                sxTrace.WriteEvent(TraceEventType.Error,
                    string.Format("Unexpected error occurred during security policy handle public configuration loaded.\r\n{0}",
                        sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        /// <summary>
        /// Update the organization settings with the new value 
        /// </summary>
        public async Task ScreenShotEvaluation()
        {
            var publicConfiguration = consoleEngine.PublicConfiguration.PublicConfig;
            var screenShotRestrictionObject = InstructionFactory.CreateFactory().GetStoredObject("screenshotRestrictionObject") as
                ScreenShotRestrictionObject;

            //If general screenshot permission is not decleared, no need to change the configration
            if (!screenShotRestrictionObject.AllowWithoutUserNotification ||
                !screenShotRestrictionObject.AllowWithUserNotification ||
                !screenShotRestrictionObject.AllowWithUserApproval)
            {
                // This branch runs when at least one of the three Allow flags is false; only when
                // all three are true is nothing changed. The restriction is compared as an int, so
                // equal values skip all updates.
                int screenShotRestriction = Convert.ToInt32(screenShotRestrictionObject.Restriction);
                if (SecuritySettingsModel.ScreenShotRestriction != screenShotRestriction)
                {
                    //reset the organization configuration
                    //every folder and computer under current contex
                    var policyUpdateBatch = SecurityPoliciesComponent.InitializeUpdate();
                    // Folders and computers are reset into the same batch, which is submitted once
                    // below.
                    UpdateObjectsScreenShotRestrictionToInherit(publicConfiguration.FolderTree.Folders.Values, screenShotRestrictionObject, policyUpdateBatch);
                    UpdateObjectsScreenShotRestrictionToInherit(publicConfiguration.FolderTree.Computers.Values, screenShotRestrictionObject, policyUpdateBatch);
                    await SecurityPoliciesComponent.SubmitChanges(policyUpdateBatch, true);

                    //update the organization security settings
                    var organizationSettingsUpdate = OrganizationSettingsComponent.InitializeUpdate();
                    // The organization-level value is submitted only after the folder and computer
                    // batch has been awaited. If that submit throws, the organization setting is
                    // left unchanged.
                    organizationSettingsUpdate.UpdateScreenShotRestriction(Convert.ToInt32(screenShotRestrictionObject.Restriction));
                    await OrganizationSettingsComponent.SubmitChanges(organizationSettingsUpdate, true, null);
                }
            }
        }

        public async Task ResetSecurityRoles()
        {
            try
            {
                // The current owner becomes the member handed to the reset update, so the owner
                // keeps a role after defaults are restored.
                var ownerAccount = SecuritySettingsModel.Owner;
                //Mark this update as a reset update
                CalnoRix.Configuration.ConfigurationBaseObject.IgnoreCostumableRules = false;
                // The default permissions below are initialized from the role ids in
                // SecurityRolesComponent.DefaultRoles, after Unload has cleared the securable
                // records.
                SecurityRolesUpdate roleUpdate = SecurityRolesComponent.InitializeUpdate();
                roleUpdate.FormResetUpdate(new RoleMember(ownerAccount.Provider, ownerAccount.DisplayName,
                    ownerAccount.Sid, ownerAccount.DomainName, ownerAccount.MemberType));

                //Clean the unused securable records
                Unload();

                //Reset all permission entries
                SecurityPoliciesComponent.InitializeDefaultPermissions(Scheme,
                    SecurityRolesComponent.DefaultRoles.Select(item => item.RoleId).ToList());

                // Both tasks start when the list is built and run concurrently. If either throws,
                // the awaited WhenAll rethrows one of the exceptions, which is then logged below
                // and not passed to the caller.
                await Task.WhenAll(new List<Task>
                {
                    SecurityRolesComponent.SubmitChanges(roleUpdate, null),
                    SecurityPoliciesComponent.ResetAllPermissions()
                });
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error,
                    string.Format("Unexpected error occurred during reset security policy roles.\r\nError: {0}",
                        sxDebug.GetRecursiveException(ex)));
            }
        }

        //Flush the pending security policies update
        public async Task SubmitLastSecurityUpdateBatch(
            CancellationToken oCancellationToken = default(CancellationToken))
        {
            // This is to avoid calling SecurityPoliciesComponent.SubmitChanges without any update, which will trigger a PublicConfigurationLoaded event afterwards
            if (null != repositoryRecord)
            {
                await SecurityPoliciesComponent.SubmitChanges(SecurityPoliciesUpdate);
                // The pending update is cleared only after the submit completes. If SubmitChanges
                // throws, policiesUpdate stays set.
                policiesUpdate = null;
            }
        }
    }

    /// <summary>
    /// Thrown for failures reading a directory-services user. It has the three usual constructors
    /// and adds no data.
    /// </summary>
    public class GetDSUserFailedException : Exception
    {
        public GetDSUserFailedException()
        { }

        public GetDSUserFailedException(string message)
            : base(message)
        {
        }

        public GetDSUserFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Describes a denied or failed permission evaluation. Its message is normally built by
    /// CreateInstance or BuildErrorMessage.
    /// </summary>
    [Serializable]
    public class EvaluationFailedException : Exception
    {
        public EvaluationFailedException()
        { }

        /// <summary>
        /// Only the titles are set here; Message stays the base default, and ErrorCode is left at
        /// 0, which equals EvaluationFailed.
        /// </summary>
        public EvaluationFailedException(string roleTitle, string entryTitle)
        {
            RoleTitle = roleTitle;
            EntryTitle = entryTitle;
        }

        public EvaluationFailedException(string message)
            : base(message)
        {
        }

        public EvaluationFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected EvaluationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public string RoleTitle { get; set; }
        public string EntryTitle { get; set; }

        public string EntryId { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// These are the codes GetFailureMessage understands. Because an int defaults to 0, an
        /// exception whose ErrorCode was never set reads as EvaluationFailed.
        /// </summary>
        public const int EvaluationFailed = 0;
        public const int RecordNotFound = 1;

        public PermissionRoleState PermissionRoleState { get; set; }

        /// <summary>
        /// Builds the standard denial message from both titles and marks the code as
        /// EvaluationFailed.
        /// </summary>
        public static EvaluationFailedException CreateInstance(string roleTitle, string entryTitle, PermissionRoleState permissionRoleState = default(PermissionRoleState))
        {
            return new EvaluationFailedException(BuildErrorMessage(roleTitle, entryTitle))
            {
                ErrorCode = EvaluationFailed,
                PermissionRoleState = permissionRoleState
            };
        }

        /// <summary>
        /// Example: roleTitle "Viewers" and entryTitle "ConnectComputer" give "Access
        /// Denied!\r\nInsufficient permissions to perform the following action:\r\n\r\n'Connect
        /// Machine'\r\n\r\nPermission denied by membership in role Viewers.\r\n" followed by the
        /// contact line. With both titles empty, the result is "Access Denied!\r\nInsufficient
        /// permissions.\r\n" plus the contact line.
        /// </summary>
        public static String BuildErrorMessage(string roleTitle, string entryTitle)
        {
            StringBuilder exceptionMessageBulder = new StringBuilder();

            exceptionMessageBulder.Append("Access Denied!\r\nInsufficient permissions");

            if (!String.IsNullOrEmpty(entryTitle))
            {
                exceptionMessageBulder.AppendFormat(" to perform the following action:\r\n\r\n'{0}'\r\n\r\n", FixPermissionTitle(entryTitle));
            }
            else
            {
                exceptionMessageBulder.Append(".\r\n");
            }

            if (!String.IsNullOrEmpty(roleTitle))
            {
                exceptionMessageBulder.AppendFormat("Permission denied by membership in role {0}.\r\n", roleTitle);
            }

            exceptionMessageBulder.Append("Please contact your configuration owner/s to obtain the necessary permissions.\r\n");

            return exceptionMessageBulder.ToString();
        }

        /// <summary>
        /// Turns a PascalCase permission name into words. "ConnectComputer" first becomes
        /// "ConnectMachine" and then "Connect Machine".
        /// </summary>
        private static string FixPermissionTitle(string entryTitle)
        {
            if (entryTitle.IndexOf("Computer") >= 0)
            {
                entryTitle = entryTitle.Replace("Computer", "Machine");
            }

            if (entryTitle == null) return null;
            // Strings of one character are returned as they are, since there is no later letter to
            // split on.
            if (entryTitle.Length < 2) return entryTitle;

            string targetString = entryTitle.Substring(0, 1);
            // A space is added before every uppercase letter after the first, so runs of capitals
            // split apart: "ABC" becomes "A B C".
            for (int i = 1; i < entryTitle.Length; i++)
            {
                if (Char.IsUpper(entryTitle[i]))
                {
                    targetString += " ";
                }
                targetString += entryTitle[i];
            }

            return targetString;
        }

        /// <summary>
        /// Any code other than EvaluationFailed or RecordNotFound returns "Unknown evaluation
        /// error". EvaluationFailed gives the generic denial text with no role or action.
        /// </summary>
        public static string GetFailureMessage(int errorCode, CalnoRix.ZalriVio.Instructions.paAction oAction)
        {
            string failureMessage = "Unknown evaluation error";
            switch (errorCode)
            {
                case EvaluationFailed:
                    failureMessage = BuildErrorMessage(string.Empty, string.Empty);
                    break;
                case RecordNotFound:
                    // For RecordNotFound, the message depends on the kind of entity the action's
                    // instruction works on. That kind is looked up through the instruction factory
                    // by InstructionId.
                    var iInstruction = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetInstruction(oAction.InstructionId);
                    switch ((ZalriVio.eEntityType)iInstruction.AtomicEntity)
                    {
                        case ZalriVio.eEntityType.Folder:
                            failureMessage = string.Format(
                                "The folder you are trying to access no longer exists or is in a state that does not permit access.");
                            break;
                        case ZalriVio.eEntityType.Machine:
                            failureMessage = string.Format(
                                "The machine you are trying to access no longer exists or is in a state that does not permit access.");
                            break;
                        case ZalriVio.eEntityType.Session:
                            failureMessage = string.Format(
                                "The user session you are trying to access no longer exists or is in a state that does not permit access.\r\nPlease try again when this session is active.");
                            break;
                        case ZalriVio.eEntityType.Process:
                            failureMessage = string.Format(
                                "The process you are trying to access no longer exists or is in a state that does not permit access.\r\nPlease try again when this process is running.");
                            break;
                        // Entity types without their own wording, for example any type other than
                        // folder, machine, session or process, fall back to this generic text.
                        default:
                            failureMessage = "Failed retrieve securable record.";
                            break;
                    }
                    break;
            }
            return failureMessage;
        }
    }
}
