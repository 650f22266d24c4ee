using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using log4net;
using Microsoft.Win32;
using paConsole.UI.ElvaVelMonitor;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.ScriptBasedActions.UI;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.General;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    public partial class ucFollwupRunAction : UserControl
    {

        #region Consts

        /// <summary>
        /// Registry key under HKLM read by ReadWizardAutoLaunchSetting; when the key is missing,
        /// the loading mode keeps its current value.
        /// </summary>
        private const string PRODUCT_ROOT_REGISTRY_PATH = @"SOFTWARE\CalnoRix\ZalriVio\Console";

        /// <summary>
        /// Value name whose boolean decides both whether the list is loaded by the security-checked
        /// tasks and whether the setup wizard may open on its own.
        /// </summary>
        private const string REG_KEY_AA_WIZARD_AUTO_LAUNCH = "AutoActionAllowDisplayWizardOnInit";
        #endregion

        #region Fields

        protected static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Monitor manager taken from the engine's UI manager; it is null when no engine was given,
        /// so the monitor wiring runs only on the engine path.
        /// </summary>
        private BelmeZoManager _manager;
        private TriggerAction _action;
        private paConsoleEngine _engine;

        /// <summary>
        /// Local SBA store scanned by both engine loading paths; set only when an engine exists.
        /// </summary>
        private SharedRepository _repository;
        /// <summary>
        /// Descriptors supplied by SetCloudRepository and read only by FinishLoadAction on the
        /// engine-less path.
        /// </summary>
        private SBADescriptorCollection _cloudRepository;

        /// <summary>
        /// Allowed SBA versions that target the current entities, keyed by instruction title; it is
        /// cleared on each reload and read only through its count when deciding whether to open the
        /// wizard automatically. A second allowed version with a title already present throws in
        /// Add, which InitAction catches and logs, so that version is left out of the list.
        /// </summary>
        private readonly Dictionary<string, SBAVersion> _managerSBAs;
        /// <summary>
        /// Entity types the listed actions must target; it starts as None and is replaced by
        /// InitEntities.
        /// </summary>
        EntityTypeSet _entities;

        /// <summary>
        /// Starts true and may be overwritten from the registry. True loads through
        /// InitActionComboBox with security checks and permits the automatic wizard; false loads
        /// through InitActionComboBoxFromLocalFile without checks.
        /// </summary>
        bool _isWaitingForActionLIst;
        private TriggerScope _triggerScope;
        /// <summary>
        /// Reason computed for the current selection; LinkError_Click reads it to decide whether
        /// the edit link applies.
        /// </summary>
        private AutoActionDeclineReason _declineReason;
        /// <summary>
        /// Set once the wizard dialog is confirmed, so later reloads do not open the wizard again
        /// on their own.
        /// </summary>
        private bool _userPressedWizardAA;
        // The action list's font, which the owner-drawn items are written in.
        private Font scriptFont;
        /// <summary>
        /// Monitor clients whose StateChanged is subscribed; Dispose detaches the handler from each
        /// one.
        /// </summary>
        private HashSet<WcfDorveTiaClientManager> _monitors;
        /// <summary>
        /// Last known state per monitor client id, read by MonitorStatusCheck.
        /// </summary>
        private readonly Dictionary<string,eMonitorStatus> _monitorStatus;

        private bool _hasEmail;
        /// <summary>
        /// Guards the first full load so that Init runs the parameterless InternalInit only once;
        /// later reloads call it directly.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// True while a message occupies the top panel. InitMonitorsError does nothing while it is
        /// set, and fillErrorCombobox(null) resets it.
        /// </summary>
        private bool _isExternalErrorShown;

        private bool AllowedToCreateAutoAction { get; set; }

        private bool AllowedToChangePermission { get; set; }

        /// <summary>
        /// True when the license includes automated actions or the trial period is active, and
        /// always true on the engine-less path.
        /// </summary>
        public bool HasAutomatedActionInLicense { get; private set; }

        /// <summary>
        /// Instruction id that GetAction stores. It stays empty unless the selected action was
        /// allowed; on the engine-less path it is the selected descriptor's root id.
        /// </summary>
        public string ActionID { get; private set; }

        /// <summary>
        /// Id of the selected item whatever its decline reason; GetActionID falls back to it when
        /// the stored action has no ActionID property.
        /// </summary>
        private string CurrentActionID { get; set; }

        /// <summary>
        /// A control created with no engine takes the engine-less route, which skips security
        /// checks, monitors and templates.
        /// </summary>
        private bool isFromCommonConfigurationManager => _engine == null;

        #endregion

        #region Init
        public ucFollwupRunAction()
        {
            _entities = EntityTypes.None;
            _isWaitingForActionLIst = true;
            InitializeComponent();
            // Index 0 is the single "Script Action" item the designer adds, so this line must come
            // after InitializeComponent.
            cmbActionTypes.SelectedIndex = 0;

            scriptFont = cmbActionList.Font;
            // Owner drawing lets OnActionDraw gray out actions that cannot be automated while
            // still listing them.
            cmbActionList.DrawMode = DrawMode.OwnerDrawFixed;
            cmbActionList.DrawItem += new DrawItemEventHandler(OnActionDraw);
            _monitorStatus = new Dictionary<string, eMonitorStatus>();
            _managerSBAs = new Dictionary<string, SBAVersion>();
            _isExternalErrorShown = false;
            _userPressedWizardAA = false;
            CurrentActionID = string.Empty;
            ActionID = string.Empty;
        }

        /// <summary>
        /// Init data according to specified action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="engine"></param>
        /// <param name="triggerScope"></param>
        /// <param name="hasEmail"></param>
        public async Task Init(TriggerAction action, paConsoleEngine engine, TriggerScope triggerScope, bool hasEmail)
        {
            // Scope and e-mail flag are stored before loading, because InitPermissions and
            // CheckIfNoEmailProvided read them during InternalInit.
            _triggerScope = triggerScope;
            _hasEmail = hasEmail;
            await InternalInit(action, engine);
        }
        #endregion

        private async Task InternalInit(TriggerAction action, paConsoleEngine engine)
        {
            _action = action;
            _engine = engine;
            // The repository and monitor manager exist only when an engine was given.
            if (!isFromCommonConfigurationManager)
            {
                _repository = _engine.ZalriVioStore.SharedRepository;
                _manager = _engine.UIManager.MonitorUIManager as BelmeZoManager;
            }

            if (!_isInitialized)
            {
                await InternalInit();
            }

            // Each initialisation without the license counts as one attempt on the engine, as does
            // each wizard click.
            if (!HasAutomatedActionInLicense)
            {
                engine.AAUseAttempt++;
            }
        }

        private async Task InternalInit()
        {
            log.Debug($"Start InternalInit");
            _isInitialized = true;
            // Cleared so that the wizard decision counts only the actions found in this load.
            _managerSBAs.Clear();

            bool isAnyActionExists = false;
            // ClearActionCombobox also marshals itself, so either branch ends up clearing on the
            // UI thread.
            if (cmbActionList.InvokeRequired)
            {
                cmbActionList.Invoke(new MethodInvoker(ClearActionCombobox));
            }
            else
            {
                ClearActionCombobox();
            }

            // Permissions and license must be known before the messages and enabled states below
            // are decided.
            InitPermissions();
            if (_engine == null) //called from CCM
            {
                FinishLoadAction();
            }
            else
            {
                // The stored Modifier property shows who last saved the action; a new action shows
                // the current Windows domain and user instead.
                if (_action.Properties.TryGetValue("Modifier", out TriggerActionProperty modifier))
                {
                    lblLastModifiedValue.Text = modifier.Value;
                }
                else
                {
                    lblLastModifiedValue.Text = $"{Environment.UserDomainName}\\{Environment.UserName}";
                }

                if (_action.Properties.TryGetValue("SendOutPut", out TriggerActionProperty sendOutput))
                {
                    // SetTriggerActionProp stores this as the text of a bool, so Convert.ToBoolean
                    // reads "True" or "False" back.
                    SendOutputTxt.Checked = Convert.ToBoolean(sendOutput.Value);
                }
                else
                {
                    SendOutputTxt.Checked = false;
                }

                CheckIfNoEmailProvided();

                // Without permission or license, the e-mail output options stay locked.
                if (!AllowedToCreateAutoAction || !HasAutomatedActionInLicense)
                {
                    SendOutputTxt.Enabled = false;
                    ucTemplateSelection.Enabled = false;
                }

                // When AllowedToCreateAutoAction is true, NotSet yields null, which clears the
                // message area; otherwise this shows the missing-permission text. The license
                // message below replaces it when the license is missing.
                fillErrorCombobox(GetErrorMessage(AutoActionDeclineReason.NotSet));

                if (!HasAutomatedActionInLicense)
                {
                    fillErrorCombobox(GetErrorMessage(AutoActionDeclineReason.DeclineByLicense));
                }

                // Read here, after the constructor default, so the registry can switch the loading
                // path on every reload.
                ReadWizardAutoLaunchSetting();

                // The security-checked scan starts now, before the monitor wiring, so it runs
                // while monitors are collected; it is awaited only in IsAnyActionCreatedAsync.
                var getActionsTask = _isWaitingForActionLIst ? InitActionComboBox() : null;

                if (!_isWaitingForActionLIst)
                {
                    InitActionComboBoxFromLocalFile();
                }
                
                _manager.MonitorClientAdded += OnMonitorClientAdded;
                _manager.MonitorClientRemoved += OnMonitorClientRemoved;

                _monitors = _manager.GetMonitors().ToHashSet();
                foreach (var monitor in _monitors)
                {
                    // This guard stops a monitor already tracked from an earlier reload from
                    // getting a second StateChanged handler.
                    if (!_monitorStatus.ContainsKey(monitor.ClientId))
                    {
                        _monitorStatus.Add(monitor.ClientId, monitor.State);
                        monitor.StateChanged += OnMonitorStateChanged;
                    }
                }
                
                if(HasAutomatedActionInLicense)
                    isAnyActionExists = await InitActionsListAsync(isAnyActionExists, getActionsTask);
                
                // Shows the no-running-monitor message only when no other message is already
                // shown.
                InitMonitorsError();

                // roleCount is the member count of the role found under the fixed id; if no such
                // role is found, it stays 0.
                int roleCount = 0;
                if (SecurityPolicyFactory.Instance.SecurityRolesState.TryGetCustomOrBuiltInRole("7A221FA4-AF92-4370-880B-937B69C50430", out RoleModel adminstrators))
                {
                    roleCount = adminstrators.RoleMembers.Count;
                }

                // The wizard opens on its own only when every condition holds: checked loading
                // mode, permission to change rights, no allowed action for these entities or for
                // others, zero members in that role, a license, no earlier confirmed wizard and no
                // action already chosen. For example, one allowed SBA of any entity type fills
                // _managerSBAs or sets isAnyActionExists, and that blocks it.
                if (_isWaitingForActionLIst && AllowedToChangePermission && _managerSBAs.Count == 0 && !isAnyActionExists && roleCount == 0
                    && HasAutomatedActionInLicense && !_userPressedWizardAA && string.IsNullOrEmpty(CurrentActionID))
                {
                    log.Error("Start Wizard automatically");
                    BtnWizardAA_Click(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// In checked mode it waits for the scan. Otherwise the list was already filled
        /// synchronously, and only the stored selection and template are applied, and only when the
        /// list has items.
        /// </summary>
        private async Task<bool> InitActionsListAsync(bool isAnyActionExists, Task<bool[]> getActionsTask)
        {
            log.Debug($"Enter InitActionsList");
            if (_isWaitingForActionLIst)
            {
                isAnyActionExists = await IsAnyActionCreatedAsync(isAnyActionExists, getActionsTask);
            }
            else
            {
                if (cmbActionList.Items.Count > 0)
                {
                    InitComboBoxesFromAction();
                }
            }

            return isAnyActionExists;
        }

        /// <summary>
        /// Templates and action type are set up before the wait, so they are ready while the scan
        /// finishes. The result is true when any task reported true, which InitAction does only for
        /// an allowed SBA outside the current entity set.
        /// </summary>
        private async Task<bool> IsAnyActionCreatedAsync(bool isAnyActionExists, Task<bool[]> getActionsTask)
        {
            log.Debug("Enter InitActionComboBoxAsync");
            InitTemplatesAndActionType();

            bool[] results = await getActionsTask;
            isAnyActionExists = results.Any(x => x);

            return isAnyActionExists;
        }

        /// <summary>
        /// Engine-less loading clears the message area, filters descriptors to the entity set and
        /// lists one item per root id.
        /// </summary>
        private void FinishLoadAction()
        {
            log.Debug($"Inside _isFromCommonConfigurationManager - _cloudRepository is NULL = {_cloudRepository == null}, _entities = {_entities}");
            fillErrorCombobox(null);

            var filteredActions = new List<SBADescriptor>();   
            foreach (SBADescriptor desc in _cloudRepository)
            {
                if (_entities.Contains((eEntityType)desc.ExecutionDescriptor.AtomicEntityEx))
                {
                    filteredActions.Add(desc);
                }
            }

            // Take the MAX version on SBA and add to the actions combobox
            foreach (var item in filteredActions.GroupBy(x => x.RootSBAId).Select(x => x.OrderByDescending(y => new System.Version(y.Version)).First()))
            {
                // Each item is the highest version of its root id. Versions compare numerically
                // through System.Version, so 1.10 wins over 1.9 where a text comparison would pick
                // 1.9.
                cmbActionList.Items.Add(item);
            }

            // Selection and template are applied only when something was listed.
            if (cmbActionList.Items.Count > 0)
            {
                InitComboBoxesFromAction();
            }
        }

        private void ReadWizardAutoLaunchSetting()
        {
            // Only a missing key leaves the flag untouched: GetValue is given true as its default,
            // so an existing key without the value yields true. Convert.ToBoolean accepts the
            // strings "True" or "False", or a number, where any non-zero value is true.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PRODUCT_ROOT_REGISTRY_PATH))
            {
                object value = key?.GetValue(REG_KEY_AA_WIZARD_AUTO_LAUNCH, true);
                if (value != null)
                {
                    _isWaitingForActionLIst = Convert.ToBoolean(value);
                }
            }
        }

        #region permissions
        /// <summary>
        /// The engine-less path grants every right; on the engine path, any check that throws
        /// counts as denied.
        /// </summary>
        private void InitPermissions()
        {
            // Check that we can use the AA feature
            if (isFromCommonConfigurationManager)
            {
                AllowedToCreateAutoAction = true;
                HasAutomatedActionInLicense = true;
                AllowedToChangePermission = true;
                return;
            }

            try
            {
                AllowedToCreateAutoAction = SecurityPolicyFactory.Instance.IsAllowCreateAutoAction();
            }
            catch (Exception)
            {
                log.Error("CreateAutomatedActions not allowed");
                AllowedToCreateAutoAction = false;
            }
            try
            {
                AllowedToChangePermission = _triggerScope.IsAllowedToChangePermission();
            }
            catch (Exception)
            {
                log.Error("ChangePermission not allowed");
                AllowedToChangePermission = false;
            }

            // The license flag is also true during the trial period, and every later enable and
            // message depends on it.
            HasAutomatedActionInLicense = _engine.RestrictionsManager.LicenseInfo.AutomatedActions || _engine.RestrictionsManager.IsInAATrialPeriod;

            if (!(HasAutomatedActionInLicense))
            {
                log.Error("Using Automated Actions declined by License");
            }
        }
        #endregion

        #region ActionCombobFromNewDrawingDLL
        /// <summary>
        /// Exceptions during drawing are logged here instead of escaping from the paint event.
        /// </summary>
        private void OnActionDraw(object sender, DrawItemEventArgs e)
        {
            try
            {
                OnActionDrawUnsafe(sender, e);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("An exception occure on {0}", ex);
            }
        }

        private void OnActionDrawUnsafe(object sender, DrawItemEventArgs e)
        {
            // A negative index is the edit area when nothing is selected, so only the background
            // and focus are drawn.
            if (e.Index < 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                return;
            }

            SBADescriptor adescriptor = null;

            var reason = AutoActionDeclineReason.NotSet;
            // Items from the checked load carry their reason. A reason counts only once the
            // security check has run, so unchecked items from the local load are treated as
            // NotSet.
            if (cmbActionList.Items[e.Index] is ActionSbaVersionControl action)
            {
                adescriptor = action.sBAVersion.SBADescriptor;
                reason = action.wasSecurityPolicyChecked ? action.autoActionDeclineReason : AutoActionDeclineReason.NotSet;
            }
            else if (cmbActionList.Items[e.Index] is SBADescriptor sBADescriptor)
            {
                adescriptor = sBADescriptor;
            }

            // With an engine, any item not Allowed is drawn gray, so unchecked items stay gray
            // until they are selected and checked. Engine-less items are black unless the user may
            // not create automated actions.
            if ((!isFromCommonConfigurationManager 
                 && reason != AutoActionDeclineReason.Allowed)
                 || !AllowedToCreateAutoAction)
            {
                // Disable the action
                drawComboboxText(e,
                    adescriptor,
                    Brushes.Gray);
            }
            else
            {
                // Enable the action
                drawComboboxText(e,
                    adescriptor,
                    Brushes.Black);
            }

        }

        /// <summary>
        /// A null descriptor draws nothing, not even the background.
        /// </summary>
        private void drawComboboxText(DrawItemEventArgs e, SBADescriptor adescriptor, Brush brus)
        {
            if (adescriptor == null)
                return;

            e.DrawBackground();
            var brush = brus;

            // A highlighted item has a non-white background, so the text switches to white to stay
            // readable.
            if (e.BackColor != Color.White)
            {
                brush = Brushes.White;
            }
            e.Graphics.DrawString(adescriptor.Name, scriptFont, brush, e.Bounds);
            e.DrawFocusRectangle();
        }

        #endregion
        /// <summary>
        /// Set SBAs repository
        /// </summary>
        /// <param name="collection"></param>
        public async Task SetCloudRepository(SBADescriptorCollection collection)
        {
            // A null collection is ignored and causes no reload; a non-null one replaces the
            // previous set and reloads the whole control.
            if (collection != null)
            {
                log.Debug("SetCloudRepository - _cloudRepository not NULL");
                _cloudRepository = collection;

                await InternalInit();
            }
        }

        /// <summary>
        /// Finalizes the edited Script Actions and reloads the control
        /// </summary>
        private async Task SetAutoActionDeclineReasonNoSecurityPolicy(object descriptors)
        {
            // Anything that is not a non-empty SBADescriptorCollection finalizes nothing, but the
            // return still passes through the finally, so the control reloads in every case.
            var collection = descriptors as SBADescriptorCollection;
            try
            {
                if (collection == null || !collection.Any()) return;

                try
                {
                    // Finalizing needs a connected cloud repository and the right to manage
                    // script-based actions. All edited descriptors go into one batch, which is
                    // submitted once; any exception here is swallowed so the reload still follows.
                    if (_engine.ZalriVioStore.CloudRepository.IsConnected
                        && SecurityPolicyFactory.Instance.IsAllowManageScriptbasedActons())
                    {
                        var batch = _engine.SbaComponent.InitializeBatchUpdate();
                        foreach (var item in collection)
                        {
                            _engine.ZalriVioStore.SharedRepository.FinalizeScript(item, batch);
                        }

                        await _engine.SbaComponent.SubmitChanges(batch, false);
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // The reload runs on the UI thread. When called from another thread, the async
                // lambda is invoked there and Invoke returns at its first await, without waiting
                // for the whole reload.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(async () => await InternalInit()));
                }
                else
                {
                    await InternalInit();
                }
            }
        }

        #region SetEntityTypesFromTrigger
        /// <summary>
        /// Sets the incident type - according to the trigger.
        /// </summary>
        /// <param name="typeOfIncident"></param>
        /// <param name="triggerItem"></param>
        public void InitEntities(eIncidentType typeOfIncident, IncidentTriggerManageItem triggerItem)
        {
            // When schedule settings exist, the trigger's record type decides the incident type
            // instead of the passed value; in either case the entity set comes from the incident
            // type.
            if (triggerItem?.ConfigElement?.TriggerScheduleSettings != null)
            {
                typeOfIncident = AlertsFactory.RecordToIncidentStressType((eEntityType)triggerItem.ConfigElement.TriggerScheduleSettings.TriggerRecordType);
            }

            _entities = AlertsFactory.StressTypeToEntity(typeOfIncident);
        }
        #endregion

        /// <summary>
        /// Clear the actions inside the combobox
        /// </summary>
        private void ClearActionCombobox()
        {
            // Marshals to the UI thread and returns, so the body below runs only there.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => ClearActionCombobox()));
                return;
            }

            // Items are removed from the front one at a time until none remain, and then selection
            // and text are reset so no stale entry stays shown.
            while (cmbActionList.Items.Count > 0)
            {
                cmbActionList.Items.Remove(cmbActionList.Items[0]);
            }
            cmbActionList.SelectedText = string.Empty;
            cmbActionList.SelectedItem = null;
            cmbActionList.Text = string.Empty;
            cmbActionList.Refresh();
        }

        private void InitActionType()
        {
            log.Debug($"Enter InitActionType, _action is Null = {_action == null}");
            string actionType = string.Empty;
            // Falls back to index 0 when the stored ActionType is absent, empty or not in the
            // list.
            int index = 0;
            if (_action != null && _action.Properties.TryGetValue("ActionType", out TriggerActionProperty property))
            {
                actionType = property.Value;
            }

            if (!string.IsNullOrEmpty(actionType) && cmbActionTypes.Items.Contains(actionType))
            {
                index = cmbActionTypes.Items.IndexOf(actionType);
            }
            cmbActionTypes.SelectedIndex = index;
        }

        private void InitComboBoxesFromAction()
        {
            log.Debug($"Enter InitComboBoxesFromAction, _action is Null = {_action == null}");
            string templateId;
            if (_action == null)
            {
                // Fixed default template id used when there is no action or its TemplateId is
                // empty; InitTemplatesAndActionType uses the same fallback.
                templateId = "7F6C6B08-BDC0-4B96-8851-A424DB0D4DA1";
            }
            else
            {
                templateId = _action.TemplateId.IsNullOrEmpty() ? "7F6C6B08-BDC0-4B96-8851-A424DB0D4DA1" : _action.TemplateId;
                log.Debug($"InitComboBoxesFromAction, template id = {templateId}");
                InitActionType();
                InitSelectedActionInComboBox();
            }

            // The template selector is initialised only with an engine, since it needs one.
            if (!isFromCommonConfigurationManager)
            {
                ucTemplateSelection.Init(_engine, templateId, TemplateFormatType.General);
            }
        }

        private void InitSelectedActionInComboBox()
        {
            log.Debug($"Enter InitSelectedActionInComboBox, is from CCM = {isFromCommonConfigurationManager}");
            // Matches by root id against the value from GetActionID. The engine path checks both
            // raw SBAVersion items and wrapper items, and the engine-less path checks descriptors;
            // when nothing matches, the selection is left as it was.
            string actionID = GetActionID();
            if (!isFromCommonConfigurationManager)
            {
                foreach (var item in cmbActionList.Items)
                {
                    // Try to get the version
                    var version = item as SBAVersion ?? (item as ActionSbaVersionControl)?.sBAVersion;
                    if (version?.SBARootId != actionID)
                        continue;
                    cmbActionList.SelectedItem = item;
                    break;
                }
            }
            else
            {
                foreach (var item in cmbActionList.Items)
                {
                    if ((item as SBADescriptor)?.RootSBAId != actionID)
                        continue;
                    cmbActionList.SelectedItem = item;
                    break;
                }
            }
        }

        private string GetActionID()
        {
            // A stored ActionID wins. When it is missing or empty, the id of the current selection
            // is used, for instance on a reload that follows a selection made in this session.
            string actionID = string.Empty;
            if (_action != null && _action.Properties.TryGetValue("ActionID", out TriggerActionProperty property))
            {
                actionID = property.Value;
            }
            if (actionID == string.Empty)
            {
                actionID = CurrentActionID;
            }
            return actionID;
        }

        // Raised when a monitor is removed from the list
        private void OnMonitorClientRemoved(object sender, MonitorClientRemovedEventArgs e)
        {
            foreach (WcfDorveTiaClientManager monitor in _monitors)
            {
                // Stops right after removing, so the set is not enumerated again after it has
                // changed. The client's entry stays in _monitorStatus.
                if (monitor.ClientId != e.ClientId.ToString()) continue;
                monitor.StateChanged -= OnMonitorStateChanged;
                _monitors.Remove(monitor);
                break;
            }
        }

        // Raised a monitor is added to the list
        private void OnMonitorClientAdded(object sender, MonitorClientAddedEventArgs e)
        {
            // Clients the manager cannot resolve are ignored. An added monitor's state enters
            // _monitorStatus only with its first StateChanged.
            if (!_manager.TryGetClientManager(e.ClientId, out WcfDorveTiaClientManager monitor)) return;
            monitor.StateChanged += OnMonitorStateChanged;
            _monitors.Add(monitor);
        }

        // Raised when a monitors state changed
        private void OnMonitorStateChanged(object sender, StateChangedEventArgs e)
        {
            if (!(sender is WcfDorveTiaClientManager monitor)) return;
            // The indexer adds or overwrites the entry, and the monitor message is then
            // re-evaluated against the new states.
            _monitorStatus[monitor.ClientId] = e.NewState;
            InitMonitorsError();
        }


        /// <summary>
        /// Maps a decline reason to a message and shows it. Allowed, NotSet and any reason not
        /// listed give no message, which clears the panel through fillErrorCombobox(null).
        /// </summary>
        private void SetError(AutoActionDeclineReason reason)
        {
            string[] errorMassages = null;
            _isExternalErrorShown = true;
            // The edit link is hidden first and shown again only in the credential and computer
            // cases, when the user may manage script-based actions.
            linkError.Visible = false;

            switch (reason)
            {
                case AutoActionDeclineReason.DeclinedBySecurity:
                    errorMassages = GetErrorMessage(reason);
                    break;

                // A signature decline shows a fixed text about interactive parameters and never
                // shows the edit link.
                case AutoActionDeclineReason.DeclinedBySBASignature:
                    errorMassages = new string[]
                    {
                        "Interactive Script Actions that prompt for parameters upon execution are not supported as automated actions. To use it for automation anyway, add default values to all parameters."
                    };
                    log.Error("Signature error not allowed");

                    if (SecurityPolicyFactory.Instance.IsAllowManageScriptbasedActons())
                    {
                        log.Error("ManageScriptbasedActons not allowed");
                    }
                    break;

                // Credential and computer declines show their text; the edit link is added only
                // when the user may manage script-based actions.
                case AutoActionDeclineReason.DeclinedByDefaultCred:
                {
                    errorMassages = new string[]
                    {
                                "To automate Script Actions that prompt for credentials upon execution, you must specify the credentials within the Script Action."
                    };

                    if (SecurityPolicyFactory.Instance.IsAllowManageScriptbasedActons())
                    {
                        log.Error("ManageScriptbasedActons not allowed");

                        errorMassages = new string[]
                        {
                                "To automate Script Actions that prompt for credentials upon execution, you must specify the credentials within the Script Action."
                        };
                        linkError.Visible = true;
                    }
                    break;
                }

                case AutoActionDeclineReason.DeclinedByDefaultComputer:
                {
                    errorMassages = new string[]
                    {
                            "To automate Script Actions that prompt for machine upon execution you must specify the default machine within the Script Action."
                    };
                    if (SecurityPolicyFactory.Instance.IsAllowManageScriptbasedActons())
                    {
                        errorMassages = new string[]
                        {
                            "To automate Script Actions that prompt for machine upon execution you must specify the default machine within the Script Action."
                        };
                        linkError.Visible = true;
                    }
                    break;
                }
            }

            fillErrorCombobox(errorMassages);

            // Any shown message also clears ActionID, so ValidateProperties rejects the selection.
            if (errorMassages != null)
            {
                ActionID = string.Empty;
            }
        }

        private SBADescriptor GetSBADescriptor()
        {
            // Resolves the descriptor whether the selection is a raw SBAVersion or a wrapper; an
            // engine-less descriptor item gives null, so the edit link does nothing there.
            SBAVersion version = cmbActionList.SelectedItem as SBAVersion ?? (cmbActionList.SelectedItem as ActionSbaVersionControl)?.sBAVersion;
            if (version == null)
                return null;
            return version.SBADescriptor;
        }

        private bool HasSbaDescriptorChanged(SBADescriptor original, SBADescriptor updated)
        {
            // Any difference that the configuration adapter reports between the two descriptors
            // counts as a change.
            return !ConfigurationAdapter<SBADescriptor>.GetElementUpdates(updated, original).IsEmpty;
        }

        private string[] GetErrorMessage(AutoActionDeclineReason reason)
        {
            // Gives messages for the three reasons handled below. Any other reason, or NotSet when
            // creation is permitted, returns null; where the user may change permissions, the text
            // also points to the wizard link.
            string[] errorMassages = null;
            switch (reason)
            {
                case AutoActionDeclineReason.DeclinedBySecurity:
                    {
                        errorMassages = new string[]
                        {
                             "According to the security policy, the selected Script Action cannot be used as an automated action within the specified scope of this Incident Trigger."
                        };

                        if (AllowedToChangePermission)
                        {
                            errorMassages = new string[]
                            {
                                "According to the security policy, the selected Script Action cannot be used as an automated action within the specified scope of this Incident Trigger. " +
                                "Click the link below to run the automated-actions setup wizard, which will help you define which users are allowed to create automated actions, and which Script Actions can be automated."
                            };
                        }
                        break;
                    }

                case AutoActionDeclineReason.NotSet:
                    {
                        if (!AllowedToCreateAutoAction)
                        {
                            errorMassages = new string[]
                            {
                                "In order to assign an automated follow-up action to an Incident Trigger, " +
                                "you must have the Create Automated Actions permission in the Security Policy."
                            };

                            if (AllowedToChangePermission)
                            {
                                errorMassages = new string[]
                                {
                                    "In order to assign an automated follow-up action to an Incident Trigger, " +
                                    "you must have the Create Automated Actions permission in the Security Policy. " +
                                    "Click the link below to run the automated-actions setup wizard, which will help you define which users are allowed to create automated actions, " +
                                    "and which Script Actions can be automated."
                                };
                            }
                        }

                        break;
                    }

                case AutoActionDeclineReason.DeclineByLicense:
                    {
                        // The license message includes the sales contact returned by
                        // ConsoleEdition.
                        errorMassages = new string[]
                        {
                           "To use automated actions, you must have a special license. To upgrade your license, please contact " + CalnoRix.ZalriVio.ConsoleEdition.GetSalesEmail() + "."
                        };
                        break;
                    }
            }

            return errorMassages;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached from the manager and from every tracked monitor so those
            // objects no longer call into this control after it is disposed.
            if (disposing && _manager != null)
            {
                _manager.MonitorClientAdded -= OnMonitorClientAdded;
                _manager.MonitorClientRemoved -= OnMonitorClientRemoved;
            }
            if (disposing && _monitors != null)
            {
                foreach (var monitor in _monitors)
                {
                    monitor.StateChanged -= OnMonitorStateChanged;
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void fillErrorCombobox(string[] errorMassages)
        {
            // Null hides the message, icon and link and collapses the top row; any other value
            // sets the row height from the total message length.
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => fillErrorCombobox(errorMassages)));
                return;
            }
            int length = 0;

            if (errorMassages != null)
            {
                foreach (string s in errorMassages)
                {
                    length += s.Length;
                }
                // Integer division by 50 gives a rough line count. For example, 230 characters
                // give 4 and an 18 percent row, 300 give 6 and 40 percent, and 400 give 8 and 50
                // percent.
                length /= 50;
            }

            if (errorMassages == null)
            {
                _isExternalErrorShown = false;
                tbError.Visible = false;
                linkError.Visible = false;
                lblErrorIcon.Visible = false;
                cmbActionTypes.Enabled = true;
                cmbActionList.Enabled = true;

                // There are no templates on the engine-less path, so the template picker and its
                // label are hidden.
                if (isFromCommonConfigurationManager)
                {
                    ucTemplateSelection.Visible = false;
                    label1.Visible = false;
                }
                tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Percent;
                tableLayoutPanel1.RowStyles[0].Height = 0f;
                // Called after the enables above, so the final enabled state follows permissions
                // and license.
                DisableMonitorControls();

                return;
            }

            if (length <= 4)
            {
                tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Percent;
                tableLayoutPanel1.RowStyles[0].Height = 18f;
            }
            else if (length > 4 && length <= 6)
            {
                tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Percent;
                tableLayoutPanel1.RowStyles[0].Height = 40f;
            }
            else
            {
                tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Percent;
                tableLayoutPanel1.RowStyles[0].Height = 50f;
            }

            _isExternalErrorShown = true;

            tbError.ForeColor = Color.Red;
            tbError.BorderStyle = BorderStyle.None;
            tbError.Lines = errorMassages;
            tbError.Visible = true;
            lblErrorIcon.Visible = true;
            DisableMonitorControls();
        }

        /// <summary>
        /// Enables the controls according to the permissions and the license
        /// </summary>
        private void DisableMonitorControls()
        {
            // The wizard needs the right to change permissions, a license and an engine; both
            // lists need the right to create automated actions and a license.
            btnWizardAA.Enabled = AllowedToChangePermission && HasAutomatedActionInLicense && !isFromCommonConfigurationManager;
            cmbActionList.Enabled = cmbActionTypes.Enabled = AllowedToCreateAutoAction && HasAutomatedActionInLicense;
        }

        private bool MonitorStatusCheck()
        {
            // Returns false when no state is known yet; otherwise one running monitor is enough
            // for true.
            if (_monitorStatus.Count == 0)
                return false;

            foreach (var monitor in _monitorStatus)
            {
                if (monitor.Value == eMonitorStatus.Running)
                {
                    return true;
                }
            }
            return false;
        }

        private void InitMonitorsError()
        {
            // Nothing is shown while another message occupies the panel; the flag is checked
            // before marshalling.
            if (_isExternalErrorShown)
                return;

            if (InvokeRequired)
            {
                Invoke(new System.Action(() => InitMonitorsError()));
                return;
            }

            if (MonitorStatusCheck())
                return;

            tbError.ForeColor = Color.Red;
            tbError.BorderStyle = BorderStyle.None;
            // Shown only when no tracked monitor is Running, including when none is tracked.
            string[] errorMassages = new string[]
            {
                "To use Automated Actions, a ZalriVio Monitor must be running in the organization. You can set up a Monitor in the Settings window, in the Monitors tab."
            };
            fillErrorCombobox(errorMassages);
        }

        /// <summary>
        /// Check whether the Script Action can be used as an automated action
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private AutoActionDeclineReason GetAutoActionDeclineReason(SBAVersion version)
        {
            // A null version gives NotSet, and a security-policy refusal gives DeclinedBySecurity;
            // otherwise the version's signature check against the engine decides.
            AutoActionDeclineReason reason = AutoActionDeclineReason.NotSet;
            if (version == null)
                return reason;
            if (!PermissionOnScript(version.SBARootId))
            {
                reason = AutoActionDeclineReason.DeclinedBySecurity;
                return reason;
            }
            return version.AllowedBySbaSignature(_engine);
        }

        /// <summary>
        /// Check that user has the permission to use this action
        /// </summary>
        /// <param name="rootSBAId"></param>
        /// <returns></returns>
        private bool PermissionOnScript(string rootSBAId)
        {
            // No permission entry for the root id means no restriction, so the result is true;
            // otherwise the trigger scope decides whether a monitor may run it. Failures are
            // rethrown with the id and are caught by InitAction or OnActionSelectedIndexChanged.
            if (_engine.FolderTree.RootFolder.SecurableRecord.GetPermissionEntry(rootSBAId, _engine.SecurityPoliciesComponent) == null)
                return true; //case : no item is specified at the security policy meaning full access
            try
            {
                return _triggerScope.CanBeExecutedByMonitor(rootSBAId);
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during validation of SecurityPolicy for the " + rootSBAId, ex);
            }
        }

        private void OnActionSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // On the engine-less path, the descriptor's root id becomes both ids with no
                // checks; a selection that is not a descriptor sets both to null.
                if (isFromCommonConfigurationManager == true) //CCM
                {
                    SBADescriptor adescriptor = cmbActionList.SelectedItem as SBADescriptor;
                    ActionID = CurrentActionID = adescriptor?.RootSBAId;

                }
                else
                {
                    UpdateFollowupActionType();
                }
            }
            catch (Exception ex)
            {
                // A failed check is logged and the selection stays as it is.
                log.Debug($"Exception on SBA choosing {ex}");
            }
        }

        private void UpdateFollowupActionType()
        {
            // Try to get the version
            SBAVersion version = cmbActionList.SelectedItem as SBAVersion;
            // Raw SBAVersion items are checked on every selection. Wrapper items cache the result
            // in wasSecurityPolicyChecked and autoActionDeclineReason, so the security check runs
            // at most once per listed wrapper.
            if (version != null)
            {
                _declineReason = GetAutoActionDeclineReason(version);
            }
            else
            {
                var v = cmbActionList.SelectedItem as ActionSbaVersionControl;
                version = v?.sBAVersion;

                if (v != null)
                {
                    if (v.wasSecurityPolicyChecked)
                    {
                        _declineReason = v.autoActionDeclineReason;
                    }
                    else
                    {
                        _declineReason = GetAutoActionDeclineReason(version);

                        v.autoActionDeclineReason = _declineReason;
                        v.wasSecurityPolicyChecked = true;
                    }
                }
            }
            CurrentActionID = version?.InstructionId;

            // Clears any mark that ValidateProperties left on the list before the new reason is
            // shown.
            SetTextInsideErrorHandler(cmbActionList, string.Empty);
            SetError(_declineReason);

            // A declined selection leaves ActionID empty and skips the redraw.
            if (_declineReason != AutoActionDeclineReason.Allowed)
            {

                ActionID = string.Empty;
                return;
            }

            // Get the instruction identifier for the version

            ActionID = version?.InstructionId;

            // Redraws so that the item just checked turns from gray to black.
            cmbActionList.Refresh();
        }

        private void InitTemplatesAndActionType()
        {
            log.Debug($"Enter InitTemplatesAndActionType, _action is Null = {_action == null}");
            // Without an action, the default template id is used; otherwise the action's own
            // template id is used when it has one.
            if (_action == null)
            {
                InitTemplatesAndActionType("7F6C6B08-BDC0-4B96-8851-A424DB0D4DA1");
                return;
            }

            string templateId = _action.TemplateId.IsNullOrEmpty() ? "7F6C6B08-BDC0-4B96-8851-A424DB0D4DA1" : _action.TemplateId;
            InitTemplatesAndActionType(templateId);
        }

        private void InitTemplatesAndActionType(string templateId)
        {
            log.Debug($"Enter InitTemplatesAndActionTypeWithTemplateId, template id = {templateId}");

            // The template selector is set up first, and then the stored action type is selected.
            ucTemplateSelection.Init(_engine, templateId, TemplateFormatType.General);
            InitActionType();
        }

        /// <summary>
        /// Starts one Task.Run per SBA in the local repository. The returned task completes once
        /// all have finished, with one bool per SBA in the order they were started.
        /// </summary>
        private Task<bool[]> InitActionComboBox()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var tasks = new List<Task<bool>>();
            // Read once before the tasks start, so each task compares against the same id.
            string actionId = GetActionID();

            foreach (var action in _repository.SBACollection.Values)
            {
                tasks.Add(Task.Run(() => InitAction(action, actionId)));
            }

            Task<bool[]> result = Task.WhenAll(tasks);
            stopwatch.Stop();
            log.Debug($"Init actions list took {stopwatch.ElapsedMilliseconds} ms");

            return result;
        }

        /// <summary>
        /// Runs on a worker thread. A version that targets the current entities is listed with its
        /// reason, and is recorded in _managerSBAs when allowed. The method returns true only for
        /// an allowed version that targets other entities, which is what IsAnyActionCreatedAsync
        /// counts.
        /// </summary>
        private bool InitAction(CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain.SBA action, string currentActionId = null)
        {
            bool result = false;
            try
            {
                // An SBA with no installed version is skipped and counts as false.
                var sba = action.LatestInstalledVersion;

                if (sba != null)
                {
                    InstructionInfo info = null;
                    try
                    {
                        // A version whose instruction info cannot be built is logged and skipped,
                        // counting as false.
                        info = sba.CreateInsructionInfo();
                    }
                    catch (InvalidOperationException)
                    {
                        log.Error(sba.SBADescriptor.Name + " CreateInstructionInfo Error");
                        return result;
                    }

                    // Checks that the SBA targets the monitored entity.
                    if (_entities.Contains((eEntityType)info.AtomicEntity))
                    {
                        AutoActionDeclineReason reason = GetAutoActionDeclineReason(sba);
                        if (reason == AutoActionDeclineReason.Allowed)
                        {
                            _managerSBAs.Add(info.Title, sba);
                        }

                        var cvc = new ActionSbaVersionControl(sba, reason, true);
                        InitSelectedActionInComboBox(cvc, currentActionId);
                    }
                    else if (GetAutoActionDeclineReason(sba) == AutoActionDeclineReason.Allowed)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error in InitAction", ex);
            }

            return result;
        }

        private void InitSelectedActionInComboBox(ActionSbaVersionControl cvc, string actionID)
        {
            // Reached from worker threads. The helper receives this method and its arguments; when
            // it returns true, the call is left to it and this one stops, so the list is touched
            // here only when it returns false.
            if (sxGeneralHelper.QueueSafeInvoke(this, MethodBase.GetCurrentMethod(), new object[] { cvc, actionID }))
            {
                return;
            }

            cmbActionList.Items.Add(cvc);
            // Selecting the stored action here raises SelectedIndexChanged, which checks it and
            // sets ActionID.
            if (actionID != null && cvc.sBAVersion.SBARootId.Equals(actionID))
            {
                cmbActionList.SelectedItem = cvc;
            }
        }

        /// <summary>
        /// Synchronous unchecked load used when the registry value is false; each listed item is
        /// drawn gray until it is selected.
        /// </summary>
        private void InitActionComboBoxFromLocalFile()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            foreach (var action in _repository.SBACollection.Values)
            {
                InitActionWithoutSecurutyPolicy(action);
            }
            stopwatch.Stop();
            log.Info($"Init actions list took {stopwatch.ElapsedMilliseconds} ms");
        }

        private void InitActionWithoutSecurutyPolicy(CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain.SBA action)
        {
            try
            {
                var sba = action.LatestInstalledVersion;

                if (sba != null)
                {
                    InstructionInfo info = null;
                    try
                    {
                        info = sba.CreateInsructionInfo();
                    }
                    catch (InvalidOperationException)
                    {
                        log.Error($"{sba.SBADescriptor?.Name} CreateInstructionInfo Error");
                        return;
                    }

                    // Checks that the SBA targets the monitored entity.
                    if (!_entities.Contains((eEntityType)info.AtomicEntity))
                    {
                        return;
                    }

                    // The reason is NotSet with no check done, so UpdateFollowupActionType
                    // computes it on first selection.
                    var cvc = new ActionSbaVersionControl(sba, AutoActionDeclineReason.NotSet, false);
                    cmbActionList.Items.Add(cvc);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error in InitActionNoSecurityPolicy", ex);
            }
        }

        /// <summary>
        /// Gets the instruction identifier for the selected combobox value.
        /// </summary>
        /// <returns>The ZalriVio InstructionIdentifier string</returns>
        public TriggerAction GetAction()
        {
            // Returns null when there is no stored action or no selection; otherwise it writes the
            // selection into the same TriggerAction given to Init and returns that object.
            if (_action == null)
            {
                return null;
            }
            // Applied for both email and script actions
            if (cmbActionList.SelectedItem == null)
            {
                return null;
            }
            // Wrappers unwrap to their SBAVersion so the properties describe the version;
            // engine-less descriptors are written as they are.
            if (cmbActionList.SelectedItem is ActionSbaVersionControl version)
            {
                SetTriggerActionProp(version.sBAVersion);
            }
            else
            {
                SetTriggerActionProp(cmbActionList.SelectedItem);
            }

            return _action;
        }

        private TriggerAction SetTriggerActionProp(object item)
        {
            // Properties are keyed by GetKey, so each assignment replaces any older value with the
            // same key. ActionType and ActionName both take the item's ToString, ActionID is empty
            // for a declined selection, and Modifier is the current domain and user.
            var triggerActionProperty = new TriggerActionProperty();
            triggerActionProperty = new TriggerActionProperty() { Name = "ActionType", Value = item.ToString() };
            _action.Properties[triggerActionProperty.GetKey()] = triggerActionProperty;

            triggerActionProperty = new TriggerActionProperty() { Name = "ActionName", Value = item.ToString() };
            _action.Properties[triggerActionProperty.GetKey()] = triggerActionProperty;

            triggerActionProperty = new TriggerActionProperty() { Name = "MailAddress", Value = string.Empty };
            _action.Properties[triggerActionProperty.GetKey()] = triggerActionProperty;

            triggerActionProperty = new TriggerActionProperty() { Name = "ActionID", Value = ActionID };
            _action.Properties[triggerActionProperty.GetKey()] = triggerActionProperty;

            triggerActionProperty = new TriggerActionProperty() { Name = "Modifier", Value = $"{Environment.UserDomainName}\\{Environment.UserName}" };
            _action.Properties[triggerActionProperty.GetKey()] = triggerActionProperty;

            // Stored as "True" or "False", the form InternalInit reads back into the checkbox.
            triggerActionProperty = new TriggerActionProperty() { Name = "SendOutPut", Value = SendOutputTxt.Checked.ToString() };
            _action.Properties[triggerActionProperty.GetKey()] = triggerActionProperty;

            // The template id changes only when the selector's id resolves to a known template;
            // otherwise the previous one stays.
            if (!isFromCommonConfigurationManager)
            {
                var tempelate = _engine.EmailTemplateManager.GetTemplateById(ucTemplateSelection.SelectedTemplateId);

                if (tempelate != null)
                    _action.TemplateId = tempelate.TemplateId;
            }

            return _action;
        }

        /// <summary>
        /// Set the text inside it (marking as a shown error - it's simpler to clear the error this way) :)
        /// </summary>
        /// <param name="control"></param>
        /// <param name="text"></param>
        private void SetTextInsideErrorHandler(Control control, string text)
        {
            // Empty text removes the error provider's icon from the control.
            errorProvider1.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
            errorProvider1.SetError(control, text);
        }

        /// <summary>
        /// Validates the selected combo box value is valid.
        /// </summary>
        /// <returns>True if valid, otherwise false</returns>
        public bool ValidateProperties()
        {
            // Rejects an empty selection, an empty ActionID left by a declined selection, or a
            // missing create permission. Only after that does it require a template when output is
            // sent by e-mail on the engine path.
            if (cmbActionList.SelectedItem == null || string.IsNullOrEmpty(ActionID) || AllowedToCreateAutoAction == false)
            {
                SetTextInsideErrorHandler(cmbActionList, "Please select a valid Script Action.");
                return false;
            }
            // If the output is sent by e-mail
            if (SendOutputTxt.Checked && !isFromCommonConfigurationManager && string.IsNullOrWhiteSpace(ucTemplateSelection.SelectedTemplateId))
            {
                SetTextInsideErrorHandler(ucTemplateSelection, "Template must be selected");
                return false;
            }
            return true;
        }

        /// <summary>
        /// If no E-mail declared + sending the output is selected shows an error.
        /// </summary>
        private void CheckIfNoEmailProvided()
        {
            // The warning is placed on the checkbox; when it does not apply, the error on the
            // template selector is cleared instead.
            if (SendOutputTxt.Checked && !_hasEmail)
            {
                const string errorMessage = "No e-mail alerts are configured for this Incident Trigger!\nThe output is sent to the recipients specified in the \"Send an e-mail \n" + "alert\" follow-up action. This follow-up action must be configured \n" +
                                            "before you select this option here.";
                errorProvider1.SetIconAlignment(SendOutputTxt, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetIconPadding(SendOutputTxt, 5);
                errorProvider1.SetError(SendOutputTxt, errorMessage);
            }
            else
            {
                SetTextInsideErrorHandler(ucTemplateSelection, string.Empty);
            }
        }

        private void chbSendResults_CheckedChanged(object sender, EventArgs e)
        {
            // Rechecks the e-mail warning and enables the template picker only while output is
            // being sent.
            CheckIfNoEmailProvided();
            ucTemplateSelection.Enabled = SendOutputTxt.Checked;
        }

        private async void BtnWizardAA_Click(object sender, System.EventArgs e)
        {
            // Runs on a user click and on InternalInit's automatic start; each unlicensed run
            // counts as an attempt.
            if (!HasAutomatedActionInLicense)
                _engine.AAUseAttempt++;

            using (var dlg = new ActionPermissinDialog())
            {
                dlg.Init(false);
                // Only OK marks the wizard as used and reloads the control; cancelling changes
                // nothing.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _userPressedWizardAA = true;
                    await InternalInit();
                }
            }
        }

        private async void LinkError_Click(object sender, System.EventArgs e)
        {
            // The link applies only to credential and computer declines, the two cases in which
            // SetError can show it.
            if (_declineReason != AutoActionDeclineReason.DeclinedByDefaultCred && _declineReason != AutoActionDeclineReason.DeclinedByDefaultComputer)
                return;

            SBADescriptor sBADescriptor = GetSBADescriptor();
            if (sBADescriptor == null) return;
            var archStatus = new SBAEditorStatus(sBADescriptor);
            using (var dlg = new AddSBADialog())
            {
                dlg.Init(archStatus, false, false);
                // Cancel or an unchanged descriptor ends here; an edited one is finalized and the
                // control reloads.
                if (dlg.ShowDialog() == DialogResult.Cancel) return;
                // Check the SBA descriptor has changed
                if (!HasSbaDescriptorChanged(sBADescriptor, dlg.Status.SBADescriptor)) return;
                var sbaCol = new SBADescriptorCollection(){
                                dlg.Status.SBADescriptor
                            };
                await SetAutoActionDeclineReasonNoSecurityPolicy(sbaCol);
            }
        }
    }
}
