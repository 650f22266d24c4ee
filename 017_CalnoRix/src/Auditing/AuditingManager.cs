/*
 * Records audit entries for running actions and other audited work, sending each entry through a
 * data collector that is built from the current audit settings. The collector is created lazily on
 * first use and rebuilt, under a shared lock, whenever the settings component reports an update.
 * Before the first build, organization session settings are read once to set the per-trigger audit
 * limit and the snapshot flag. RunActionWithAudit audits the action's start, applying throttling,
 * then runs it through the agents manager and audits it again when it completes. When the last
 * successful build used enforced mode, a failed start audit stops the action from running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Auditing.DataStorageProviders;
using Auditing.EntriesDataStorageProviders;
using Auditing.Interfaces;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using log4net;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Controllers;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.ComponentsData;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.Core.Auditing;

namespace Auditing
{
  public partial class AuditingManager : IActionAuditingManager
  {
    /// <summary>
    /// Null until the first DataCollector access or settings update, and replaced whenever the
    /// settings change.
    /// </summary>
    private IAuditingDataCollector _auditingDataCollector;

    /// <summary>
    /// Guards creation and replacement of the collector so the lazy getter and the settings-update
    /// handler never build two collectors at once.
    /// </summary>
    private readonly object _auditingDataCollectorLock = new object();

    private readonly IAuditSnapshotCreator auditSnapshotCreator;

    private readonly Lazy<IPublicConfigurationAudit> auditPublicConfiguration = new Lazy<IPublicConfigurationAudit>(ServiceDirector.GetService<IPublicConfigurationAudit>);

    private readonly Lazy<ISBARetriver> sbaRetriever = new Lazy<ISBARetriver>(ServiceDirector.GetService<ISBARetriver>);

    private readonly AuditingDisplayDetailsParser auditingDisplayDetailsParser;

    private readonly ResponseMapper responseMapper;

    /// <summary>
    /// A fresh instance comes with each collector rebuild, so throttling state starts over whenever
    /// the settings change.
    /// </summary>
    private AuditThrottlingManager auditThrottlingManager = null;

    private IRepositoryTree tree;

    private readonly IAuditSettingsComponent auditSettingsComponent;

    private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private static readonly ILog actionsLog = LogManager.GetLogger("ActionsLogger");

    private AuditSettingsModel auditSettings => auditSettingsComponent.Object;

    /// <summary>
    /// Auditing counts as enabled if either the GrayLog or the SysLog flag is set, and as disabled
    /// while no settings object exists.
    /// </summary>
    private bool IsAuditEnabled
    {
      get
      {
        if (auditSettings == null)
        {
          return false;
        }
        if (!auditSettings.GrayLogIsAuditEnabled)
        {
          return auditSettings.SysLogIsAuditEnabled;
        }
        return true;
      }
    }

    /// <summary>
    /// Holds GrayLogIsEnforcedMode from the last successful collector build; when true, audit
    /// failures make RunActionWithAudit and RunAudit report false.
    /// </summary>
    private bool lastAuditMode = false;

    /// <summary>
    /// Stays 0 unless the organization configuration has a MaxAuditsPerTrigger entry; it is passed
    /// to each new throttling manager.
    /// </summary>
    private int maxAuditsPerTrigger;

    /// <summary>
    /// Set only when the organization configuration value SendAuditSnapshot equals 1.
    /// </summary>
    private bool sendAuditSnapshot = false;

    /// <summary>
    /// Makes ReadSessionSettings run once per start; Stop clears it so the next SetAuditing reads
    /// the session again.
    /// </summary>
    private bool SessionSettingsAreInitialized = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:Auditing.AuditingManager" /> class.
    /// </summary>
    /// <param name="auditSettingsComponent">The audit settings component.</param>
    /// <param name="snapshotCreator">The snapshot creator.</param>
    /// <param name="tree">The tree.</param>
    /// <exception cref="T:System.ArgumentNullException">auditSettingsComponent</exception>
    public AuditingManager(IAuditSettingsComponent auditSettingsComponent, IAuditSnapshotCreator snapshotCreator, IRepositoryTree tree)
    {
      if (auditSettingsComponent == null)
      {
        throw new ArgumentNullException("auditSettingsComponent");
      }
      this.auditSettingsComponent = auditSettingsComponent;
      this.auditingDisplayDetailsParser = new AuditingDisplayDetailsParser();
      this.auditSnapshotCreator = snapshotCreator;
      this.responseMapper = new ResponseMapper();
      this.tree = tree;
      // Any later settings change rebuilds the collector through SetAuditing.
      this.auditSettingsComponent.ObjectUpdated += settings_ObjectUpdated;
    }

    /// <summary>
    /// Builds the collector from the current settings on first access, inside the same lock the
    /// update handler uses.
    /// </summary>
    private IAuditingDataCollector DataCollector
    {
      get
      {
        lock (_auditingDataCollectorLock)
        {
          if (_auditingDataCollector == null)
          {
            SetAuditing(auditSettings);
          }
          return _auditingDataCollector;
        }
      }
    }

    /// <summary>
    /// Stops the current collector, if any, and marks the session settings for a fresh read.
    /// </summary>
    public void Stop()
    {
      _auditingDataCollector?.Stop();
      SessionSettingsAreInitialized = false;
    }

    private void settings_ObjectUpdated(object sender, ObjectUpdatedEventArgs<AuditSettingsModel> settings)
    {
      lock (_auditingDataCollectorLock)
      {
        SetAuditing(settings.NewObject);
      }
    }

    /// <summary>
    /// Session settings are read before the collector is built because the new throttling manager
    /// takes maxAuditsPerTrigger.
    /// </summary>
    private void SetAuditing(AuditSettingsModel newAuditSettings)
    {
      if (!SessionSettingsAreInitialized)
      {
        SessionSettingsAreInitialized = true;
        ReadSessionSettings();
      }
      SetAuditingCollector(newAuditSettings);
    }

    private void ReadSessionSettings()
    {
      try
      {
        // The values are cast straight to int, so a value of another type throws; the catch logs
        // it, and if the first cast fails the SendAuditSnapshot key is never read.
        if (ZalriVioSession.Current.OrganizationContext.OrgInfo.Configuration.TryGetValue("MaxAuditsPerTrigger", out object maxAuditsPerTrigger))
        {
          this.maxAuditsPerTrigger = (int)maxAuditsPerTrigger;
        }
        if (ZalriVioSession.Current.OrganizationContext.OrgInfo.Configuration.TryGetValue("SendAuditSnapshot", out object sendAuditSnapshot))
        {
          this.sendAuditSnapshot = (int)sendAuditSnapshot == 1;
        }
      }
      catch (Exception ex)
      {
        LOG.Error("Audit Manager - Exception during reading audit settings from the session.", ex);
      }
    }

    private void SetAuditingCollector(AuditSettingsModel settings)
    {
      try
      {
        // Enforced mode picks the collector registered as "AuditingDataCollector"; otherwise the
        // one registered as "AuditingAsyncDataCollector" is used.
        LOG.Info(string.Format("Initializing auditing. GrayLogIsEnforcedMode = {0} ...", settings.GrayLogIsEnforcedMode));
        auditThrottlingManager = new AuditThrottlingManager(maxAuditsPerTrigger);
        // The old collector is stopped before the field is replaced. If any step throws, the error
        // is logged and lastAuditMode keeps its previous value.
        _auditingDataCollector?.Stop();
        _auditingDataCollector = (settings.GrayLogIsEnforcedMode ? ServiceDirector.GetServicebyName<IAuditingDataCollector>("AuditingDataCollector") : ServiceDirector.GetServicebyName<IAuditingDataCollector>("AuditingAsyncDataCollector"));
        _auditingDataCollector.Init(settings);
        _auditingDataCollector.Start();
        lastAuditMode = settings.GrayLogIsEnforcedMode;
        LOG.Info("Auditing was initialized successfully");
      }
      catch (Exception ex)
      {
        LOG.Error("Audit Manager - Exception during setting auditing mode.", ex);
      }
    }

    /// <summary>
    /// Inserts the log entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    public async Task<bool> InsertLogEntry(AuditEntry entry)
    {
      try
      {
        // Returns true without recording anything when auditing is disabled; a thrown exception
        // also ends in true after logging.
        if (!IsAuditEnabled)
        {
          return true;
        }
        // Sets the display message from the instruction id and details before handing the entry to
        // the collector.
        entry.DisplayDetailsMessage = auditingDisplayDetailsParser.ExtractDisplayMessageFromPropertyBag(entry.InstructionId, entry.Details);
        return await DataCollector.AddAuditingData(entry).ConfigureAwait(continueOnCapturedContext: false);
      }
      catch (Exception ex)
      {
        LOG.Error("Error while inserting log entry", ex);
      }
      return true;
    }

    /// <summary>
    /// Runs the action with audit.
    /// </summary>
    /// <param name="agentsManager">The agents manager.</param>
    /// <param name="action">The action.</param>
    /// <param name="receiveActionStatus"></param>
    public async Task<bool> RunActionWithAudit(IAgentsManager agentsManager, paAction action, Action<paAction, DateTime> receiveActionStatus, Action<paAction> receiveActionMessage)
    {
      // Stays false if any step of the start audit throws, so the enforced-mode check below can
      // block the action.
      bool startAction = false;
      try
      {
        // Uses the agent id from the auditing info when present, else the local connection's id,
        // as the key for the repository lookup.
        string text = (!string.IsNullOrEmpty(action.AuditingInfo.SAgentId)) ? action.AuditingInfo.SAgentId : ((Guid)agentsManager.ConnectionsProvider.LocalConnection.Id)
          .ToString();
        
        // Setting the executing computer
        paRepositoryRecord paRepositoryRecord = tree.FindRecordByGuid(text);
        // An all-zero agent id falls back to the action's source computer, and the record found
        // above is not used.
        if (text == Guid.Empty.ToString())
        {
          action.AuditingInfo.ExecutingComputer = action.SourceComputer;
        }
        else
        {
          //Update the executing computer
          switch (paRepositoryRecord)
          {
            // Machine records supply their FQDN and also allow the action outbound connections.
            case paMachineRecord paMachine:
              action.AuditingInfo.ExecutingComputer = paMachine.FQDN;
              action.AllowOutboundConnection = true;
              break;

            case paAwsConnection paAwsConnection:
              action.AuditingInfo.ExecutingComputer = paAwsConnection.ObjectName;
              break;

            // Also covers a null lookup result, which logs an empty type name and clears the
            // executing computer.
            default:
              LOG.Info(string.Format("Object of type: {0}, couldn't find executing computer", paRepositoryRecord?.GetType()));
              action.AuditingInfo.ExecutingComputer = string.Empty;
              break;
          }
        }
        
        // With auditing off, or the action not flagged for audit, the action starts with no start
        // entry.
        if (!IsAuditOn(action))
        {
          startAction = true;
        }
        else if (auditThrottlingManager.MaxAuditReached(action))
        {
          // Clearing IsShouldAudit also makes AuditOnComplete skip this action, because IsAuditOn
          // reads the flag.
          action.AuditingInfo.IsShouldAudit = false;
          bool warningInserted = true;
          // Only when the throttling manager asks for it is a warning entry written, and its
          // insert result then decides whether the action may start.
          if (auditThrottlingManager.AuditWarningMessage(action))
          {
            ActionAuditLogEntry warningMessage = AuditEntryCreator.CreateActionAuditLogEntry(action.CloneSimple(), ActionStatus.Warning);
            warningMessage.Details.Add("Warning", "The amount of audit log entries generated by the trigger exceeds the permitted limit and will be silenced for a while.");
            warningInserted = await DataCollector.AddAuditingData(warningMessage);
          }
          startAction = warningInserted;
        }
        else
        {
          // The start entry is built from CloneSimple of the action, and the script-action audit
          // runs before the entry is inserted.
          AuditEntry alertAuditMessage = MapActionDataToLog(action.CloneSimple());
          await AuditSba(alertAuditMessage);
          bool insertResult = await DataCollector.AddAuditingData(alertAuditMessage);
          startAction = insertResult;
        }
      }
      catch (Exception ex)
      {
        LOG.Error("Error at RunActionWithAudit in auditmanager", ex);
      }

      // Outside enforced mode the action runs even when the start audit failed or threw.
      if (!startAction && lastAuditMode)
      {
        return false;
      }

      try
      {
        // The status handler writes the completion audit before forwarding the status to the
        // caller.
        ActionInvocationContext actionContext = await agentsManager.RunAction(action);
        actionContext.OnActionMessageReceived(receiveActionMessage);
        actionContext.OnActionStatusChanged(delegate (paAction updatedAction, DateTime updateTime)
        {
          AuditOnActionCompleted(updatedAction);
          receiveActionStatus(updatedAction, updateTime);
        });
      }
      catch (Exception ex2)
      {
        // An invoke failure marks the action completed and failed, sets its error response, audits
        // it without awaiting, and reports the status with the local time.
        actionsLog.Error(string.Format("RunActionWithAudit - error targetId={0} actionId={1} = {2}", action.sTargetAgent, action.ActionId, ex2));
        action.ErrorOnInvoke = true;
        action.eExecutionStatus = eActionState.eCompleted;
        action.eResult = eActionResult.eFailed;
        action.sMessage = ex2.Message;
        action.AddOrSetProperty("response", new BasicActionResultValue
        {
          IsSuccess = false,
          ErrorDescription = ex2.Message
        });
        Task _ = AuditOnComplete(action);
        receiveActionStatus(action, DateTime.Now);
      }
      // True means the action was handed to the agents manager or failed there; only the
      // enforced-mode block returns false.
      return true;
    }

    private void AuditOnActionCompleted(paAction action)
    {
      actionsLog.Debug($"AuditingManager - ReceiveActionStatus - target id: {action.sTargetAgent}, id = {action.ActionId} status = {action.eExecutionStatus}, results = {action.eResult}");
      // Only the completed state is audited, and that work runs on the thread pool so the status
      // callback is not delayed.
      if (action.eExecutionStatus == eActionState.eCompleted)
      {
        Task _ = Task.Run(async () => await AuditOnComplete(action));
      }
    }

    private async Task AuditOnComplete(paAction action)
    {
      actionsLog.Debug($"AuditingManager - AuditOnComplete - target id: {action.sTargetAgent}, id = {action.ActionId} status = {action.eExecutionStatus}, results = {action.eResult}");
      
      try
      {
        // Re-checks settings and IsShouldAudit, so throttled or non-audited actions produce no
        // completion entry.
        if (IsAuditOn(action))
        {
          AuditEntry auditEntry = MapActionDataToLog(action);
          await DataCollector.AddAuditingData(auditEntry);
        }
      }
      catch (Exception ex)
      {
        LOG.Error("Error at AuditOnComplete in auditmanager", ex);
      }
    }

    /// <summary>
    /// Checks if the auditing is on.
    /// </summary>
    /// <param name="action">The action.</param>
    private bool IsAuditOn(paAction action)
    {
      if (IsAuditEnabled)
      {
        return action.AuditingInfo?.IsShouldAudit ?? false;
      }
      return false;
    }

    /// <summary>
    /// Returns false when no settings exist, true when auditing is disabled, and false on an
    /// exception only in enforced mode; otherwise true.
    /// </summary>
    public async Task<bool> RunAudit(Func<Task> action)
    {
      if (auditSettings == null)
      {
        return false;
      }
      bool result = true;
      if (!IsAuditEnabled)
      {
        return true;
      }
      try
      {
        await action();
      }
      catch (Exception ex)
      {
        LOG.Error("Failed to run auditing.", ex);
        if (lastAuditMode)
        {
          result = false;
        }
      }
      return result;
    }

    private async Task AuditSba(AuditEntry entry)
    {
      // Only entries whose Activity is "Run Script Action" are handled; they must carry the sbaId,
      // sbaRootId and sbaRepo details.
      if (entry.Activity != "Run Script Action")
      {
        return;
      }
      object instructionId = entry.Details["sbaId"];
      string uniqueId = entry.Details["sbaRootId"].ToString();
      // Enum.Parse throws on a repository name that is not a RepositoryType member, and the
      // exception reaches the caller.
      RepositoryType repo = (RepositoryType)Enum.Parse(typeof(RepositoryType), entry.Details["sbaRepo"].ToString());
      SBA value = sbaRetriever.Value.RetrieveSba(repo, uniqueId);
      // Script actions from the MarketPlace repository get no public-configuration audit.
      if (repo != RepositoryType.MarketPlace)
      {
        bool status = await auditPublicConfiguration.Value.AuditSba(value[instructionId.ToString()].SBADescriptor);
      }
    }

    protected AuditEntry MapActionDataToLog(paAction action)
    {
      // The base status comes from eResult; for example eChecksFailed maps to Warning.
      ActionStatus status = MapStatus(action.eResult);
      // Snapshots are considered only for manual actions, and only when the organization enabled
      // them.
      bool getSnapshot = sendAuditSnapshot && action.IsMenual;
      if (action.eExecutionStatus == eActionState.eCompleted)
      {
        IActionResultValue responseMessage = responseMapper.GetResponseMessage(action);
        int num = action.GetProperty<int>("executionStatus");
        // A completed action is refined when any failure sign appears: for example, eSucceeded
        // with a successful response but executionStatus 2 enters this branch and, because the
        // description is not "Action failed", ends as HBWithErrors.
        if (action.eResult != eActionResult.eSucceeded || (responseMessage != null && !responseMessage.IsSuccess) || (num != 4 && num != 0))
        {
          if (responseMessage != null)
          {
            // A response carrying the generic "Action failed" description is replaced below by the
            // action's own sMessage as the error text.
            if (responseMessage.ErrorDescription != "Action failed")
            {
              status = (responseMessage.IsSuccess ? ActionStatus.HBWithErrors : ActionStatus.Error);
              if (!string.IsNullOrEmpty(responseMessage.ErrorDescription) && !responseMessage.IsSuccess)
              {
                // An existing errorMessage detail is overwritten; the old and new values are
                // logged first.
                if (action.AuditingInfo.Details.TryGetValue("errorMessage", out string value))
                {
                  LOG.Warn("AuditingManager - MapActionDataToLog - Action Id " + action.ActionId + "already has 'errorMessage' Details key. Old value: " + value + ",new value: " + responseMessage.ErrorDescription);
                }
                action.AuditingInfo.Details["errorMessage"] = responseMessage.ErrorDescription;
              }
            }
            else
            {
              status = ActionStatus.Error;
              if (!string.IsNullOrEmpty(action.sMessage))
              {
                if (action.AuditingInfo.Details.TryGetValue("errorMessage", out string value2))
                {
                  LOG.Warn("AuditingManager - MapActionDataToLog - Action Id " + action.ActionId + "already has 'errorMessage' Details key. Old value: " + value2 + ",new value: " + action.sMessage);
                }
                action.AuditingInfo.Details["errorMessage"] = action.sMessage;
              }
            }
          }
          else
          {
            status = ActionStatus.Error;
            if (!string.IsNullOrEmpty(action.sMessage))
            {
              if (action.AuditingInfo.Details.TryGetValue("errorMessage", out string value3))
              {
                LOG.Warn("AuditingManager - MapActionDataToLog - Action Id " + action.ActionId + "already has 'errorMessage' Details key. Old value: " + value3 + ",new value: " + action.sMessage);
              }
              action.AuditingInfo.Details["errorMessage"] = action.sMessage;
            }
          }
        }
        // Completed actions never take a snapshot, so only start entries can.
        getSnapshot = false;
      }
      // The details dictionary must exist before the property bag is merged into it.
      if (action.AuditingInfo.Details == null)
      {
        action.AuditingInfo.Details = new Dictionary<string, string>();
      }
      try
      {
        if (getSnapshot)
        {
          string recordSnapshot = auditSnapshotCreator.GetRecordSnapshot(action.AuditingInfo.RecordId, action.AuditingInfo.RecordTable);
        }

        // Values of the AuditingPropertyBag are added to action.AuditingInfo.Details
        // unless the key already exists there.
        //
        // The "AuditActionName" key holds the name of the action.
        // This key cannot be added to the action.AuditingInfo.Details
        // Because it's reserved for the audit log and would corrupt it.
        if (action.AuditingPropertyBag != null)
        {
          foreach (KeyValuePair<string, string> item in action.AuditingPropertyBag)
          {
            if (!action.AuditingInfo.Details.ContainsKey(item.Key) && item.Key != "AuditActionName")
            {
              action.AuditingInfo.Details.Add(item.Key, item.Value);
            }
          }
          // Needs to override the existed action name, so the audit would be with proper name instead of "Run CUES Task Action".
          string actionName = action.AuditingPropertyBag.GetValueOrDefault("AuditActionName", null);
          if (actionName != null)
          {
            action.AuditingInfo.Activity = actionName;
          }
        }
      }
      catch (Exception ex2)
      {
        // In the event of an error at enriching the audit entry with the AuditingPropertyBag, we create an audit entry without the relevant details.
        LOG.Error("Can't add AuditingPropertyBag ", ex2);
      }
      
      // The entry is built from the enriched action even when the property-bag merge failed.
      return AuditEntryCreator.CreateActionAuditLogEntry(action, status);
    }

    /// <summary>
    /// Maps eSucceeded to Completed, eFailed to Error, eChecksFailed to Warning, and every other
    /// result to Initialized.
    /// </summary>
    private ActionStatus MapStatus(eActionResult res)
    {
      switch (res)
      {
        case eActionResult.eSucceeded:
          return ActionStatus.Completed;
        case eActionResult.eFailed:
          return ActionStatus.Error;
        case eActionResult.eChecksFailed:
          return ActionStatus.Warning;
        default:
          return ActionStatus.Initialized;
      }
    }
  }
}
