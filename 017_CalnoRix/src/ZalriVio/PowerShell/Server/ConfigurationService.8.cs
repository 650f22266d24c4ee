/*
 * Turns a follow-up action request into a TriggerActionModel for an incident trigger, and holds
 * two guards used by other parts of ConfigurationService. BuildTriggerActionModel checks the
 * request against rules for its action type and collects name/value properties. It then builds the
 * model from those properties, so any failed check throws before a model exists. For script
 * actions it also calls ValidateScriptAction, which uses GetAutoActionDeclineReason to check the
 * action's latest installed version. CheckConfigureIncidentTriggersPermission and
 * EnsurePublicConfigLoaded throw when the caller lacks the trigger permission or the
 * organization's public configuration is not loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.IO;
using ZalriVio.ConfigurationModels.Models.Design;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ServiceDiscovery.Common;
using Newtonsoft.Json;
using ZalriVio.Configuration.Web;
using ZalriVio.PowerShell.Common.Constants;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Sites;
using ZalriVio.PowerShell.Common.Exceptions;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using FolderTreeSync;
using CloudProbeReportWrapper = ZalriVio.PowerShell.Common.Contract.CloudProbeReport;
using ZalriVio.Configuration.Web.Client;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces.GpuMonitoring;
using CalnoRix.Common;
using EsxMemoryDumpReport = ZalriVio.PowerShell.Common.Contract.Triggers.EsxMemoryDumpReport;
using MailSmtpReport = ZalriVio.PowerShell.Common.Contract.Triggers.MailSmtpReport;
using MemoryDumpReport = ZalriVio.PowerShell.Common.Contract.Triggers.MemoryDumpReport;
using RecordEventLogReport = ZalriVio.PowerShell.Common.Contract.Triggers.RecordEventLogReport;
using RunCustomActionReport = ZalriVio.PowerShell.Common.Contract.Triggers.RunCustomActionReport;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService :
        SecuredBasePowerShellService<IConfigurationService>,
        ICloudConnectionService,
        IPowershellService,
        IEucConnectionService,
        IOrganizationSettingsService,
        ISitesService,
        ITriggerSchedulesService,
        ITriggerTemplatesService,
        IIncidentTriggerService,
        ISharedCredentialaService,
        IExportRuleService,
        IConfigurationService,
        IPermissionsService,
        IBuiltInSyncService,
        IAgentSettingsService,
        IGpuMonitoringService
    {
        #region Dependent actions

        /// <summary>
        /// Builds a trigger action model from the requested follow-up action after validating it
        /// </summary>
        private TriggerActionModel BuildTriggerActionModel(AddTriggerActionRequest dependentAction, eIncidentType triggerType, eEntityType? targetObjectType, Guid? dependentActionGuid = null)
        {
            // A null request yields a null model instead of an exception, so callers must handle a
            // null result.
            if (dependentAction == null)
            {
                return null;
            }

            // The switch and the model constructor both read TriggerActionType.Value, so a missing
            // type is rejected here before either runs.
            if (!dependentAction.TriggerActionType.HasValue)
            {
                throw new ArgumentException("TriggerActionType is required");
            }

            // The properties gathered here become a dictionary keyed by Name, so no case may add
            // the same name twice or ToDictionary will throw. An action type with no case below
            // skips validation and yields a model with no properties.
            var propertyList = new List<TriggerActionPropertyModel>();
            switch (dependentAction.TriggerActionType.Value)
            {
                case eIncidentTaskType.Email:
                {
                    if (dependentAction.CloudEmail == null)
                    {
                        throw new ArgumentException(
                            $"{nameof(AddTriggerActionRequest.CloudEmail)} property cannot be null for {dependentAction.TriggerActionType} trigger action type");
                    }

                    // Email actions are refused for the whole organization until mail is enabled,
                    // whatever addresses are given.
                    if (!OrganizationManagerAdapter.OrganizationManager.IsMailEnable)
                    {
                        throw new ArgumentException("None of the ZalriVio Users have activated their email address. Emails will not be sent until users will activate their registered email address.");
                    }

                    if (string.IsNullOrWhiteSpace(dependentAction.CloudEmail.EmailTo))
                    {
                        throw new ArgumentException("EmailTo is required");
                    }
                    // Splits on every separator in ListSeparators, drops empty and whitespace-only
                    // pieces and trims the rest. An input made only of separators and spaces
                    // therefore becomes an empty list and fails the next check.
                    var emails = dependentAction.CloudEmail.EmailTo.Split(ListSeparators.ToArray(),
                            StringSplitOptions.RemoveEmptyEntries)
                        .Where(email => !string.IsNullOrWhiteSpace(email))
                        .Select(email => email.Trim()).ToList();
                    var memberIds = new List<Guid>();
                    if (!emails.Any()) throw new ArgumentException("EmailTo should contain at least one email");
                    foreach (var email in emails)
                    {
                        // This exact literal stands for all members and maps to a fixed id without
                        // a member lookup. Any other text must match a registered member's email.
                        if (email == "<All Members>")
                        {
                            memberIds.Add(new Guid("BF2681E5-BC28-4E40-8A63-D3D56C3A68E8"));
                        }
                        else if (OrganizationManagerAdapter.OrganizationManager.TryGetMemberIdByEmail(email, out var memberId) && memberId != null)
                        {
                            memberIds.Add((Guid)memberId);
                        }
                        else
                        {
                            throw new ArgumentException($"Member with '{email}' email was not found");
                        }
                    }
                    // Stores member ids, not addresses, joined with ';'. Distinct collapses
                    // duplicates, so listing the same member twice stores one id.
                    propertyList.Add(new TriggerActionPropertyModel(string.Join(";", memberIds.Distinct()), "EmailTo"));
                    break;
                }

                case eIncidentTaskType.DumpToDisk:
                {
                    if (dependentAction.DumpToDisk == null)
                    {
                        throw new ArgumentException(
                            $"{nameof(AddTriggerActionRequest.DumpToDisk)} property cannot be null for {dependentAction.TriggerActionType} trigger action type");
                    }

                    if (string.IsNullOrEmpty(dependentAction.DumpToDisk.LocationPath))
                    {
                        throw new ArgumentException("LocationPath is required");
                    }

                    // Directory.Exists runs on the machine hosting this service, so the path must
                    // exist there when the trigger is saved.
                    if (!Directory.Exists(dependentAction.DumpToDisk.LocationPath))
                    {
                        throw new ArgumentException("LocationPath directory doesn't exist");
                    }

                    propertyList.Add(new TriggerActionPropertyModel(dependentAction.DumpToDisk.LocationPath, "LocationPath"));

                    // Each distinct view type becomes its own property, named by DumpViewTypeNames
                    // and set to "True". Any unmapped type fails the request, and the message
                    // lists the accepted keys.
                    foreach (var dumpViewType in dependentAction.DumpToDisk.Types.Distinct())
                    {
                        if (!TriggerMapper.DumpViewTypeNames.TryGetValue(dumpViewType, out var value))
                        {
                            throw new NotSupportedException($"{dumpViewType} dump view type is not supported. The possible values are {string.Join(", ", TriggerMapper.DumpViewTypeNames.Select(p => p.Key))}");
                        }
                        propertyList.Add(new TriggerActionPropertyModel(true.ToString(), value));
                    }

                    // This check runs after the loop. An empty Types list adds nothing in the loop
                    // and is rejected only here.
                    if (!dependentAction.DumpToDisk.Types.Any())
                    {
                        throw new NotSupportedException($"{"At least one view type should be selected. The possible values are "}{string.Join(", ", TriggerMapper.DumpViewTypeNames.Select(p => p.Key))}");
                    }

                    break;
                }

                case eIncidentTaskType.EventLogEntry:
                {
                    if (dependentAction.RecordEventLog == null)
                    {
                        throw new ArgumentException(
                            $"{nameof(AddTriggerActionRequest.RecordEventLog)} property cannot be null for {dependentAction.TriggerActionType} trigger action type");
                    }
                    // The event type is stored as its integer value. The event id is not taken
                    // from the request but comes from AlertsFactory.
                    propertyList.Add(new TriggerActionPropertyModel(((int)dependentAction.RecordEventLog.EventType).ToString(), "EventType"));
                    propertyList.Add(new TriggerActionPropertyModel(AlertsFactory.Current.GetFollowupActionEventLogId().ToString(), "EventId"));
                    break;
                }

                case eIncidentTaskType.SendSMTP:
                {
                    if (dependentAction.SmtpEmail == null)
                    {
                        throw new ArgumentException
                        (
                            $"{nameof(AddTriggerActionRequest.SmtpEmail)} property cannot be null for {dependentAction.TriggerActionType} trigger action type"
                        );
                    }

                    // SMTP recipients are plain addresses checked only for format by
                    // sxCommonRegex, with no member lookup. This differs from the Email case.
                    if (string.IsNullOrEmpty(dependentAction.SmtpEmail.To)) throw new ArgumentException("To is required");

                    List<string> emails = dependentAction.SmtpEmail.To.Split(ListSeparators.ToArray(), StringSplitOptions.RemoveEmptyEntries)
                        .Where(email => !string.IsNullOrWhiteSpace(email))
                        .Select(email => email.Trim()).ToList();

                    if (!emails.Any()) throw new ArgumentException("To should contain at least one email");

                    foreach (var email in emails)
                    {
                        if (!sxCommonRegex.IsValidEmailAddress(email)) throw new ArgumentException($"'{email}' has invalid email address format");
                    }
                    propertyList.Add(new TriggerActionPropertyModel(string.Join(";", emails.Distinct()), "To"));

                    // CC is optional. When it is empty, the case ends with only the "To" property.
                    if (string.IsNullOrEmpty(dependentAction.SmtpEmail.Cc)) break;
                    var ccEmails = dependentAction.SmtpEmail.Cc.Split(ListSeparators.ToArray(), StringSplitOptions.RemoveEmptyEntries)
                            .Where(email => !string.IsNullOrWhiteSpace(email))
                            .Select(email => email.Trim()).ToList();
                    foreach (var email in ccEmails)
                    {
                        if (!sxCommonRegex.IsValidEmailAddress(email))
                        {
                            throw new ArgumentException($"'{email}' has invalid email address format");
                        }
                    }

                    // A CC made only of separators or whitespace parses to an empty list, and no
                    // "CC" property is added.
                    if (!ccEmails.Any()) break;
                    propertyList.Add(new TriggerActionPropertyModel(string.Join(";", ccEmails.Distinct()), "CC"));
                    break;
                }

                case eIncidentTaskType.RunAction:
                {
                    if (dependentAction.ScriptAction == null)
                    {
                        throw new ArgumentException(
                            $"{nameof(AddTriggerActionRequest.ScriptAction)} property cannot be null for {dependentAction.TriggerActionType} trigger action type");
                    }

                    // An UnauthorizedAccessException from IsAllowCreateAutoAction is replaced with
                    // a message naming the required policy permission. Other exceptions pass
                    // through unchanged.
                    try
                    {
                        IsAllowCreateAutoAction();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        throw new UnauthorizedAccessException("In order to assign an automated follow-up action to an Incident Trigger, you must have the \"Create Automated Actions\" permission in the Security Policy.");
                    }

                    // Either the automated-actions license flag or an active trial period is
                    // enough.
                    if (!(consoleEngine.RestrictionsManager.LicenseInfo.AutomatedActions || consoleEngine.RestrictionsManager.IsInAATrialPeriod))
                    {
                        throw new ArgumentException($"To use automated actions, you must have a special license. To upgrade your license, please contact {ConsoleEdition.GetSalesEmail()}.");
                    }

                    var allActions = consoleEngine.ZalriVioStore.SBACollection;

                    // The store is keyed by the action id's string form, so the Guid is converted
                    // before the lookup.
                    if (!allActions.TryGetValue(dependentAction.ScriptAction.ActionId.ToString(),
                        out var sba)
                    )
                    {
                        throw new ArgumentException(
                            $"Script action with {dependentAction.ScriptAction.ActionId} ID doesn't exist");
                    }

                    // Runs before any script-action property is added, so a rejected action leaves
                    // no partial properties behind.
                    ValidateScriptAction(sba, consoleEngine, triggerType, targetObjectType);

                    propertyList.Add(new TriggerActionPropertyModel(dependentAction.ScriptAction.ActionId.ToString(), "ActionID"));
                    propertyList.Add(new TriggerActionPropertyModel(sba.LatestInstalledVersion.ToString(), "ActionType"));
                    propertyList.Add(new TriggerActionPropertyModel(sba.LatestInstalledVersion.ToString(), "ActionName"));
                    propertyList.Add(new TriggerActionPropertyModel(dependentAction.ScriptAction.SendOutPut.ToString(), "SendOutPut"));
                    propertyList.Add(new TriggerActionPropertyModel(string.Empty, "MailAddress"));
                    // Records the calling Windows account as an NTAccount name. If the identity
                    // has no User, the interpolation produces an empty string.
                    propertyList.Add(new TriggerActionPropertyModel($"{OperationContext.Current.ServiceSecurityContext.WindowsIdentity.User?.Translate(typeof(NTAccount))}", "Modifier"));
                    break;
                }

                case eIncidentTaskType.WebHook:
                {
                    if (dependentAction.WebHook == null)
                    {
                        throw new ArgumentException(
                            $"{nameof(AddTriggerActionRequest.WebHook)} property cannot be null for {dependentAction.TriggerActionType} trigger action type");
                    }

                    // The request's method must have an entry in WebHookMethodNames. The mapped
                    // name, not the raw request value, is what gets stored.
                    if (!TriggerMapper.WebHookMethodNames.TryGetValue(dependentAction.WebHook.WebHookHttpMethod,
                        out var httpMethod))
                    {
                        throw new ArgumentException("WebHookHttpMethod is not supported");
                    }

                    if (string.IsNullOrEmpty(dependentAction.WebHook.WebHookUri)) throw new ArgumentException("WebHookUri is required");

                    // Compares the URI's character count against BufferSizeBytes before any
                    // parsing.
                    if (dependentAction.WebHook.WebHookUri.Length > BufferSizeBytes)
                    {
                        throw new ArgumentException($"{nameof(dependentAction.WebHook.WebHookUri)} length is more than {BufferSizeBytes}");
                    }

                    if (!Uri.TryCreate(dependentAction.WebHook.WebHookUri, UriKind.Absolute, out var uriResult))
                    {
                        throw new ArgumentException("WebHookUri property has invalid URI format");
                    }
                    if ((uriResult.Scheme != Uri.UriSchemeHttp) && (uriResult.Scheme != Uri.UriSchemeHttps))
                    {
                        throw new ArgumentException("WebHookUri property has invalid HTTP URL format");
                    }

                    propertyList.Add(new TriggerActionPropertyModel(httpMethod, "webHookHttpMethod"));
                    propertyList.Add(new TriggerActionPropertyModel(dependentAction.WebHook.WebHookUri, "webHookUri"));
                    break;
                }
            }
            // The name-keyed dictionary feeds both the action name and the display name derived
            // from the type and properties.
            var properties = propertyList.ToDictionary(p => p.Name, TriggerActionPropertyModel.ToTriggerActionProperty);
            var triggerActionName =
                TriggerAction.GetActionName(properties);
            // A supplied dependentActionGuid is kept as the action's id, and otherwise a new Guid
            // is generated. When the request leaves them unset, the object name is added to the
            // subject by default and the trigger name is not.
            var triggerActionModel =
                new TriggerActionModel(triggerActionName,
                    TriggerAction.GetActionNameFromTypeAndProperties(dependentAction.TriggerActionType.Value, properties),
                    dependentActionGuid ?? Guid.NewGuid(), dependentAction.TriggerActionType.Value, false, false,
                    propertyList, TriggerMapper.ToResendBehaviorModel(dependentAction.ResendBehavior),
                    dependentAction.AddObjectNameToSubject ?? true,
                    dependentAction.AddTriggerNameToSubject ?? false,
                    dependentAction.TemplateId);

            return triggerActionModel;
        }

        //Script actions must match the trigger's record type and must not prompt for
        //parameters, a machine or credentials upon execution.
        private static void ValidateScriptAction(SBA sba, paConsoleEngine consoleEngine, eIncidentType triggerType, eEntityType? targetObjectType)
        {
            // The latest installed version supplies both the instruction info for the entity check
            // and the signature check below.
            var sbaVersion = sba.LatestInstalledVersion;
            if (sbaVersion == null) throw new ArgumentException("SBA latest installed version is null");
            var instructionInfo = sbaVersion.CreateInsructionInfo();
            // For custom-reporter record triggers, the trigger type is replaced by the stress type
            // of the target entity type. The entity check then compares against that record's
            // entity instead of the generic reporter type.
            if ((triggerType == eIncidentType.RecordCustomReporter) && targetObjectType.HasValue)
            {
                triggerType = AlertsFactory.RecordToIncidentStressType(targetObjectType.Value);
            }

            // The instruction's AtomicEntity, cast to eEntityType, must be one of the entities
            // that the (possibly replaced) trigger type maps to.
            if (!AlertsFactory.StressTypeToEntity(triggerType).Contains((eEntityType) instructionInfo.AtomicEntity))
            {
                throw new ArgumentException("SBA is not corresponding to the trigger record type");
            }

            var allowedBySba = GetAutoActionDeclineReason(sbaVersion, consoleEngine);
            // Only Allowed passes. Each known decline reason throws its own guidance, and any
            // other value, including NotSet, reaches the default case and throws with the reason's
            // name.
            switch (allowedBySba)
            {
                case AutoActionDeclineReason.Allowed:
                    break;

                case AutoActionDeclineReason.DeclinedBySBASignature:
                    throw new ArgumentException("Interactive Script Actions that prompt for parameters upon execution are not supported as automated actions. To use it for automation anyway, add default values to all parameters.");

                case AutoActionDeclineReason.DeclinedByDefaultComputer:
                    throw new ArgumentException("To automate Script Actions that prompt for machine upon execution you must specify the default machine within the Script Action.");

                case AutoActionDeclineReason.DeclinedByDefaultCred:
                    throw new ArgumentException("To automate Script Actions that prompt for credentials upon execution, you must specify the credentials within the Script Action.");

                default:
                    throw new ArgumentException($"Declined by {allowedBySba} reason");
            }
        }

        /// <summary>
        /// A null version returns NotSet instead of throwing. Through ValidateScriptAction that
        /// branch is never reached, because null was already rejected there.
        /// </summary>
        private static AutoActionDeclineReason GetAutoActionDeclineReason(SBAVersion sbaVersion, paConsoleEngine consoleEngine)
        {
            if (sbaVersion == null) return AutoActionDeclineReason.NotSet;
            return sbaVersion.AllowedBySbaSignature(consoleEngine);
        }

        #endregion

        /// <summary>
        /// Add permission check. Throw UnauthorizedAccessException() if permissions are not satisfied.
        /// </summary>
        private void CheckConfigureIncidentTriggersPermission()
        {
            // The debug lines bracket the check. The success line is written only if no exception
            // was thrown.
            log.Debug($"{nameof(CheckConfigureIncidentTriggersPermission)}: Permissions validation started");
            try
            {
                // The permission is identified by a fixed id string. Only
                // UnauthorizedAccessException is rewrapped with a readable message, and other
                // failures propagate as thrown.
                PermissionChecker.CheckPermission("571F5916-C447-4CFE-8514-35C32C2D05D5");
            }
            catch (UnauthorizedAccessException)
            {
                throw new UnauthorizedAccessException("Your user does not have the \"Configure Incident Triggers\" permission. Set this permission in the security policy in the console and try again");
            }
            log.Debug($"{nameof(CheckConfigureIncidentTriggersPermission)}: Permissions validation succeeded");
        }
        
        /// <summary>
        /// False when the engine has no public configuration object or when that object reports it
        /// has not finished loading.
        /// </summary>
        private bool IsConfigurationReady
        {
            get
            {
                var publicConfiguration = this.consoleEngine.PublicConfiguration;
                if (publicConfiguration == null)
                    return false;

                return publicConfiguration.IsPublicConfigurationLoaded;
            }
        }

        /// <summary>
        /// Validate organization public configuration exists, otherwise throw an exception
        /// </summary>
        private void EnsurePublicConfigLoaded()
        {
            // Call this before any operation that reads the organization's public configuration.
            // It fails fast with InvalidOperationException instead of letting the operation work
            // on a missing configuration.
            if (!IsConfigurationReady)
            {
                throw new InvalidOperationException("Cannot perform operation. Organization public configuration is not loaded.");
            }
        }
    }
}
