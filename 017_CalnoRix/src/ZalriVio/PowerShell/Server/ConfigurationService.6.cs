/*
 * Handles the incident-trigger side of the PowerShell configuration service: removing triggers and
 * their actions, listing actions, adding and replacing actions, and checking new trigger requests.
 * Action edits look up the live incident through AlertsFactory.Current, change its ActionList,
 * rebuild its config element with UpdateConfigElement and only then save it through
 * consoleEngine.AlertsManager. Removals are handed to AlertsManager, and the two values it returns
 * are passed back to the caller. The private helpers map an add request to a table name and
 * incident type, resolve scope folders from the folder tree, and reject invalid trigger models by
 * throwing ArgumentException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.Agents;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Enums;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Server.Utils;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.TriggerScope;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using TriggerAction = ZalriVio.PowerShell.Common.Contract.Triggers.Data.TriggerAction;
using TriggerActionModel = ZalriVio.ConfigurationModels.Models.Triggers.TriggerActionModel;
using IncidentTriggerModel = ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel;
using TriggerScopeFolder = ZalriVio.ConfigurationModels.Models.Triggers.TriggerScopeFolderModel;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Removal is done by AlertsManager inside TryExecute. The first item of the returned tuple
        /// becomes PathWay and the second becomes TriggerIdWasRemovedFrom, copied as they are.
        /// </summary>
        public async Task<RemoveIncidentTriggerResponse> RemoveIncidentTrigger(Guid triggerId)
        {
            return await TryExecute(async () =>
            {
                var triggerInfo = await consoleEngine.AlertsManager.RemoveIncidenceDefinitionAsync(triggerId.ToString());

                return new RemoveIncidentTriggerResponse()
                {
                    PathWay = triggerInfo.Item1,
                    TriggerIdWasRemovedFrom = triggerInfo.Item2
                };
            });
        }

        /// <summary>
        /// Reads actions from the trigger collection, not from the incident object that the add and
        /// update methods use. When no trigger has the given ID it returns null rather than an
        /// empty list, so callers must check for null.
        /// </summary>
        public List<TriggerAction> GetIncidentTriggerActions(Guid triggerId)
        {
            // Runs before the lookup so the collection search sees whatever configuration this
            // call loads; the mutating methods below don't call it.
            EnsurePublicConfigLoaded();

            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var incidentTrigger))
            {
                log.Warn($"GetIncidentTriggerActions: Trigger with {triggerId} ID wasn't found");
                return null;
            }

            log.Debug($"GetIncidentTriggerActions: Trigger with {triggerId} ID was found");

            // The stored config element is turned into the core model and then into the PowerShell
            // action contract, so the result reflects the saved configuration.
            return incidentTrigger.ConfigElement
                .ToCoreModel()
                .Actions
                .ConvertToPowerShellActions();
        }

        /// <summary>
        /// Appends one action to an existing incident and saves the whole incident definition. An
        /// unknown trigger ID becomes an ArgumentException thrown inside TryExecute.
        /// </summary>
        public async Task AddIncidentTriggerAction(Guid triggerId, AddTriggerActionRequest request)
        {
            await TryExecute(async () =>
            {
                if (!AlertsFactory.Current.TryGetIncidentById(triggerId, out var incident))
                {
                    throw new ArgumentException($"Couldn't find incident {triggerId}");
                }

                // The request's action is converted by TriggerActionValidator before anything on
                // the incident changes, so a conversion that throws leaves ActionList untouched.
                var action = await TriggerActionValidator.ConvertConfigActionToActionAsync(request.Action);

                // What gets stored is a snapshot taken with the action's own FBToken, not the
                // converted action object itself.
                incident.ActionList.Add(action.GetSnapshot(action.FBToken));

                // The config element is rebuilt from ActionList before saving, because the save
                // call receives the element and not the list.
                incident.UpdateConfigElement();
                // TabOrViewName is mapped to an entity type name for the save, and the caller's
                // request token is passed through unchanged.
                await consoleEngine.AlertsManager.ModifyIncidenceDefinitionInternalAsync(
                    IncidentsEntitiesCollection.Current.GetEntityTypeNameById(incident.TabOrViewName),
                    incident.ConfigElement,
                    token: request.Token
                );
            });
        }

        /// <summary>
        /// Replaces one action in place, so it keeps its position in ActionList, then rebuilds and
        /// saves the incident the same way AddIncidentTriggerAction does.
        /// </summary>
        public async Task UpdateIncidentTriggerAction(Guid triggerId, Guid triggerActionId, UpdateTriggerActionRequest request)
        {
            await TryExecute(async () =>
            {
                if (!AlertsFactory.Current.TryGetIncidentById(triggerId, out var incident))
                {
                    throw new ArgumentException($"Couldn't find incident {triggerId}");
                }

                var action = await TriggerActionValidator.ConvertConfigActionToActionAsync(request.Action);
                // The position is found by matching each action's ID against triggerActionId. An
                // unmatched ID makes FindIndex return -1, and the indexer assignment below then
                // throws ArgumentOutOfRangeException inside TryExecute.
                var index = incident.ActionList.FindIndex(x => x.ID == triggerActionId);

                incident.ActionList[index] = action.GetSnapshot(action.FBToken);

                incident.UpdateConfigElement();
                await consoleEngine.AlertsManager.ModifyIncidenceDefinitionInternalAsync(
                    IncidentsEntitiesCollection.Current.GetEntityTypeNameById(incident.TabOrViewName),
                    incident.ConfigElement,
                    token: request.Token
                    );
            });
        }

        /// <summary>
        /// As with RemoveIncidentTrigger, removing a single action is left to AlertsManager. The
        /// tuple it returns is mapped to PathWay and ActionIdWasRemovedFrom.
        /// </summary>
        public async Task<RemoveIncidentTriggerActionResponse> RemoveIncidentTriggerAction(Guid triggerId, Guid actionId) 
        {
            return await TryExecute(async () =>
            {
                var actionInfo = await consoleEngine.AlertsManager.RemoveIncidenceActionAsync(triggerId.ToString(), actionId);

                return new RemoveIncidentTriggerActionResponse()
                {
                    PathWay = actionInfo.Item1,
                    ActionIdWasRemovedFrom = actionInfo.Item2
                };
            });
        }

        /// <summary>
        /// Maps an add request to the name of the table its trigger watches. Stress, Advanced and
        /// Schedule triggers look the name up from their record type through
        /// IncidentsEntitiesCollection. The other types use fixed names: both process types share
        /// "Processes" and all three session types share "Sessions". Any other type throws
        /// NotSupportedException.
        /// </summary>
        private static string GetTriggerTableName(AddIncidentTriggerRequest request)
        {
            string tableName;

            switch (request.TriggerType)
            {
                case IncidentTriggerType.Stress:
                    // A Stress trigger must name one concrete record type, so Any is rejected
                    // here. The Advanced branch makes no such check.
                    if (request.TriggerStressRecordSettings.TriggerStressRecordType == IncidentTriggerRecordType.Any)
                    {
                        throw new ArgumentException(
                            $"Record type cannot be {IncidentTriggerRecordType.Any} for {IncidentTriggerType.Stress} trigger types");
                    }

                    tableName = IncidentsEntitiesCollection.Current
                        .GetTableNameByEntityType(request.TriggerStressRecordSettings.TriggerStressRecordType.ToEntityType());
                    break;
                case IncidentTriggerType.Advanced:
                    tableName = IncidentsEntitiesCollection.Current
                        .GetTableNameByEntityType(request.AdvancedTriggerSettings.TriggerStressRecordType.ToEntityType());
                    break;
                case IncidentTriggerType.Schedule:
                    tableName = IncidentsEntitiesCollection.Current
                        .GetTableNameByEntityType(request.TriggerScheduleSettings.TriggerRecordType.ToEntityType());
                    break;
                case IncidentTriggerType.Events:
                    tableName = "Events";
                    break;
                case IncidentTriggerType.ComputerData:
                    tableName = "Computers";
                    break;
                case IncidentTriggerType.ProcessStartStop:
                case IncidentTriggerType.ProcessStarted:
                    tableName = "Processes";
                    break;
                case IncidentTriggerType.SessionStartStop:
                case IncidentTriggerType.SessionDisconnectConnect:
                case IncidentTriggerType.SessionStateChange:
                    tableName = "Sessions";
                    break;
                default:
                    throw new NotSupportedException($"Triggers of {request.TriggerType} type are not supported");
            }

            // Guards the lookup branches. If the collection yields null, empty or whitespace for a
            // record type, the method throws instead of returning an unusable name.
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                return tableName;
            }

            throw new ArgumentException("Table name weren't found by passed parameters");
        }

        /// <summary>
        /// Companion to GetTriggerTableName that gives the incident type for the same request. Only
        /// Stress and Advanced derive it from their record type; every other supported type maps to
        /// one fixed eIncidentType value. Types not in the switch throw NotSupportedException.
        /// </summary>
        private static eIncidentType GetTriggerIncidentType(AddIncidentTriggerRequest request)
        {
            switch (request.TriggerType)
            {
                case IncidentTriggerType.Stress:
                    return request.TriggerStressRecordSettings.TriggerStressRecordType.ToIncidentType();
                case IncidentTriggerType.Advanced:
                    return request.AdvancedTriggerSettings.TriggerStressRecordType.ToIncidentType();
                case IncidentTriggerType.Events:
                    return eIncidentType.EVENTS;
                case IncidentTriggerType.ComputerData:
                    return eIncidentType.COMPUTERS;
                case IncidentTriggerType.ProcessStartStop:
                    return eIncidentType.PROCESS_START_STOP;
                case IncidentTriggerType.ProcessStarted:
                    return eIncidentType.PROCESS_STARTED;
                case IncidentTriggerType.SessionStartStop:
                    return eIncidentType.SESSIONS_START_STOP;
                case IncidentTriggerType.SessionDisconnectConnect:
                    return eIncidentType.SESSIONS_DISCONNECT_CONNECT;
                case IncidentTriggerType.SessionStateChange:
                    return eIncidentType.SESSIONS_STATE_CHANGE;
                case IncidentTriggerType.Schedule:
                    return eIncidentType.SCHEDULE;
                default:
                    throw new NotSupportedException($"Triggers of {request.TriggerType} type are not supported");
            }
        }

        /// <summary>
        /// Turns a folder path into a scope folder model. It throws ArgumentException when the path
        /// is null, empty or whitespace, when the folder tree has no record at that path, or when
        /// the record's entity type is not in TriggerScopeFolderEntities.
        /// </summary>
        private TriggerScopeFolder ResolveScopeFolder(string scopeFolderPath)
        {
            if (string.IsNullOrWhiteSpace(scopeFolderPath))
            {
                throw new ArgumentException("Scope folder path cannot be null or empty");
            }


            var selectedRecord = consoleEngine.FolderTree.FindRecordByPath(scopeFolderPath);

            if (selectedRecord == null)
            {
                throw new ArgumentException($"Scope folder '{scopeFolderPath}' was not found");
            }

            if (!TriggerScopeFolderEntities.Contains(selectedRecord.EntityType))
            {
                throw new ArgumentException($"Trigger scope folder cannot be {selectedRecord.EntityType}");
            }

            // Only three values are carried into the newly built TriggerScopeFolder: the folder
            // GUID, plus the parent GUID and relative path used for volatile folders.
            var triggerScopeFolder = selectedRecord.ToTriggerScopeFolder();

            return new TriggerScopeFolder(
                triggerScopeFolder.FolderGuid,
                triggerScopeFolder.ParentGuidForVolatileFolder,
                triggerScopeFolder.RelativePathForVolatileFolder);
        }

        /// <summary>
        /// Checks a complete trigger model and throws ArgumentException on the first rule it
        /// breaks; it returns normally on success. The checks run in this order: the schedule
        /// exists, the minimum time between incidents, the actions, the event filter, the scope
        /// folders, and then each settings block that is present.
        /// </summary>
        private void ValidateIncidentTrigger(IncidentTriggerModel request)
        {
            if (!AlertsFactory.Current.TryGetSchedule(request.IncidentScheduleId, out var _))
            {
                throw new ArgumentException($"Incident schedule {request.IncidentScheduleId} was not found");
            }

            // The unit is derived from the span itself by ToTimeUnits, so the limit of 100 applies
            // in whichever unit that extension picks.
            ValidateTimeSpanLimit(request.MinTimeBetweenIncidents, request.MinTimeBetweenIncidents.ToTimeUnits());
            ValidateTriggerActions(request.Actions, request.TriggerType, consoleEngine);

            // Only triggers on the Events table have their filter checked by
            // EventTriggerValidator. The validator's message becomes the exception text.
            if (request.TableName == "Events")
            {
                var filterValidationResult =
                    EventTriggerValidator.ValidateInformationEventFilter(request.Filter);

                if (!filterValidationResult.IsValid)
                {
                    throw new ArgumentException(filterValidationResult.Message);
                }
            }

            ValidateScopeFolders(request.TriggerScopeIncludedFolders);
            ValidateScopeFolders(request.TriggerScopeExcludedFolders);

            // Rejects any GUID that appears in both the included and excluded lists. Duplicates
            // within a single list were already caught by the ValidateScopeFolders calls above.
            // This is a nested scan, so its cost grows with the product of the two list sizes.
            if (request.TriggerScopeIncludedFolders.Any(f => request.TriggerScopeExcludedFolders.Any(en => en.FolderGuid == f.FolderGuid)))
            {
                throw new ArgumentException("Scope folder cannot be included and excluded at the same time");
            }

            // The advanced block is the only one that uses its own TimeUnits rather than a unit
            // derived from the span. It also requires a filter that is not blank.
            if (request.AdvancedTriggerSettings != null)
            {
                if (string.IsNullOrWhiteSpace(request.Filter))
                {
                    throw new ArgumentException("For advanced triggers at least one item must be added to the filter condition");
                }

                ValidateTimeSpanLimit(request.AdvancedTriggerSettings.TriggerStressMdt, request.AdvancedTriggerSettings.TimeUnits);
            }

            if (request.TriggerStressRecordSettings != null)
            {
                ValidateTimeSpanLimit(request.TriggerStressRecordSettings.TriggerStressMdt, request.TriggerStressRecordSettings.TriggerStressMdt.ToTimeUnits());
            }

            if (request.TriggerScheduleSettings != null)
            {
                ValidateScheduleSettings(request.TriggerScheduleSettings);
            }

            if (request.ComputerDownProperties != null)
            {
                // A Reason equal to CD_NONE is rejected, so a computer-down block must set at
                // least one other reason flag before its time span is checked.
                if (request.ComputerDownProperties.Reason == eComputerDownFlags.CD_NONE)
                {
                    throw new ArgumentException("At least one computer down reason should be added");
                }
                ValidateTimeSpanLimit(request.ComputerDownProperties.TriggerMdt,request.ComputerDownProperties.TriggerMdt.ToTimeUnits());
            }

            if (request.SessionStateChangedProperties != null)
            {
                ValidateTimeSpanLimit(request.SessionStateChangedProperties.TriggerMdt, request.SessionStateChangedProperties.TriggerMdt.ToTimeUnits());
            }
        }

        /// <summary>
        /// Throws when any trigger in the collection has the same name, compared ordinally and
        /// ignoring case, so "Disk Alert" clashes with "disk alert". The collection is copied with
        /// ToList before it is scanned.
        /// </summary>
        private static void ValidateTriggerNameUnique(string triggerName, Guid? triggerId = null)
        {
            if (AlertsFactory.Current.triggersCollection.ToList().Any(trigger =>
                    (triggerId != triggerId || trigger.ID != triggerId) && string.Compare(trigger.Name, triggerName, StringComparison.OrdinalIgnoreCase) == 0))
            {
                throw new ArgumentException($"Trigger with {triggerName} name already exists");
            }
            
            log.Debug($"Trigger with {triggerName} name wasn't found");
        }

        /// <summary>
        /// Checks each action in turn and throws on the first invalid one. An action type is
        /// refused when it is in ActiveIncidentTaskTypes or when TaskTypeIsSupported rejects it for
        /// the incident type. The email template dictionary is fetched once, before the loop, and
        /// reused for every action.
        /// </summary>
        private static void ValidateTriggerActions(IEnumerable<TriggerActionModel> triggerActions, eIncidentType incidentType, paConsoleEngine paConsoleEngine)
        {
            var templatesDictionary = paConsoleEngine.EmailTemplateManager.GetTemplatesDictionary();

            foreach (var triggerAction in triggerActions)
            {
                if (ActiveIncidentTaskTypes.Contains(triggerAction.TriggerActionType) ||
                    !CalnoRix.ZalriVio.Client.TriggerAction.TaskTypeIsSupported(triggerAction.TriggerActionType, incidentType, paConsoleEngine))
                {
                    throw new ArgumentException(
                        $"{triggerAction.TriggerActionType} action type is not supported for {incidentType} trigger type");
                }

                // Types in PassiveIncidentTaskTypes must carry a template ID; other types may
                // leave it out.
                if (string.IsNullOrWhiteSpace(triggerAction.TemplateId) && PassiveIncidentTaskTypes.Contains(triggerAction.TriggerActionType))
                {
                    throw new ArgumentException($"Template is required for {triggerAction.TriggerActionType} action type");
                }

                // When a template ID is given, the action type must be in AllIncidentTaskTypes and
                // the ID must exist in the template dictionary.
                if (!string.IsNullOrWhiteSpace(triggerAction.TemplateId))
                {
                    if (!AllIncidentTaskTypes.Contains(triggerAction.TriggerActionType))
                    {
                        throw new ArgumentException($"Template is not supported for {triggerAction.TriggerActionType} action type");
                    }
                    
                    if (!templatesDictionary.TryGetValue(triggerAction.TemplateId, out var template))
                    {
                        throw new ArgumentException($"Action template with {triggerAction.TemplateId} ID was not found");
                    }

                    // The template format must match the action type. SET_COMPUTER_MAINTENANCE
                    // needs a CSV template and every other type needs a non-CSV one, so an EMAIL
                    // action that points at a CSV template fails here.
                    if (((triggerAction.TriggerActionType == eIncidentTaskType.SET_COMPUTER_MAINTENANCE)
                        && (template.FormatType != TemplateFormatType.CSV)) ||
                        ((triggerAction.TriggerActionType != eIncidentTaskType.SET_COMPUTER_MAINTENANCE)
                        && (template.FormatType == TemplateFormatType.CSV)))
                    {
                        throw new ArgumentException($"Action template with {triggerAction.TemplateId} ID has incorrect type");
                    }
                }

                // Resend behavior is allowed only on EMAIL actions. Its interval is held to the
                // limit of 100 units, and MaxRepetitions must lie between 0 and 100 inclusive, so
                // 100 passes while 101 or -1 fails.
                if (triggerAction.ResendBehavior != null)
                {
                    if (triggerAction.TriggerActionType != eIncidentTaskType.EMAIL)
                    {
                        throw new ArgumentException(
                            $"Resend behavior is not supported for {triggerAction.TriggerActionType} action type");
                    }

                    ValidateTimeSpanLimit(triggerAction.ResendBehavior.Interval,
                        triggerAction.ResendBehavior.Interval.ToTimeUnits());

                    if (triggerAction.ResendBehavior.MaxRepetitions > 100 || triggerAction.ResendBehavior.MaxRepetitions < 0)
                    {
                        throw new ArgumentException(
                            $"Resend behavior MaxRepetitions should be in interval from 0 to {100}]");
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a span whose size in the given unit, truncated to an integer, is over 100. For
        /// example, 100.9 minutes truncates to 100 and passes, while 101 minutes fails. A timeUnits
        /// value outside the four cases leaves the size at 0, so it always passes.
        /// </summary>
        private static void ValidateTimeSpanLimit(TimeSpan timeSpan, TimeUnits timeUnits)
        {
            var timeInNumber = 0d;

            switch (timeUnits)
            {
                case TimeUnits.seconds:
                    timeInNumber = timeSpan.TotalSeconds;
                    break;
                case TimeUnits.minutes:
                    timeInNumber = timeSpan.TotalMinutes;
                    break;
                case TimeUnits.hours:
                    timeInNumber = timeSpan.TotalHours;
                    break;
                case TimeUnits.days:
                    timeInNumber = timeSpan.TotalDays;
                    break;
            }

            if ((int)timeInNumber > 100)
            {
                throw new ArgumentException(
                    $"Time interval should be less than or equal to {100} {timeUnits}");
            }
        }

        /// <summary>
        /// Groups the folders by GUID and throws if any GUID occurs more than once. An empty
        /// sequence passes.
        /// </summary>
        private static void ValidateScopeFolders(IEnumerable<TriggerScopeFolder> scopeFolders)
        {
            if (scopeFolders.GroupBy(f => f.FolderGuid).Any(x => x.Count() > 1))
            {
                throw new ArgumentException("Duplicate scopes found. Ensure that each scope has unique values.");
            }
        }
    }
}
