/*
 * Builds and validates follow-up actions for incident triggers, and answers trigger-related
 * queries for the PowerShell configuration service. CreateTriggerActionModel turns a request into
 * a TriggerActionModel. It checks the part of the request that matches the action type and
 * collects named string properties, which also feed the derived action names. Script actions go
 * through ValidateSBAExtended, which checks the script's entity against the trigger record type
 * and asks GetAutoActionDeclineReason whether the script can run unattended. GetTriggerScripts and
 * ConvertCuTriggerFilterToObject first pass the permission check in
 * IsAllowConfigureIncidentTriggers, and GetTriggerScripts also requires the public configuration
 * to be loaded. CheckTriggerScripts looks up the script actions a common trigger refers to in the
 * shared store, and uses GetSBABaseName to name a missing one without its version suffix.
 */
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Configuration;
using ZalriVio.Configuration.Contracts.Constants;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.TriggerFilterParser;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ZalriVio.PowerShell.Server.Exporters;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Conversion;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Store;
using CalnoRix.General;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Returns null for a null request. Otherwise the first failed check throws, or each check
        /// passes and the type's properties are collected. A type outside the switch cases adds no
        /// properties and still yields a model. When actionId is null a new GUID is created, so a
        /// caller can keep an existing id by passing it.
        /// </summary>
        private TriggerActionModel CreateTriggerActionModel(AddTriggerActionRequest triggerAction, eIncidentType recordType,
            eEntityType? recordKind, Guid? actionId = null)
        {
            if (triggerAction == null)
            {
                return null;
            }

            // TriggerActionType is nullable and is read later through .Value, so it must be set
            // before anything else runs.
            if (triggerAction.TriggerActionType == null)
            {
                throw new ArgumentException("TriggerActionType is required");
            }

            // Pairs are collected in insertion order. Their names must be unique, because the list
            // is later turned into a dictionary keyed by name, where a repeated name would throw.
            var dalProperties = new List<TriggerActionPropertyModel>();

            switch (triggerAction.TriggerActionType)
            {
                case eIncidentTaskType.Email:
                    if (triggerAction.CloudEmail == null)
                    {
                        throw new ArgumentException($"{nameof(AddTriggerActionRequest.CloudEmail)} property cannot be null for {triggerAction.TriggerActionType} trigger action type");
                    }

                    // This is checked before any address is parsed, so while mail is disabled even
                    // a correct request fails.
                    if (!OrganizationManagerAdapter.OrganizationManager.IsMailEnable)
                    {
                        throw new ArgumentException("None of the ZalriVio Users have activated their email address. Emails will not be sent until users will activate their registered email address.");
                    }

                    if (string.IsNullOrWhiteSpace(triggerAction.CloudEmail.EmailTo))
                    {
                        throw new ArgumentException("EmailTo is required");
                    }

                    var emails = triggerAction.CloudEmail
                        .EmailTo.Split(EmailSeparators.ToArray(), StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrEmpty(s.Trim())).Select(e => e.Trim())
                        .ToList();

                    var memberIds = new List<Guid>();

                    if (!emails.Any())
                    {
                        throw new ArgumentException("EmailTo should contain at least one email");
                    }

                    foreach (var email in emails)
                    {
                        // The literal token must match exactly after trimming. A fixed GUID is
                        // stored in its place, and no member lookup is done.
                        if (email == "<All Members>")
                        {
                            memberIds.Add(new Guid("BF2681E5-BC28-4E40-8A63-D3D56C3A68E8"));
                            continue;
                        }

                        // Each address must resolve to a member id. The first unknown address
                        // aborts the whole request, so a partly valid list is never stored.
                        if (OrganizationManagerAdapter.OrganizationManager.TryGetMemberIdByEmail(email, out var memberId)
                            && memberId.HasValue)
                        {
                            memberIds.Add(memberId.Value);
                            continue;
                        }

                        throw new ArgumentException($"Member with '{email}' email was not found");
                    }

                    // Member ids are stored rather than addresses, joined with ";" after
                    // duplicates are removed. Two addresses listed for the same member end up as
                    // one id.
                    dalProperties.Add(new TriggerActionPropertyModel(string.Join(";", memberIds.Distinct()), "EmailTo"));
                    break;
                case eIncidentTaskType.DumpToDisk:
                    if (triggerAction.DumpToDisk == null)
                    {
                        throw new ArgumentException($"{nameof(AddTriggerActionRequest.DumpToDisk)} property cannot be null for {triggerAction.TriggerActionType} trigger action type");
                    }

                    if(string.IsNullOrEmpty(triggerAction.DumpToDisk.LocationPath))
                    {
                        throw new ArgumentException($"LocationPath is required");
                    }

                    // The directory is checked on the machine running this service at the time of
                    // the request.
                    if (!Directory.Exists(triggerAction.DumpToDisk.LocationPath))
                    {
                        throw new ArgumentException($"LocationPath directory doesn't exist");
                    }

                    dalProperties.Add(new TriggerActionPropertyModel(triggerAction.DumpToDisk.LocationPath, "LocationPath"));

                    string viewTypeName;
                    // Duplicate view types are skipped. Each supported type adds a property named
                    // by its mapped view name, with the value "True".
                    foreach(var viewType in triggerAction.DumpToDisk.Types.Distinct())
                    {
                        if (!ConfigurationConstants.DumpViewTypeMapping.TryGetValue(viewType, out viewTypeName))
                        {
                            throw new NotSupportedException($"{viewType} dump view type is not supported. The possible values are {string.Join(", ", ConfigurationConstants.DumpViewTypeMapping.Select(m => m.Key))}");
                        }

                        dalProperties.Add(new TriggerActionPropertyModel(true.ToString(), viewTypeName));
                    }

                    // An empty Types list leaves the case through the exception below, so the
                    // LocationPath property added above never reaches a model.
                    if (triggerAction.DumpToDisk.Types.Any())
                    {
                        break;
                    }

                    throw new NotSupportedException($"At least one view type should be selected. The possible values are {string.Join(", ", ConfigurationConstants.DumpViewTypeMapping.Select(m => m.Key))}");
                case eIncidentTaskType.RecordEventLog:
                    if (triggerAction.RecordEventLog == null)
                    {
                        throw new ArgumentException($"{nameof(AddTriggerActionRequest.RecordEventLog)} property cannot be null for {triggerAction.TriggerActionType} trigger action type");
                    }
                    // The event type is stored as its integer value. The event id comes from
                    // AlertsFactory, not from the request.
                    dalProperties.Add(new TriggerActionPropertyModel(((int)triggerAction.RecordEventLog.EventType).ToString(), "EventType"));
                    dalProperties.Add(new TriggerActionPropertyModel(AlertsFactory.Current.GetFollowupActionEventLogId().ToString(), "EventId"));
                    break;
                case eIncidentTaskType.SmtpEmail:
                    if (triggerAction.SmtpEmail == null)
                    {
                        throw new ArgumentException($"{nameof(AddTriggerActionRequest.SmtpEmail)} property cannot be null for {triggerAction.TriggerActionType} trigger action type");
                    }

                    if (string.IsNullOrEmpty(triggerAction.SmtpEmail.To))
                    {
                        throw new ArgumentException($"To is required");
                    }

                    // Uses the same splitting as the Email case, but addresses are kept as text
                    // and only their format is checked; no member lookup is done.
                    var toEmails = triggerAction.SmtpEmail.To.Split(EmailSeparators.ToArray(), StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrEmpty(s.Trim())).Select(e => e.Trim()).ToList();
                    if (!toEmails.Any())
                    {
                        throw new ArgumentException($"To should contain at least one email");
                    }

                    foreach (var email in toEmails)
                    {
                        if (!sxCommonRegex.IsValidEmailAddress(email))
                        {
                            throw new ArgumentException($"'{email}' has invalid email address format");
                        }
                    }

                    dalProperties.Add(new TriggerActionPropertyModel(string.Join(";", toEmails.Distinct()), "To"));

                    // CC is optional. An empty or separator-only value adds no CC property, while
                    // a present but malformed address still fails the request.
                    if (!string.IsNullOrEmpty(triggerAction.SmtpEmail.Cc))
                    {
                        var ccEmails = triggerAction.SmtpEmail.Cc.Split(EmailSeparators.ToArray(), StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrEmpty(s.Trim())).Select(e => e.Trim()).ToList();
                        foreach (var email in ccEmails)
                        {
                            if (!sxCommonRegex.IsValidEmailAddress(email))
                            {
                                throw new ArgumentException($"'{email}' has invalid email address format");
                            }
                        }

                        if (ccEmails.Any())
                        {
                            dalProperties.Add(new TriggerActionPropertyModel(string.Join(";", ccEmails.Distinct()), "CC"));
                        }
                    }

                    break;
                case eIncidentTaskType.ConsoleSBA:
                    if (triggerAction.ScriptAction == null)
                    {
                        throw new ArgumentException($"{nameof(AddTriggerActionRequest.ScriptAction)} property cannot be null for {triggerAction.TriggerActionType} trigger action type");
                    }

                    // A permission failure is rethrown with a message naming the required security
                    // policy permission. Other exception types pass through unchanged.
                    try
                    {
                        this.IsAllowCreateAutoAction();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        throw new UnauthorizedAccessException("In order to assign an automated follow-up action to an Incident Trigger, you must have the \"Create Automated Actions\" permission in the Security Policy.");
                    }

                    // Either the licence flag or the trial period is enough to pass.
                    if (!NativeBase.RestrictionsManager.LicenseInfo.AutomatedActions && !NativeBase.RestrictionsManager.IsInAATrialPeriod)
                    {
                        throw new ArgumentException($"To use automated actions, you must have a special license. To upgrade your license, please contact {ConsoleEdition.GetSalesEmail()}.");
                    }

                    // The store is keyed by the string form of the action id.
                    if(!NativeBase.ZalriVioStore.SBACollection.TryGetValue(triggerAction.ScriptAction.ActionId.ToString(), out SBA sba))
                    {
                        throw new ArgumentException($"Script action with {triggerAction.ScriptAction.ActionId} ID doesn't exist");
                    }

                    // Validation runs before any script property is added.
                    ValidateSBAExtended(sba, NativeBase, recordType, recordKind);

                    dalProperties.Add(new TriggerActionPropertyModel(triggerAction.ScriptAction.ActionId.ToString(), "ActionID"));
                    dalProperties.Add(new TriggerActionPropertyModel(sba.LatestInstalledVersion.ToString(), "ActionType"));
                    dalProperties.Add(new TriggerActionPropertyModel(sba.LatestInstalledVersion.ToString(), "ActionName"));
                    dalProperties.Add(new TriggerActionPropertyModel(triggerAction.ScriptAction.SendOutPut.ToString(), "SendOutPut"));
                    dalProperties.Add(new TriggerActionPropertyModel(string.Empty, "MailAddress"));
                    // Records the caller's Windows account name. If the identity has no user SID,
                    // the null-conditional call yields null and the interpolation gives an empty
                    // string.
                    dalProperties.Add(new TriggerActionPropertyModel($"{ServiceSecurityContext.Current.WindowsIdentity.User?.Translate(typeof(System.Security.Principal.NTAccount))}", "Modifier"));

                    break;
                case eIncidentTaskType.Webhook:
                    if (triggerAction.WebHook == null)
                    {
                        throw new ArgumentException($"{nameof(AddTriggerActionRequest.WebHook)} property cannot be null for {triggerAction.TriggerActionType} trigger action type");
                    }

                    // The HTTP method is checked first, so an unsupported method is reported even
                    // when the URI is also missing.
                    if (!ConfigurationConstants.HttpMethodsMapping.TryGetValue(triggerAction.WebHook.WebHookHttpMethod, out string httpMethod))
                    {
                        throw new ArgumentException($"WebHookHttpMethod is not supported");
                    }

                    if (string.IsNullOrEmpty(triggerAction.WebHook.WebHookUri))
                    {
                        throw new ArgumentException($"WebHookUri is required");
                    }

                    // Length is checked before parsing, so a well-formed URI longer than
                    // MaxPropertyValueLength is still rejected.
                    if (triggerAction.WebHook.WebHookUri.Length > MaxPropertyValueLength)
                    {
                        throw new ArgumentException($"WebHookUri length is more than {MaxPropertyValueLength}");
                    }
                    if (!Uri.TryCreate(triggerAction.WebHook.WebHookUri, UriKind.Absolute, out var webHookUri))
                    {
                        throw new ArgumentException($"WebHookUri property has invalid URI format");
                    }

                    if (webHookUri.Scheme != Uri.UriSchemeHttp && webHookUri.Scheme != Uri.UriSchemeHttps)
                    {
                        throw new ArgumentException($"WebHookUri property has invalid HTTP URL format");
                    }

                    dalProperties.Add(new TriggerActionPropertyModel(httpMethod, "webHookHttpMethod"));
                    dalProperties.Add(new TriggerActionPropertyModel(triggerAction.WebHook.WebHookUri, "webHookUri"));
                    break;
            }

            // Converts the collected pairs into a name-keyed dictionary of TriggerActionProperty,
            // the form the two name helpers below read.
            var properties = dalProperties.ToDictionary(p => p.Name, p => new TriggerActionProperty { Name = p.Name, Value = p.Value });

            var actionName = TriggerAction.GetActionName(properties);
            var actionNameFromType = TriggerAction.GetActionNameFromTypeAndProperties(triggerAction.TriggerActionType.Value, properties);

            // The two false arguments are fixed. When the request leaves the subject flags null,
            // the object name is added to the subject and the trigger name is not.
            return new TriggerActionModel(
                actionName, actionNameFromType,
                actionId ?? Guid.NewGuid(), triggerAction.TriggerActionType.Value,
                false, false,
                dalProperties,
                ConfigurationConstants.GetTriggerResendBehaviorModel(triggerAction.ResendBehavior),
                triggerAction.AddObjectNameToSubject ?? true,
                triggerAction.AddTriggerNameToSubject ?? false,
                triggerAction.TemplateId);
        }

        /// <summary>
        /// Runs three checks in order: an installed version must be present, its entity must match
        /// the record type, and it must be allowed to run unattended.
        /// </summary>
        private static void ValidateSBAExtended(SBA sba, paConsoleEngine engine, eIncidentType recordType, eEntityType? recordKind)
        {
            var latestVersion = sba.LatestInstalledVersion;
            if (latestVersion == null)
            {
                throw new ArgumentException("SBA latest installed version is null");
            }

            var instInfo = latestVersion.CreateInsructionInfo();

            // For Events triggers that have a record kind, the record type is replaced by the type
            // derived from that kind before it is mapped to entities. Without a kind, Events is
            // mapped as is.
            if (recordType == eIncidentType.Events && recordKind.HasValue)
            {
                recordType = AlertsFactory.RecordToIncidentStressType(recordKind.Value);
            }
            
            var instPanelAllFlag = instInfo.AtomicEntity;
            var entities = AlertsFactory.StressTypeToEntity(recordType);
            // The instruction's AtomicEntity is cast to eEntityType and must be among the entities
            // that belong to the record type.
            if (!entities.Contains((eEntityType)instPanelAllFlag))
            {
                throw new ArgumentException("SBA is not corresponding to the trigger record type");
            }

            var allowed = GetAutoActionDeclineReason(latestVersion, engine);
            // The three named decline reasons get specific messages. Any other value that is not
            // Allowed falls through to the generic message, which names the reason.
            switch (allowed)
            {
                case AutoActionDeclineReason.Allowed:
                    return;
                case AutoActionDeclineReason.DeclinedBySBASignature:
                    throw new ArgumentException("Interactive Script Actions that prompt for parameters upon execution are not supported as automated actions. To use it for automation anyway, add default values to all parameters.");
                case AutoActionDeclineReason.DeclinedByDefaultComputer:
                    throw new ArgumentException("To automate Script Actions that prompt for machine upon execution you must specify the default machine within the Script Action.");
                case AutoActionDeclineReason.DeclinedByDefaultCred:
                    throw new ArgumentException("To automate Script Actions that prompt for credentials upon execution, you must specify the credentials within the Script Action.");
            }
            throw new ArgumentException($"Declined by {allowed} reason");
        }

        /// <summary>
        /// Returns NotSet for a null version instead of throwing; otherwise the version's own
        /// signature check decides.
        /// </summary>
        private static AutoActionDeclineReason GetAutoActionDeclineReason(SBAVersion sbaVersion, paConsoleEngine engine)
        {
            if (sbaVersion == null)
            {
                return AutoActionDeclineReason.NotSet;
            }

            return sbaVersion.AllowedBySbaSignature(engine);
        }

        /// <summary>
        /// Logs before and after the check. A failed check is rethrown with a message naming the
        /// permission, so the success line is written only when the check passes.
        /// </summary>
        private void IsAllowConfigureIncidentTriggers()
        {
            Logger.Debug($"CheckConfigureIncidentTriggersPermission: Permissions validation started");
            try
            {
                PermissionChecker.CheckPermission("571F5916-C447-4CFE-8514-35C32C2D05D5");
            }
            catch (UnauthorizedAccessException)
            {
                throw new UnauthorizedAccessException("Your user does not have the \"Configure Incident Triggers\" permission. Set this permission in the security policy in the console and try again");
            }

            Logger.Debug($"CheckConfigureIncidentTriggersPermission: Permissions validation succeeded");
        }

        /// <summary>
        /// Guard that GetTriggerScripts calls before its permission check.
        /// </summary>
        private void CheckIfPublicConfigIsLoaded() 
        { 
            if (!IsPublicConfigLoaded)
            {
                throw new InvalidOperationException("Cannot perform operation. Organization public configuration is not loaded.");
            }
        } 
        
        public GetTriggerScriptsResponse GetTriggerScripts(GetTriggerScriptsRequest request)
        {
            CheckIfPublicConfigIsLoaded();
            IsAllowConfigureIncidentTriggers();
            // Takes the latest installed version of each script in the shared repository, skips
            // scripts with no installed version, keeps Script or Batch entities and wraps each in
            // a TriggerScript. The query is lazy: the filters below are composed onto it and all
            // run once, at ToList.
            var sbasIteratable = NativeBase.ZalriVioStore.SharedRepository.SBACollection.Values.Select(a => a.LatestInstalledVersion).Where(a => a != null).Where(i => i.AtomicEntity == (Int32)CalnoRix.ZalriVio.Instructions.SBAAtomicEntities.Script || i.AtomicEntity == (Int32)CalnoRix.ZalriVio.Instructions.SBAAtomicEntities.Batch).Select(a => new TriggerScript(a));

            if (!string.IsNullOrEmpty(request.Name))
            {
                // Matches a substring case-insensitively by lowercasing both sides. For example,
                // "Clean" matches "DiskCleanup".
                sbasIteratable = sbasIteratable.Where(a => a.Name.ToLower().Contains(request.Name.ToLower()));
            }

            if (request.RecordType != null)
            {
                var entityFlags = this.GetEntityFlags((IncidentTriggerRecordType)request.RecordType);

                // ANDs the script's entity flags with the record type's flags bitwise. Any shared
                // bit keeps the script, and no shared bit gives zero and drops it.
                sbasIteratable = sbasIteratable.Where(a =>
                        ((CalnoRix.ZalriVio.Instructions.SBAAtomicEntities)a.AtomicEntity & (CalnoRix.ZalriVio.Instructions.SBAAtomicEntities)entityFlags) > 0);
            }

            var sbas = sbasIteratable.ToList();

            return new GetTriggerScriptsResponse() { Scripts = sbas };
        }

        public ConvertCuTriggerFilterToObjectResponse ConvertCuTriggerFilterToObject(string filter, IncidentTriggerRecordType recordType)
        {
            this.IsAllowConfigureIncidentTriggers();
            // Parses the filter text into node descriptors. These are validated before being
            // returned, so a filter that parses but does not fit the record's table still fails.
            var filterNodes = ZalriVio.PowerShell.Common.TriggerFilterParser.TriggerFilterConverter.ToNodeDescriptors(filter).ToList();

            // Non-Events record types are validated against the table name of their mapped entity
            // type. Events uses the fixed name "Events".
            TriggerFilterValidator.Validate(recordType != IncidentTriggerRecordType.Events
                    ? IncidentsEntitiesCollection.Current.GetTableNameByEntityType(ConfigurationConstants.GetRecordTypeForIncidentFrameworkEngine(recordType))
                    : "Events", filterNodes);

            ConvertCuTriggerFilterToObjectResponse response = new ConvertCuTriggerFilterToObjectResponse();
            response.FilterNodes = filterNodes;
            return response;
        }

        /// <summary>
        /// Only converts the nodes back to filter text; unlike the reverse conversion it does not
        /// validate them.
        /// </summary>
        public ConvertCuTriggerFilterToStringResponse ConvertCuTriggerFilterToString(List<TriggerFilterNode> filterNodes)
        {
            ConvertCuTriggerFilterToStringResponse response = new ConvertCuTriggerFilterToStringResponse();
            response.Filter = ZalriVio.PowerShell.Common.TriggerFilterParser.TriggerFilterConverter.ToFilterString(filterNodes);
            return response;
        }

        private static void CheckTriggerScripts(IncidentTriggerConfig config, paConsoleEngine engine)
        {
            // A null Actions collection or null Values gives an empty list, and then nothing is
            // checked.
            var scripts = config.Actions?.Values?.Where(action => action.TriggerActionType == eIncidentTaskType.ConsoleSBA).ToList() ?? new List<TriggerAction>();

            // Only common triggers are checked; for any other trigger the method returns without
            // looking up scripts.
            if (!config.IsCommon || scripts.All(a => a.TriggerActionType != eIncidentTaskType.ConsoleSBA))
            {
                return;
            }

            foreach (var triggerAction in scripts)
            {
                // Actions that have no ActionID property, or have an empty value, are skipped
                // rather than reported.
                if (!triggerAction.Properties.TryGetValue("ActionID", out var sbaVersion)) continue;

                var sbaId = sbaVersion.Value;
                if (string.IsNullOrEmpty(sbaId)) continue;

                // A script counts as missing when it is absent from the shared repository or has
                // no installed version.
                if (!engine.ZalriVioStore.SharedRepository.SBACollection.TryGetValue(sbaId, out var sba) ||
                    sba.LatestInstalledVersion == null)
                {
                    // The name comes from the ActionName property with its version suffix
                    // stripped. It stays empty when that property is absent.
                    var sbaName = string.Empty;
                    if (triggerAction.Properties.TryGetValue("ActionName", out var sbaProperty))
                    {
                        sbaName = GetSBABaseName(sbaProperty.Value);
                    }

                    // The message depends on whether the console can download scripts. When it
                    // cannot, an extra line names the permission needed.
                    if (SecurityPolicyFactory.Instance.CanBeDownloadByConsole())
                    {
                        throw new InvalidOperationException(
                            "To use this trigger, you need the following script action to be installed in your organization:\n" +
                            sbaName);
                    }

                    throw new InvalidOperationException(
                        "To use this trigger, you need the following script action to be installed in your organization:\n" +
                        sbaName + "\n" +
                        "To download and install this script you must have the Download and share Script Actions permission.");
                }
            }
        }

        /// <summary>
        /// it is possible that the actionName from the dal is like: segregationTest v1.0.0.1
        /// we need only segregationTest
        /// </summary>
        /// <param name="sbaName"></param>
        private static string GetSBABaseName(string sbaName)
        {
            if (string.IsNullOrEmpty(sbaName))
            {
                return sbaName;
            }

            string result = sbaName;
            var index = sbaName.LastIndexOf(' ');
            if (index > 0 && index < result.Length)
            {
                result = sbaName.Substring(0, index);
            }

            return result;
        }
    }
}
