/*
 * Runs automated script-based actions when an incident starts, but only while this engine acts as
 * the monitor. Init wires the dispatcher to the engine and its master service, and it must run
 * before IncidentStarted. IncidentStarted builds one SbaActionParameters from the incident's
 * trigger, record and email follow-up, then walks the incident's auto actions. Each action is
 * looked up in the shared repository's SBA collection, resolved to its latest installed version,
 * given credentials, validated and started through the engine. Each rejection inside the loop
 * writes a decline with a reason through the engine. Ended and keep-alive notifications do
 * nothing.
 */
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// The SBA logic dispatches incidents.
    /// The dispatcher dispatch an incident and will decide if SBA actions are needed to be ran or not.
    /// In case some SBA actions is needed to be ran the dispatcher will run the incidents.
    /// </summary>
    public class IncindentAutomaticActionsDispatcher : IAlertsDispatcher
    {
        /// <summary>
        /// Set by Init and read by IncidentStarted; before Init runs this field is null.
        /// </summary>
        private paConsoleEngine _engine;
        private IMasterIdentifierService _mService;
        /// <summary>
        /// Cached copy of the engine's IsMonitor flag, taken in Init and refreshed on every
        /// MasterChanged event, so IncidentStarted checks it without asking the engine.
        /// </summary>
        private bool _IsMonitor;
        /// <summary>
        /// Written to TriggerSchedulerType when the trigger has no schedule settings or no schedule
        /// type.
        /// </summary>
        private const string SchedulerTypeNotAvailable = "N/A";

        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores the engine and its master service, subscribes to master changes and takes the
        /// initial monitor flag.
        /// </summary>
        public void Init(paConsoleEngine engine)
        {
            _engine = engine;
            _mService = _engine.MasterSvc;
            _mService.MasterChanged += _mService_MasterChanged;
            this._IsMonitor = this._engine.IsMonitor;
        }


        /// <summary>
        /// Re-reads IsMonitor from the engine rather than from the event arguments, so the flag
        /// follows whatever the engine reports after the change.
        /// </summary>
        private void _mService_MasterChanged(object sender, MasterChangedEventArgs e)
        {
            this._IsMonitor = this._engine.IsMonitor;
        }

        /// <summary>
        /// Returns a new, empty list on each call.
        /// </summary>
        public List<RelatedEntityProviderTestResult> TestEntityProvider(paConsoleEngine engine)
        {
            var result = new List<RelatedEntityProviderTestResult>();
            return result;
        }



        public void IncidentStarted(IncidentsEventArgs e)
        {
            var lTriggerId = e.Incident?.TriggerId;
            var lTriggerName = e.Incident?.Trigger?.TriggerName;
            var triggerType = e.Incident?.Trigger?.TriggerType;
            var schedulerType = e.Incident.Trigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleType;

            log.Debug($"[{lTriggerId}] [{lTriggerName}] IncindentAutomaticActionsDispatcher started");

            // Only a monitor engine runs automated actions. Otherwise the incident is logged as an
            // error and nothing runs, and no decline is written.
            if (!this._IsMonitor)
            {
                log.Error(DateTime.Now.ToLongTimeString() + "The Console can`t run Automated Actions");
                return;
            }
            var listRelatedEntityProviderTestResult = this.TestEntityProvider(this._engine);

            var triggerRelatedParameters = e.Incident.GetAllTriggerRelatedParameters();

            List<IncindentRunSBAAction> lActions = e.Incident.GetAutoActionProperties();
            var actionParameters = new SbaActionParameters();
            actionParameters.TriggerName = lTriggerName;
            actionParameters.TriggerId = lTriggerId;
            // TriggerType is nullable because of the null-conditional chain, so a missing trigger
            // leaves this parameter null.
            actionParameters.TriggerType = triggerType.HasValue ? triggerType.ToString() : null;
            // The raw schedule type is cast to SchedulerType and its enum name is stored; without
            // a value the "N/A" constant is used.
            actionParameters.TriggerSchedulerType = schedulerType.HasValue
                ? ((SchedulerType) schedulerType.Value).ToString()
                : SchedulerTypeNotAvailable;
            actionParameters.TriggerStartObject = e.Incident.Record.ObjectName;
            actionParameters.TriggerStartObjectUserName = e.Incident.Record.UserName;
            // The incident's ComputerId property is unboxed to Guid and resolved to a computer
            // name. This runs before the try block, so a missing or non-Guid value throws to the
            // caller.
            var computerId = (Guid) e.Incident.IncidentsProperties["ComputerId"];
            actionParameters.ExecutingComputer =
                IncidentComputerNamePropertyReader.GetComputerNameFromGuid(computerId,
                    AlertsFactory.Current.ConsoleEngine);
            // With an email follow-up, the title, the subject and the cloud/SMTP recipient
            // settings are copied from the recipients returned through the out argument.
            if (e.Incident.DoesHaveEmailFollowUp(out var emailRecipents)) {
                actionParameters.TriggerNameForTitle = e.Incident.Trigger.TriggerName;
                actionParameters.ObjectName = e.Incident.GetIncidentSubject();
                actionParameters.ShouldSendCloud = emailRecipents.hasCloudEmails;
                actionParameters.ShouldSendSMTP = emailRecipents.hasSMTP;
                actionParameters.SmtpCC = emailRecipents.smtpCC;
                actionParameters.SmtpTo = emailRecipents.smtpTo;
            }

            // The parameters are built first, but with a null or empty action list the method
            // returns without doing anything further.
            if (lActions == null || lActions.Count <= 0)
            {
                return;
            }

            log.Debug($"[{lTriggerId}] [{lTriggerName}] Found {lActions.Count} Auto actions.");


            try
            {
                var sharedRepository = this._engine.ZalriVioStore.SharedRepository;
                SBA action;
                Instruction sbaInstruction = null;
                List<paRecord> triggeredRecords = new List<paRecord>();
                SBAVersion version = null;
                // The default run-as name is the current process account in DOMAIN\User form.
                // GetSbaCredentials replaces it for each action when a shared credential is
                // configured.
                var encryptedChainerUserName = Environment.UserDomainName + @"\" + Environment.UserName;
                foreach (var runSbaAction in lActions)
                {
                    // Both are reset every iteration, and the incident's record is added back only
                    // when the SBA is found.
                    action = null;
                    triggeredRecords.Clear();
                    // The license check runs inside the loop. Without the automated-actions
                    // license and outside the trial period, a license decline is written for the
                    // current action and the method returns, so later actions get no decline.
                    if (!this._engine.RestrictionsManager.LicenseInfo.AutomatedActions)
                    {
                        if (!this._engine.RestrictionsManager.IsInAATrialPeriod)
                        {
                            this._engine.WriteDecline(e.Incident, AutoActionDeclineReason.DeclineByLicense, runSbaAction,
                                null, runSbaAction.ActionName, string.Empty, InstructionType.Sba);
                            log.Error("No license to run AA. not performing Action");
                            return;
                        }
                    }

                    // Actions are resolved by ActionID against the shared repository, and only the
                    // latest installed version is used.
                    if (sharedRepository.SBACollection.TryGetValue(runSbaAction.ActionID, out action))
                    {
                        version = action.LatestInstalledVersion;
                        if (version == null)
                        {
                            this._engine.WriteDecline(e.Incident, AutoActionDeclineReason.DeclineByExistment,
                                runSbaAction, null, runSbaAction.ActionName, string.Empty, InstructionType.Sba);
                            log.Error($"[{lTriggerId}] [{lTriggerName}] Decline SBA action : version = null");
                            continue;
                        }

                        // Credentials come from the version's default shared credential when it
                        // resolves, otherwise from the process account name.
                        actionParameters.Credentials = GetSbaCredentials(version, encryptedChainerUserName);

                        // IBZ-19392 suppress output of successful Auto Action dialogbox
                        version.SBADescriptor.ExecutionDescriptor.SupressOutputDialog = true;

                        // The instruction is built from the version after the output-dialog flag
                        // has been set on its descriptor.
                        sbaInstruction = new Instruction(version.CreateInsructionInfo());
                        triggeredRecords.Add(e.Incident.Record);
                    }

                    if (action == null || sbaInstruction == null)
                    {
                        this._engine.WriteDecline(e.Incident, AutoActionDeclineReason.DeclineByExistment, runSbaAction,
                            null, runSbaAction.ActionName, string.Empty, InstructionType.Sba);
                        log.Error($"[{lTriggerId}] [{lTriggerName}] Decline SBA action : sba or inst are invalid.");
                        continue;
                    }

                    // InternalCheck validates the action against the repository and sets IsValid
                    // and DeclineReason. The run counter goes up before the validity test, so
                    // invalid actions are counted too.
                    runSbaAction.InternalCheck(sharedRepository);
                    this._engine.NumberRunsAA++;
                    if (!runSbaAction.IsValid)
                    {
                        this._engine.WriteDecline(e.Incident, runSbaAction.DeclineReason, runSbaAction, sbaInstruction,
                            runSbaAction.ActionName, encryptedChainerUserName, InstructionType.Sba);
                        log.Error($"[{lTriggerId}] [{lTriggerName}] Decline SBA action : SAB action is invalid.");
                        continue;
                    }

                    if (actionParameters != null)
                    {
                        // One parameters object is shared by all actions of the incident, so each
                        // action overwrites the per-action fields. ExecutingComputer keeps its
                        // earlier value when the version has no default computer.
                        SetActionParametersFromRunSbaAction(runSbaAction, ref actionParameters, version);
                        SetTriggerRelatedParameters(ref actionParameters, triggerRelatedParameters);
                        actionParameters.TemplateId = runSbaAction.Action.TemplateId;
                    }

                    try
                    {
                        // A null result from StartAutomaticAction is recorded as the per-trigger
                        // action-limit decline. An exception is recorded as a start-procedure
                        // decline. In both cases the loop goes on to the next action.
                        if (this._engine.StartAutomaticAction(sbaInstruction, InstructionType.Sba, triggeredRecords,
                                actionParameters, version.SBADescriptor.ExecutionDescriptor.GetArguments(),
                                MapUserScopeFromRunSbaAction(runSbaAction)) == null)
                        {
                            this._engine.WriteDecline(e.Incident,
                                AutoActionDeclineReason.DeclineByLimitActionsForTrigger, runSbaAction, sbaInstruction,
                                runSbaAction.ActionName, encryptedChainerUserName, InstructionType.Sba);
                            log.Error($"[{lTriggerId}] [{lTriggerName}] Decline SBA action : Running auto action has failed.");
                        }
                    }
                    catch (Exception ex)
                    {
                        this._engine.WriteDecline(e.Incident, AutoActionDeclineReason.DeclineByStartProcedure,
                            runSbaAction, sbaInstruction, runSbaAction.ActionName, encryptedChainerUserName,
                            InstructionType.Sba, ex);
                        log.Error($"[{lTriggerId}] [{lTriggerName}] Decline SBA action : {ex.Message}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-action try, such as a failing repository access or
                // license query, end the loop and are only logged.
                var prefix =
                    "Unexpected error occurred during record notification on console engine.\r\n" +
                    sxEventLog.GetExceptionDescription(ex, true);
                log.ErrorFormat(prefix);
            }
        }

        private void SetTriggerRelatedParameters(ref SbaActionParameters actionParameters,
            TriggerRelatedParameters triggerRelatedParameters)
        {
            actionParameters.TriggerRelatedParameters = triggerRelatedParameters;
        }

        /// <summary>
        /// Builds the user scope from the action's modifier: a modifier "u1" with environment id
        /// "7" gives UserId "u1" and UserUpn "u1_7".
        /// </summary>
        private UserScope MapUserScopeFromRunSbaAction(IncindentRunSBAAction action)
        {
            return new UserScope {
                UserId = action.ActionModifier,
                UserUpn = $"{action.ActionModifier}_{ZalriVio.Client.Interfaces.Impl.ZalriVioSession.Current.OrganizationContext.EnvId}"
            };
        }

        /// <summary>
        /// Returns the name to run as. A chain UserName containing '@' is returned unchanged;
        /// otherwise domain and user are joined, so UserDomain "CORP" and UserName "svc" give
        /// "CORP\svc". With no credential guid, or no chain item for it, the passed-in name comes
        /// back.
        /// </summary>
        private static string GetSbaCredentials(SBAVersion version, string encryptedChainerUserName)
        {
            if (!string.IsNullOrEmpty(version.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid))
            {
                var chainCred = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.SharedChain
                    .GetItem(version.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid);

                if (chainCred != null)
                {
                    // Support users that their UPN contains '@'
                    if (chainCred.UserName?.Contains("@") == true)
                    {
                        encryptedChainerUserName = chainCred.UserName;
                    }
                    // DOMAIN\\User
                    else
                    {
                        encryptedChainerUserName = $"{chainCred.UserDomain}\\{chainCred.UserName}";
                    }
                }
            }

            return encryptedChainerUserName;
        }

        /// <summary>
        /// Copies the modifier, the friendly execution context and the entity's table name into the
        /// parameters. TargetType is "Machine" when the friendly context text contains "Computer"
        /// and "Monitor" otherwise, so "Console/Monitor" gives "Monitor".
        /// </summary>
        private void SetActionParametersFromRunSbaAction(IncindentRunSBAAction action,
            ref SbaActionParameters actionParameters, SBAVersion version)
        {
            actionParameters.ModifiedBy = action.ActionModifier;
            actionParameters.ExecutionContext = ((SBAExecutionContext)version.SBADescriptor.ExecutionDescriptor.eExecutionContext)
                .ToFriendlyString();

            if (version.SBADescriptor.ExecutionDescriptor.DefaultComputerParams != null) {
                actionParameters.ExecutingComputer =
                    version.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.FQDN;
            }

            var entity = (eEntityType) version.SBADescriptor.ExecutionDescriptor.AtomicEntityEx;
            actionParameters.AssignedTo = ZalriVioSchema.EntityTypeToAssociatedTableName(entity);
            actionParameters.TargetType =
                actionParameters.ExecutionContext.Contains("Computer") ? "Machine" : "Monitor";
        }


        /// <summary>
        /// Ending and keep-alive notifications need no work here.
        /// </summary>
        public void IncidentEnded(IncidentsEventArgs e)
        {
        }


        public void IncidentNotifyIsAlive(IncidentsEventArgs e)
        {
        }
    }
}
