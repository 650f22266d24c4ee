/*
 * Runs a wizard dialog for adding or editing an incident trigger. The tab control's tabs are
 * hidden, so only code moves between pages. The current ePhase value names the tab to show.
 * btnNextFinish_Click and btnBack_Click work as a state machine: from the phase and the trigger
 * type they pick the next phase, initialize that page's user control with the shared TriggerItem,
 * and select the tab. Init must run first; it chooses add mode (a fresh config starting at
 * SelectType) or edit mode (a clone of the given item). Validation helpers gate leaving the filter
 * and scope pages, and CreateOrUpdateTrigger commits on Finish.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions;
using paConsole.UI.IncidentTriggers.ScheduledTriggersUI;

using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.FollowupAction;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using paConsole.UI.Dialogs.GalriRa;
using DevComponents.DotNetBar.Metro;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Controls.Templates;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public partial class AddEditTriggerDialog : MetroForm
    {
        /// <summary>
        /// Label given to btnNextFinish on the last page of the wizard, where Next commits the
        /// trigger instead of moving on.
        /// </summary>
        private const string FinishButtonText = "Finish";
        /// <summary>
        /// Label put back on btnNextFinish when Back leaves the page that showed FinishButtonText.
        /// </summary>
        private const string NextButtonText = "Next";
        private const string ServiceConfigurationName = "ServiceConfiguration";

        /// <summary>
        /// Signature of a name check that takes a string and returns a bool; the CheckIfNameExist
        /// property itself is typed as Func&lt;string, bool&gt;.
        /// </summary>
        public delegate bool CheckIfNameExistDelegate(string message);

        /// <summary>
        /// The item that every page edits. In add mode it wraps a new config. In edit mode it is a
        /// clone, so the caller's item stays untouched until CreateOrUpdateTrigger applies the
        /// changes.
        /// </summary>
        private IncidentTriggerManageItem _triggerItem;
        /// <summary>
        /// Becomes true only inside CreateOrUpdateTrigger, and only when the item is new or differs
        /// from the original and permission allows saving.
        /// </summary>
        private bool _hasChanges;
        /// <summary>
        /// The caller's item in edit mode. CreateOrUpdateTrigger compares it with the clone and
        /// writes pending changes into its ConfigElement. It stays null in add mode.
        /// </summary>
        private IncidentTriggerManageItem _originalTriggerItem;
        /// <summary>
        /// Passed through to ucScheduleAndRate1.Init each time the schedule-and-rate page is
        /// entered.
        /// </summary>
        private paFolderTree _folderTree;
        /// <summary>
        /// Passed to the schedule-and-rate and follow-up action pages when they are initialized.
        /// </summary>
        private PublicConfiguration _publicConfig;
        /// <summary>
        /// Console engine used for scope, services-config and policy checks. When it is null, Init
        /// treats the trigger as common.
        /// </summary>
        private paConsoleEngine _engine;
        /// <summary>
        /// The wizard step being shown. Its enum name is used as the key into
        /// superTabControl1.Tabs, so it must always match a tab Name set in the designer.
        /// </summary>
        private ePhase _currentPhase;
        /// <summary>
        /// Set to AdvancedCostumStress by Init for edited advanced triggers. It is also exposed
        /// publicly.
        /// </summary>
        private ePhase _OriginalPhaze;
        /// <summary>
        /// Optional check that returns true when a trigger name is already taken. When it is null,
        /// no uniqueness test is made.
        /// </summary>
        private Func<string, bool> _checkIfNameExist;
        /// <summary>
        /// True when Init received an existing trigger. It changes where Back and Next lead and
        /// whether Next on FollowupActions commits.
        /// </summary>
        private bool _isEditMode;
        /// <summary>
        /// Starts true in Init and is recomputed by VerifyPaConsoleEngineProviders. When it is
        /// false, CreateOrUpdateTrigger refuses to save changes.
        /// </summary>
        private bool _isActionAllowed;
        /// <summary>
        /// Set when the edit path re-initializes the computer-down page; read by
        /// AddEditTriggerDialog_Shown.
        /// </summary>
        private bool _repositionComputerDown;
        /// <summary>
        /// Same role as _repositionComputerDown, for the session-state page.
        /// </summary>
        private bool _repositionSessionState;
        /// <summary>
        /// Cloud descriptor collection stored by SetCloudRepository. Init hands it to the follow-up
        /// actions control before that control's Init.
        /// </summary>
        private SBADescriptorCollection _cloudDirectory;
        /// <summary>
        /// Computed in Init as engine == null. A common trigger skips the folder-scope check and
        /// scope update, and this value is passed to the filter pages.
        /// </summary>
        private bool _isCommon;

        /// <summary>
        /// Wizard steps. Each member name equals the Name of a tab in the designer (for example
        /// CostumStress matches tab "CostumStress"), because navigation looks tabs up by
        /// ToString().
        /// </summary>
        [Flags]
        public enum ePhase
        {
            SelectType = 0,
            ComputerDown = 1,
            SessionStateChanged = 2,
            CostumStress = 3,
            AdvancedCostumStress = 4,
            CustomSchedule = 5,
            Filter = 6,
            ScheduleAndRate = 7,
            FollowupActions = 8,
            Summary = 9,
            ScheduledFilter = 10
        }


        /// <summary>
        /// Logger keyed to the declaring type, used for debug output and for errors caught in the
        /// navigation handlers.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The trigger being built or edited. After the dialog closes, the caller can read it; in
        /// edit mode it is still the clone.
        /// </summary>
        public IncidentTriggerManageItem TriggerItem
        {
            get { return _triggerItem; }
            private set { _triggerItem = value; }
        }

        /// <summary>
        /// Lets the caller tell whether anything was actually saved, as opposed to OK with no
        /// differences.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set { _hasChanges = value; }
        }

        /// <summary>
        /// Public setter: before calling Init in edit mode, a caller may set a phase other than
        /// SelectType to open that page directly instead of the summary.
        /// </summary>
        public ePhase CurrentPhaze
        {
            get { return _currentPhase; }
            set { _currentPhase = value; }
        }

        /// <summary>
        /// Phase recorded for edited advanced triggers. The Summary branch of btnNextFinish_Click
        /// assigns it before the type switch picks the final phase.
        /// </summary>
        public ePhase OriginalPhaze
        {
            get
            {
                return _OriginalPhaze;
            }
            set
            {
                _OriginalPhaze = value;
            }
        }

        /// <summary>
        /// Read in CreateOrUpdateTrigger with TriggerItem.Name. A true result blocks the save and
        /// keeps the dialog open.
        /// </summary>
        public Func<string, bool> CheckIfNameExist
        {
            get { return _checkIfNameExist; }
            set { _checkIfNameExist = value; }
        }

        /// <summary>
        /// Only builds the controls. Init must be called before the dialog is used, because the
        /// pages and TriggerItem are not set up until then.
        /// </summary>
        public AddEditTriggerDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the UI for adding or editint a trigger
        /// </summary>
        /// <param name="triggerItem">The trigger to edit or null for add new</param>
        /// <param name="engine">Pa console engine</param>
        /// <param name="folderTree">Pa console folders tree</param>
        /// <param name="publicConfig">Pa console public configuration</param>
        /// <param name="isEditFollowupActions">if true the UI is for editing the followup actions for an existing trigger</param>
        /// <param name="actionType">The type of followup action to add/edit</param>
        public void Init(IncidentTriggerManageItem triggerItem, paConsoleEngine engine, paFolderTree folderTree, PublicConfiguration publicConfig, bool isEditFollowupActions = false, eIncidentTaskType actionType = eIncidentTaskType.Email)
        {
            // The configuration, folder tree and engine are kept in fields because pages deep in
            // the wizard are initialized with them long after Init returns.
            _publicConfig = publicConfig;
            _folderTree = folderTree;
            // Starts permissive. Only VerifyPaConsoleEngineProviders with a non-null engine and a
            // trigger that runs actions can turn it off.
            _isActionAllowed = true;
            _engine = engine;
            // A null engine marks the dialog as editing a common trigger. This flag is copied into
            // a new config and changes validation later.
            _isCommon = engine == null;

            if (null != triggerItem)
            {
                // An item whose Type is cast from -1 is treated exactly like null, so the dialog
                // falls into add mode for it.
                if (triggerItem.Type == (eIncidentType)(-1))
                    triggerItem = null;
            }

            TriggerItem = triggerItem;
            if (null == TriggerItem)
            {
                // In add mode the "Add New Trigger" header panel is shown and the edit header is
                // hidden; the designer starts with the opposite visibility.
                pnlAdd.Visible = true;
                pnlEdit.Visible = false;
                Text = "Add New Trigger";
                // A new config is created with IsCommon already set, so pages that read it see the
                // right scope from the first step.
                var config = new IncidentTriggerConfig();
                config.IsCommon = _isCommon;
                TriggerItem = new IncidentTriggerManageItem(config);
                // No tab is selected here: the designer's SelectedTabIndex of 0 already shows the
                // SelectType tab, which is first in the Tabs list.
                CurrentPhaze = ePhase.SelectType;
                ucSelectTriggerType1.Init(TriggerItem, ConsoleEdition.IsConsoleInCuForVirtualServersMode);

                // Back is disabled because SelectType has no earlier step.
                btnBack.Enabled = false;
            }
            else
            {
                // The original is kept only for comparison and for applying changes on commit. All
                // pages work on the clone assigned next.
                _originalTriggerItem = triggerItem;

                //--- Clone the trigger for not change the original prior apply ---//
                TriggerItem = triggerItem.Clone();

                // Must be set before any page Init below, because those calls receive _isEditMode.
                _isEditMode = true;
                // CurrentPhaze is still its default SelectType unless the caller set it before
                // Init. A different value jumps straight to that page without initializing its
                // control here.
                if (CurrentPhaze != ePhase.SelectType)
                {
                    // Permission is re-evaluated after the jump so that _isActionAllowed reflects
                    // whether this trigger runs actions.
                    superTabControl1.SelectedTab = superTabControl1.Tabs[CurrentPhaze.ToString()] as SuperTabItem;
                    VerifyPaConsoleEngineProviders();
                }
                else
                {
                    
                    // An edited trigger normally opens on its summary page. Pressing Next there
                    // walks back through the type-specific pages.
                    CurrentPhaze = ePhase.Summary;

                    // The summary is initialized even when the follow-up actions path below
                    // overrides the phase. This matters because CreateOrUpdateTrigger later calls
                    // ucTriggerSummary1.SetValues.
                    ucTriggerSummary1.Init(TriggerItem, _engine, _isEditMode);

                    // Follow-up-only editing opens the action page and immediately starts adding
                    // an action of actionType.
                    if (isEditFollowupActions)
                    {
                        CurrentPhaze = ePhase.FollowupActions;

                        //---- should be initialized before calling ucFollowupActionManagment1.Init() ---//
                        Log.Debug(String.Format("AddEditTriggerDialog:: Init - _cloudDirectory is NULL = {0}", _cloudDirectory == null));
                        // Order matters here: the cloud repository must reach the control before
                        // its Init and AddAction use it.
                        ucFollowupActionManagment1.SetCloudRepository(_cloudDirectory);
                        ucFollowupActionManagment1.Init(TriggerItem, _publicConfig, _engine);

                        // Blocks on the task returned by AddAction until the user finishes the
                        // action editor. A Cancel result cancels the whole dialog before it is
                        // shown.
                        var result = ucFollowupActionManagment1.AddAction(actionType).Result;
                        if (result == DialogResult.Cancel)
                        {
                            DialogResult = DialogResult.Cancel;
                            return;
                        }
                        // In this mode Next on FollowupActions commits, because the
                        // FollowupActions branch calls CreateOrUpdateTrigger when _isEditMode is
                        // true.
                        btnNextFinish.Text = AddEditTriggerDialog.FinishButtonText;
                    }
                    // Shows the summary or follow-up page chosen above, looked up by the phase
                    // name.
                    superTabControl1.SelectedTab = superTabControl1.Tabs[CurrentPhaze.ToString()] as SuperTabItem;
                    VerifyPaConsoleEngineProviders();
                    // Only advanced triggers get OriginalPhaze set here; for other types it keeps
                    // whatever the caller assigned.
                    if (TriggerItem.Type == eIncidentType.Advanced)
                    {
                        OriginalPhaze = ePhase.AdvancedCostumStress;  
                    }
                }
            }
        }

        /// <summary>
        /// Updates the method used to validate the unique identifier of the trigger name
        /// </summary>
        /// <param name="checkIfNameExist"></param>
        public void UpdateDelegate(Func<string, bool> checkIfNameExist)
        {
            // Replaces the name-uniqueness check used by CreateOrUpdateTrigger. Passing null turns
            // the check off.
            CheckIfNameExist = checkIfNameExist;
        }

        /// <summary>
        /// Verify that the user is allowed to create automatic actions
        /// when the trigger runs actions
        /// </summary>
        /// <returns>Return true if allowed</returns>
        private bool VerifyPaConsoleEngineProviders()
        {
            // With no engine (common triggers), no policy lookup is made and _isActionAllowed is
            // left as it was, which Init set to true.
            if (null == _engine)
                return true;

            //--- Check only in case that the trigger is with actions ---//
            if ((TriggerItem.RunAction))
            {
                //--- Check if permission allow for auto actions ---//
                IIncidentsPolicyBusinessLogic incidentsPolicyBusinessLogic = SecurityPolicyFactory.Instance;
                // The permission matters only for triggers that run actions. For example, a
                // trigger with RunAction false always yields true in the else branch.
                _isActionAllowed = incidentsPolicyBusinessLogic.IsAllowCreateAutoAction();
            }
            else
            {
                _isActionAllowed = true;
            }

            return _isActionAllowed;
        }
        /// <summary>
        /// Overload property CloudDirectory
        /// </summary>
        /// <param name="collection"></param>
        public void SetCloudRepository(SBADescriptorCollection collection)
        {
            // Logs whether a null collection arrived; this is the same value Init later reports
            // before configuring follow-up actions.
            Log.Debug(String.Format("AddEditTriggerDialog:: SetCloudRepository - collection is NULL = {0}", collection == null));
            // The value is kept for Init's follow-up path and is also forwarded to the action
            // control right away.
            _cloudDirectory = collection;
            ucFollowupActionManagment1.SetCloudRepository(collection);
        }
        /// <summary>
        /// Lets code outside the dialog advance the wizard exactly as a click on Next would,
        /// including validation and committing on the last step.
        /// </summary>
        public void PressNext()
        {
            btnNextFinish_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forward navigation. Each case validates the current page where needed, chooses the next
        /// phase from the phase and TriggerItem.Type, initializes that page, and updates Back and
        /// the button label. Cases that return early skip the tab switch at the end, so a failed
        /// check leaves the user on the same page with its error shown.
        /// </summary>
        private void btnNextFinish_Click(object sender, EventArgs e)
        {
            try
            {
                switch (CurrentPhaze)
                {
                    case AddEditTriggerDialog.ePhase.SelectType:
                        // The chosen type decides the first settings page. For example,
                        // ComputerStress goes to the standard stress page, Scheduled goes to the
                        // custom schedule page, and any type not listed (including types without
                        // their own page) goes straight to the filter page.
                        switch (TriggerItem.Type)
                        {
                            case eIncidentType.ComputerDown:
                                CurrentPhaze = ePhase.ComputerDown;
                                ucComputerDown1.Init(TriggerItem);
                                break;
                            case eIncidentType.SessionStateChanged:
                                CurrentPhaze = ePhase.SessionStateChanged;
                                ucSessionStateChanged1.Init(TriggerItem);
                                break;
                            case eIncidentType.FolderStress:
                            case eIncidentType.ComputerStress:
                            case eIncidentType.SessionStress:
                            case eIncidentType.ProcessStress:
                            case eIncidentType.AccountStress:
                            case eIncidentType.ExecutableStress:
                            case eIncidentType.HostStress:
                            case eIncidentType.DatastoreStress:
                            case eIncidentType.DSHAStress:
                            case eIncidentType.VDiskStress:
                            case eIncidentType.LogicalDiskStress:
                            case eIncidentType.NetScalerStress:
                            case eIncidentType.LoadBalancerStress:
                            case eIncidentType.LBServiceGroupStress:
                            case eIncidentType.LBServiceStress:
                            case eIncidentType.GatewayStress:
                            case eIncidentType.NICStress:
                            case eIncidentType.AvdHostPoolStress:
                            case eIncidentType.AvdWorkspaceStress:
                            case eIncidentType.AvdApplicationGroupStress:
                            case eIncidentType.FsLogixDiskStress:
                            case eIncidentType.NetScalerSTAStress:
                            case eIncidentType.CitrixLicensingStress:
                            case eIncidentType.CitrixConnectionFailureLogStress:
                            case eIncidentType.RegistrationFailureEvent:
                            case eIncidentType.RegistrationFailureIncident:
                            case eIncidentType.Uag:
                            case eIncidentType.GpuStress:
                            case eIncidentType.VGpuStress:
                                CurrentPhaze = ePhase.CostumStress;
                                ucStressLevelTrigger1.Init(TriggerItem, _isEditMode, ConsoleEdition.IsConsoleInCuForVirtualServersMode, false);
                                break;
                            case eIncidentType.Advanced:
                                CurrentPhaze = ePhase.AdvancedCostumStress;
                                // Advanced triggers reuse the stress-level control type in a
                                // second instance; the last argument true switches it to its
                                // advanced form.
                                ucAdvancedTrigger.Init(TriggerItem, _isEditMode, ConsoleEdition.IsConsoleInCuForVirtualServersMode, true);
                                break;
                            case eIncidentType.Scheduled:
                                CurrentPhaze = ePhase.CustomSchedule;
                                ucScheduleTrigger1.Init(TriggerItem, _isEditMode, true);
                                break;
                            default:
                                CurrentPhaze = ePhase.Filter;
                                ucFilterSettings1.Init(TriggerItem, _isCommon);
                                break;
                        }
                        // In edit mode Back stays disabled on the first settings page, since
                        // btnBack_Click from there returns to Summary rather than SelectType.
                        btnBack.Enabled = !_isEditMode;
                        break;
                    case AddEditTriggerDialog.ePhase.ComputerDown:
                    case AddEditTriggerDialog.ePhase.SessionStateChanged:
                    case AddEditTriggerDialog.ePhase.CostumStress:
                    case AddEditTriggerDialog.ePhase.AdvancedCostumStress:

                        // All type-specific pages except the custom schedule lead to the same
                        // filter page.
                        CurrentPhaze = ePhase.Filter;
                        ucFilterSettings1.Init(TriggerItem, _isCommon);
                        btnBack.Enabled = true;
                        break;
                    case AddEditTriggerDialog.ePhase.CustomSchedule:
                        {

                            // Both calls must succeed. InputValidate checks the schedule input,
                            // then InitializeProperties writes it into TriggerScheduleSettings. If
                            // either fails, the phase is unchanged and the page stays put.
                            if (ucScheduleTrigger1.InputValidate(TriggerItem.ConfigElement.TriggerScheduleSettings)
                                && ucScheduleTrigger1.InitializeProperties(TriggerItem.ConfigElement.TriggerScheduleSettings))
                            {
                                CurrentPhaze = ePhase.ScheduledFilter;
                                // Refreshes IsScheduled and IsService from the schedule settings
                                // just written, before the scheduled filter page is initialized.
                                VerifyScheduledTriggerProperties();
                                ucScheduledFilterSettings1.Init(TriggerItem, _isCommon);
                                btnBack.Enabled = true;
                            }
                            break;
                        }
                    case AddEditTriggerDialog.ePhase.Filter:
                        {
                            // The flags are refreshed first because ValidateFilter branches on
                            // IsScheduled and IsService.
                            VerifyScheduledTriggerProperties();
                            if (!ValidateFilter())
                                return;
                            CurrentPhaze = ePhase.ScheduleAndRate;
                            // The engine, folder tree and configuration are passed so the page can
                            // build the folder scope that ValidateFolderSelection checks on the
                            // next Next.
                            ucScheduleAndRate1.Init(TriggerItem, _engine, _folderTree, _publicConfig);
                            btnBack.Enabled = true;
                            break;
                        }
                    case AddEditTriggerDialog.ePhase.ScheduledFilter:
                        {
                            // The same validation path as the Filter case; ValidateFilter routes
                            // scheduled service triggers to the scheduled filter page's error
                            // display.
                            VerifyScheduledTriggerProperties();
                            if (!ValidateFilter())
                                return;
                            CurrentPhaze = ePhase.ScheduleAndRate;
                            ucScheduleAndRate1.Init(TriggerItem, _engine, _folderTree, _publicConfig);
                            btnBack.Enabled = true;
                            break;
                        }
                    case AddEditTriggerDialog.ePhase.ScheduleAndRate:
                        {
                            // An empty folder scope stops the wizard here, except for common
                            // triggers, which skip the check.
                            if (!ValidateFolderSelection())
                                return;

                            if (_isEditMode)
                            {
                                if (!_isCommon)
                                {
                                    // In edit mode the scope chosen on this page is pushed into
                                    // the trigger before moving on; common triggers have no folder
                                    // scope to update.
                                    ucScheduleAndRate1.UpdateTriggerScope();
                                }

                                // In edit mode the follow-up page is the last step, so the button
                                // reads Finish before that page is shown.
                                btnNextFinish.Text = AddEditTriggerDialog.FinishButtonText;
                            }

                            CurrentPhaze = ePhase.FollowupActions;
                            ucFollowupActionManagment1.Init(TriggerItem, _publicConfig, _engine);
                        }
                        break;
                    case AddEditTriggerDialog.ePhase.FollowupActions:
                        // Add mode goes on to a final summary where Finish commits. Edit mode
                        // commits from this page directly.
                        if (!_isEditMode)
                        {
                            CurrentPhaze = ePhase.Summary;
                            ucTriggerSummary1.Init(TriggerItem, _engine, _isEditMode);
                            btnNextFinish.Text = FinishButtonText;
                        }
                        else
                        {
                            // Returning skips the tab switch. CreateOrUpdateTrigger either closes
                            // the form or leaves it open on this page after a failed check.
                            CreateOrUpdateTrigger();
                            return;
                            //No break in case of edit-> next = done
                        }
                        break;
                    case AddEditTriggerDialog.ePhase.Summary:
                        {
                            // In edit mode the summary is the starting page, so Next goes into the
                            // type-specific page. In add mode the summary is the last page and
                            // Next commits.
                            if (_isEditMode)
                            {
                                CurrentPhaze = OriginalPhaze;  
                                btnBack.Enabled = true; 
                                switch (TriggerItem.Type)
                                {
                                    case eIncidentType.ComputerDown:
                                        CurrentPhaze = ePhase.ComputerDown;
                                        ucComputerDown1.Init(TriggerItem);
                                        // Setting this flag asks AddEditTriggerDialog_Shown to lay
                                        // out the computer-down controls again.
                                        _repositionComputerDown = true;
                                        break;
                                    case eIncidentType.SessionStateChanged:
                                        CurrentPhaze = ePhase.SessionStateChanged;
                                        ucSessionStateChanged1.Init(TriggerItem);
                                        _repositionSessionState = true;
                                        break;
                                    case eIncidentType.FolderStress:
                                    case eIncidentType.ComputerStress:
                                    case eIncidentType.SessionStress:
                                    case eIncidentType.ProcessStress:
                                    case eIncidentType.AccountStress:
                                    case eIncidentType.ExecutableStress:
                                    case eIncidentType.HostStress:
                                    case eIncidentType.DatastoreStress:
                                    case eIncidentType.DSHAStress:
                                    case eIncidentType.VDiskStress:
                                    case eIncidentType.LogicalDiskStress:
                                    case eIncidentType.NetScalerStress:
                                    case eIncidentType.LoadBalancerStress:
                                    case eIncidentType.LBServiceGroupStress:
                                    case eIncidentType.LBServiceStress:
                                    case eIncidentType.GatewayStress:
                                    case eIncidentType.NICStress:
                                    case eIncidentType.AvdHostPoolStress:
                                    case eIncidentType.AvdWorkspaceStress:
                                    case eIncidentType.AvdApplicationGroupStress:
                                    case eIncidentType.FsLogixDiskStress:
                                    case eIncidentType.NetScalerSTAStress:
                                    case eIncidentType.CitrixLicensingStress:
                                    case eIncidentType.CitrixConnectionFailureLogStress:
                                    case eIncidentType.RegistrationFailureEvent:
                                    case eIncidentType.RegistrationFailureIncident:
                                    case eIncidentType.Uag:
                                    case eIncidentType.GpuStress:
                                    case eIncidentType.VGpuStress:
                                        // This phase is replaced at once: SwitchBackTriggerType
                                        // sets either AdvancedCostumStress or CostumStress
                                        // depending on whether AdvancedTriggerSettings is present.
                                        CurrentPhaze = ePhase.CustomSchedule;
                                        SwitchBackTriggerType(TriggerItem.ConfigElement.AdvancedTriggerSettings != null);
                                        break;
                                    case eIncidentType.Scheduled:
                                        CurrentPhaze = ePhase.CustomSchedule;
                                        ucScheduleTrigger1.Init(TriggerItem, _isEditMode, true);
                                        break;
                                    case eIncidentType.Advanced:
                                        CurrentPhaze = ePhase.AdvancedCostumStress;
                                        ucAdvancedTrigger.Init(TriggerItem, _isEditMode, ConsoleEdition.IsConsoleInCuForVirtualServersMode, true);
                                        // Puts the type back to Advanced after the page's Init, so
                                        // later steps see this trigger as advanced.
                                        TriggerItem.Type = eIncidentType.Advanced;
                                        break;
                                    default:
                                        CurrentPhaze = ePhase.Filter;
                                        ucFilterSettings1.Init(TriggerItem, _isCommon);
                                        break;
                                }
                            }
                            else
                            {
                                CreateOrUpdateTrigger();
                                return;
                            }
                        }
                        break;
                }

                // A single lookup by phase name shows whichever page the switch settled on. A
                // phase with no matching tab name would give null here.
                superTabControl1.SelectedTab = superTabControl1.Tabs[CurrentPhaze.ToString()] as SuperTabItem;
            }
            catch (Exception ex)
            {
                // Any exception in a step is reported in a message box and logged with its full
                // description instead of propagating out of the click handler.
                string message = "Add New Trigger";
                MessageBox.Show("Unexpected error occurred during push next button.\r\nYou may find additional information in the ZalriVio console/monitor log.", 
                                message, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Hand);
                Log.ErrorFormat("Unexpected error occurred during push next button.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Recomputes TriggerItem.IsScheduled and TriggerItem.IsService from the config. It does
        /// nothing for triggers that are not scheduled, so their flags keep whatever value they
        /// already had.
        /// </summary>
        private void VerifyScheduledTriggerProperties()
        {
            try
            {
                if(!TriggerItem.ConfigElement.IsScheduledTrigger)
                {
                    return;
                }

                // For example, a scheduled trigger whose record type is Service ends with
                // IsScheduled true and IsService true, which ValidateFilter sends to
                // ValidateServiceTriggerTerm(true).
                TriggerItem.IsScheduled = TriggerItem.Type == eIncidentType.Scheduled;
                TriggerItem.IsService = TriggerItem.ConfigElement.TriggerScheduleSettings.TriggerRecordTypeEnum == eEntityType.Service;

                if (!TriggerItem.IsService)
                {
                    // Clears any earlier service-term error on the scheduled filter page, since
                    // that check does not apply to non-service records.
                    ucScheduledFilterSettings1.SetError(string.Empty);
                }
            }
            catch(Exception ex)
            {
                Log.Error("An error occurred while checking IsScheduled/IsService.", ex);
                // The exception is rethrown after logging, so btnNextFinish_Click's handler shows
                // its generic error and the page does not change.
                throw;
            }
        }

        /// <summary>
        /// Commits the wizard. It refreshes permissions, pulls values from the summary page,
        /// rejects duplicate names, and then either applies pending changes to the original (edit)
        /// or finalizes the new config (add) before closing. An edit with no differences still
        /// closes with OK but leaves HasChanges false.
        /// </summary>
        private void CreateOrUpdateTrigger()
        {
            // Recomputed here because earlier pages may have changed whether the trigger runs
            // actions.
            VerifyPaConsoleEngineProviders();
            // Runs before the duplicate-name test, so whatever the summary page applies is already
            // on TriggerItem when its name is checked.
            ucTriggerSummary1.SetValues();

            if (CheckIfNameExist != null)
            {
                if (CheckIfNameExist(TriggerItem.Name))
                {
                    sxMessageBox.ShowOkMessage("There is already a trigger with that name. Enter a new one", "Error", eDefaultButton.OK, eMessageIcon.Error);
                    // Returning before DialogResult is set keeps the dialog open so the user can
                    // enter another name.
                    return;
                }
            }

            //--- Update the triggers and apply properties before leave the UI as a must for most of the cases ---//
            ucComputerDown1.SyncTriggerMDTValue();
            // Both sync calls run whatever the trigger type, so these two controls push their
            // values before the comparison below.
            ucSessionStateChanged1.SyncTriggerMDTValue();

            // Set before the checks so the form closes with OK. The permission branch resets it to
            // None, which cancels the pending close of a modal form.
            DialogResult = DialogResult.OK;


            ApplicationPendingChangesInfo pendingChanges = null;
            // In add mode the condition short-circuits, so _originalTriggerItem, which is null, is
            // never read and pendingChanges stays null. In edit mode HasChanges both decides
            // whether anything differs and produces the change set applied below.
            if (false == _isEditMode || IncidentTriggerConfig.HasChanges(TriggerItem.ConfigElement, _originalTriggerItem.ConfigElement, out pendingChanges))
            {

                //--- Continue checking only for those cases in which the user have make any changes ---//
                if (_isActionAllowed == false)
                {
                    // Clearing the result keeps the modal dialog open after this handler returns,
                    // so nothing is saved and the user stays on the page.
                    DialogResult = DialogResult.None;
                    MessageBox.Show(
                        "You have tried to perform an operation for which you do not have the required permission. Your changes could not be saved.",
                        "Permission Violation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                HasChanges = true;
                if (_isEditMode)
                {
                    // Only the differences are copied onto the caller's original config; the clone
                    // itself is not handed back as the stored trigger.
                    ConfigurationAdapter<IncidentTriggerConfig>.ApplyChanges(_originalTriggerItem.ConfigElement, pendingChanges);
                    // The stamp uses UTC, so the modification time does not depend on the console
                    // machine's time zone.
                    _originalTriggerItem.ConfigElement.LastModifiedTime = DateTime.UtcNow;
                }
                else
                {
                    TriggerItem.ConfigElement.LastModifiedTime = DateTime.UtcNow;

                    // Only one kind of condition settings is kept: for an advanced trigger the
                    // standard stress settings are dropped, otherwise the advanced settings are
                    // dropped.
                    if (TriggerItem.IsAdvanced)
                    {
                        TriggerItem.ConfigElement.TriggerStressRecordSettings = null;
                    }
                    else
                    {
                        TriggerItem.ConfigElement.AdvancedTriggerSettings = null;
                    }

                    if (TriggerItem.ConfigElement.IsCommon && TriggerItem.ConfigElement.IsScheduledTrigger)
                    {
                        // A new common scheduled trigger is saved with Enabled set to 0.
                        TriggerItem.Enabled = 0;
                    }
                }
            }
            // Cleared on TriggerItem in every path that reaches here, whether or not anything
            // changed.
            TriggerItem.FaultyConfiguration = false;

            Close();
        }

        /// <summary>
        /// Backward navigation, the mirror of btnNextFinish_Click. In edit mode, stepping back from
        /// the first settings page returns to Summary instead of SelectType, because an edited
        /// trigger's type is fixed.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                switch (CurrentPhaze)
                {
                    case AddEditTriggerDialog.ePhase.ComputerDown:
                    case AddEditTriggerDialog.ePhase.SessionStateChanged:
                    case AddEditTriggerDialog.ePhase.CostumStress:
                    case AddEditTriggerDialog.ePhase.AdvancedCostumStress:
                    case AddEditTriggerDialog.ePhase.CustomSchedule:
                        if (!_isEditMode)
                        {
                            CurrentPhaze = ePhase.SelectType;
                            ucSelectTriggerType1.Init(TriggerItem, ConsoleEdition.IsConsoleInCuForVirtualServersMode);
                        }
                        else
                        {
                            // The summary is not re-initialized on this path, so it keeps the
                            // state it had.
                            CurrentPhaze = ePhase.Summary;
                        }

                        // Back is disabled on both SelectType and the edit-mode summary, since
                        // neither has an earlier page.
                        btnBack.Enabled = false;
                        break;
                    case AddEditTriggerDialog.ePhase.Filter:
                        switch (TriggerItem.Type)
                        {
                            case eIncidentType.SessionStateChanged:
                                CurrentPhaze = ePhase.SessionStateChanged;
                                ucSessionStateChanged1.Init(TriggerItem);
                                break;
                            case eIncidentType.ComputerDown:
                                CurrentPhaze = ePhase.ComputerDown;
                                ucComputerDown1.Init(TriggerItem);
                                break;
                            // NICStress differs from the other stress types only in edit mode:
                            // there it returns to the summary, while in add mode it goes back to
                            // its stress page like the others.
                            case eIncidentType.NICStress:
                                if (!_isEditMode)
                                {
                                    SwitchBackTriggerType(TriggerItem.IsAdvanced);
                                }
                                else
                                {
                                    CurrentPhaze = ePhase.Summary;
                                    ucTriggerSummary1.Init(TriggerItem, _engine, _isEditMode);
                                }
                                btnBack.Enabled = true;

                                break;
                            case eIncidentType.FolderStress:
                            case eIncidentType.ComputerStress:
                            case eIncidentType.SessionStress:
                            case eIncidentType.ProcessStress:
                            case eIncidentType.AccountStress:
                            case eIncidentType.ExecutableStress:
                            case eIncidentType.HostStress:
                            case eIncidentType.DatastoreStress:
                            case eIncidentType.DSHAStress:
                            case eIncidentType.VDiskStress:
                            case eIncidentType.LogicalDiskStress:
                            case eIncidentType.NetScalerStress:
                            case eIncidentType.LoadBalancerStress:
                            case eIncidentType.LBServiceGroupStress:
                            case eIncidentType.LBServiceStress:
                            case eIncidentType.GatewayStress:
                            case eIncidentType.AvdHostPoolStress:
                            case eIncidentType.AvdWorkspaceStress:
                            case eIncidentType.AvdApplicationGroupStress:
                            case eIncidentType.FsLogixDiskStress:
                            case eIncidentType.NetScalerSTAStress:
                            case eIncidentType.CitrixLicensingStress:
                            case eIncidentType.CitrixConnectionFailureLogStress:
                            case eIncidentType.RegistrationFailureEvent:
                            case eIncidentType.RegistrationFailureIncident:
                            case eIncidentType.Uag:
                            case eIncidentType.GpuStress:
                            case eIncidentType.VGpuStress:
                                SwitchBackTriggerType(TriggerItem.IsAdvanced);
                                break;
                            case eIncidentType.Scheduled:
                                CurrentPhaze = ePhase.CustomSchedule;
                                ucSelectTriggerType1.Init(TriggerItem, ConsoleEdition.IsConsoleInCuForVirtualServersMode);
                                // Back stays enabled only in add mode, matching the rule used
                                // after SelectType in btnNextFinish_Click.
                                btnBack.Enabled = !_isEditMode;
                                break;
                            case eIncidentType.Advanced:
                                CurrentPhaze = ePhase.AdvancedCostumStress;
                                ucAdvancedTrigger.Init(TriggerItem, _isEditMode, ConsoleEdition.IsConsoleInCuForVirtualServersMode, true);
                                // The type is reasserted as Advanced after the page's Init, as in
                                // the Summary branch of Next.
                                TriggerItem.Type = eIncidentType.Advanced;  
                                break;
                            default:
                                if (!_isEditMode)
                                {
                                    CurrentPhaze = ePhase.SelectType;
                                    //--- With this will show ucSelectTriggerType1 with the last chosen type of trigger ---//
                                    ucSelectTriggerType1.Init(TriggerItem, ConsoleEdition.IsConsoleInCuForVirtualServersMode);
                                    btnBack.Enabled = false;
                                }
                                else
                                {
                                    CurrentPhaze = ePhase.Summary;
                                    // The name shown on the summary is saved before Init and
                                    // written back afterwards, so re-initializing the summary
                                    // keeps the name currently in it.
                                    string name = ucTriggerSummary1.TriggerName;
                                    ucTriggerSummary1.Init(TriggerItem, _engine, _isEditMode);
                                    ucTriggerSummary1.TriggerName = name;
                                    btnBack.Enabled = false;
                                }
                                break;
                        }

                        break;
                    case AddEditTriggerDialog.ePhase.ScheduleAndRate:
                        // Scheduled triggers return to the scheduled filter page; every other type
                        // returns to the regular filter page.
                        switch (TriggerItem.Type)
                        {
                            case eIncidentType.ComputerStress:
                            case eIncidentType.FolderStress:
                            case eIncidentType.SessionStress:
                            case eIncidentType.ProcessStress:
                            case eIncidentType.AccountStress:
                            case eIncidentType.ExecutableStress:
                                {
                                    CurrentPhaze = ePhase.Filter;
                                    ucFilterSettings1.Init(TriggerItem, _isCommon);
                                    btnBack.Enabled = true;
                                    break;
                                }
                            case eIncidentType.Scheduled:
                                {
                                    CurrentPhaze = ePhase.ScheduledFilter;
                                    ucSelectTriggerType1.Init(TriggerItem, ConsoleEdition.IsConsoleInCuForVirtualServersMode);
                                    break;
                                }
                            default:
                                {
                                    CurrentPhaze = ePhase.Filter;
                                    ucFilterSettings1.Init(TriggerItem, _isCommon);
                                    break;
                                }
                        }
                        break;
                    case AddEditTriggerDialog.ePhase.FollowupActions:
                        // Leaving the page that may have shown Finish, so the label goes back to
                        // Next.
                        btnNextFinish.Text = NextButtonText;
                        CurrentPhaze = ePhase.ScheduleAndRate;
                        ucScheduleAndRate1.Init(TriggerItem, _engine, _folderTree, _publicConfig);
                        break;

                    case AddEditTriggerDialog.ePhase.Summary:
                        btnNextFinish.Text = NextButtonText;
                        CurrentPhaze = ePhase.FollowupActions;
                        // Returning from the add-mode summary to follow-up actions re-initializes
                        // that page with the current item.
                        ucFollowupActionManagment1.Init(TriggerItem, _publicConfig, _engine);
                        break;
                    case AddEditTriggerDialog.ePhase.ScheduledFilter:
                        {
                            CurrentPhaze = ePhase.CustomSchedule;
                            // Unlike the forward path, which passes true, the schedule page is
                            // re-initialized here with false as the third argument.
                            ucScheduleTrigger1.Init(TriggerItem, _isEditMode, false);
                            break;
                        }

                }
                // The same name-based tab lookup as forward navigation; failures in any step are
                // caught below and logged.
                superTabControl1.SelectedTab = superTabControl1.Tabs[CurrentPhaze.ToString()] as SuperTabItem;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred during push back button.\r\nYou may find additional information in the ZalriVio monitor.");
                Log.ErrorFormat("Unexpected error occurred during push back button.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Sends the wizard to whichever stress page matches isAdvanced. Advanced triggers use the
        /// ucAdvancedTrigger instance; others use ucStressLevelTrigger1 with false as the advanced
        /// flag.
        /// </summary>
        private void SwitchBackTriggerType(bool isAdvanced)
        {
            CurrentPhaze = isAdvanced ? ePhase.AdvancedCostumStress : ePhase.CostumStress;
            if (isAdvanced)
            {
                ucAdvancedTrigger.Init(TriggerItem, _isEditMode, ConsoleEdition.IsConsoleInCuForVirtualServersMode, true);
            }
            else
            {
                ucStressLevelTrigger1.Init(TriggerItem, _isEditMode, ConsoleEdition.IsConsoleInCuForVirtualServersMode, isAdvanced);
            }
        }

        /// <summary>
        /// Runs filter checks in order: the events rule first, then a quick pass for plain
        /// triggers, then service checks. For example, an advanced non-service trigger runs
        /// ValidateAdvanceTriggerTerm, and ValidateServiceTriggerTerm then returns true because the
        /// trigger is neither service nor scheduled. Any exception is shown in a message box and
        /// counts as invalid.
        /// </summary>
        private bool ValidateFilter()
        {
            try
            {
                if(!ValidateEventFilter())
                {
                    return false;
                }

                // Triggers that are neither advanced nor service need no further term checks.
                if (!TriggerItem.IsAdvanced && !TriggerItem.IsService)
                {
                    return true;
                }

                // Scheduled service triggers skip the advanced-term check and are validated only
                // against the services configuration.
                if (TriggerItem.IsScheduled && TriggerItem.IsService)
                {
                    return ValidateServiceTriggerTerm(true);
                }

                if (!ValidateAdvanceTriggerTerm() || !ValidateServiceTriggerTerm())
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Checks the trigger filter against the services monitoring configuration taken from the
        /// engine. The result is routed to the error labels on both filter pages, and each label is
        /// cleared when its case does not apply or passes. Any exception is logged and counts as
        /// invalid.
        /// </summary>
        private bool ValidateServiceTriggerTerm(bool isScheduled = false)
        {
            try
            {
                // Triggers that are neither service nor scheduled pass without building a
                // validator.
                if (!TriggerItem.IsService && !TriggerItem.IsScheduled)
                {
                    return true;
                }

                var serviceTriggerValidator = new ServiceTriggerValidator(
                    _engine.GetProvider<IServicesMonitoringConfigurationComponent>().MapModel());

                // Init must run before Validate on this validator.
                serviceTriggerValidator.Init();
                var validationResult = serviceTriggerValidator.Validate(TriggerItem.ConfigElement.Filter);

                // The regular filter page shows the message only for service triggers; otherwise
                // its error label is cleared.
                if (TriggerItem.IsService && !validationResult.IsValid)
                {
                    ucFilterSettings1.SetError(validationResult.Message);
                }
                else
                {
                    ucFilterSettings1.SetError(string.Empty);
                }

                if (TriggerItem.IsScheduled && !validationResult.IsValid)
                {
                    ucScheduledFilterSettings1.SetError(validationResult.Message);
                }
                else
                {
                    ucScheduledFilterSettings1.SetError(string.Empty);
                }

                return validationResult.IsValid;
            }
            catch(Exception ex)
            {
                Log.Error("An error occurred while validating if the trigger term matches the Service Monitoring config.", ex);
                return false;
            }
        }

        private bool ValidateEventFilter()
        {
            // Only triggers on the "Events" table are checked; any other table passes at once.
            if (TriggerItem.ConfigElement.TableName != "Events")
            {
                return true;
            }

            // The filter is checked as an information-event filter. A failure is shown on the
            // regular filter page and blocks the step.
            var validationResult = EventTriggerValidator.ValidateInformationEventFilter(TriggerItem.ConfigElement.Filter);

            if (!validationResult.IsValid)
            {
                ucFilterSettings1.SetError(validationResult.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires a non-empty folder scope for non-common triggers and sets or clears the error
        /// on the schedule-and-rate page. Common triggers always pass.
        /// </summary>
        private bool ValidateFolderSelection()
        {
            if (_isCommon != true)
            {
                // The scope is rebuilt from the current config and engine, so it reflects the
                // folders chosen on the page.
                TriggerScope scopeOriginal = TriggerScope.CreateForTriggerEdit(TriggerItem.ConfigElement, _engine);
                bool b = false == scopeOriginal.IsEmpty;
                ucScheduleAndRate1.SetError(b ? string.Empty : "At least one folder must be selected");
                return b;
            }
            return true;
        }

        private bool ValidateAdvanceTriggerTerm()
        {
            bool validate = true;
            // An advanced trigger must have a non-empty filter expression. In every other case the
            // filter page's error is cleared and the check passes.
            if (TriggerItem.IsAdvanced && string.IsNullOrEmpty(TriggerItem.ConfigElement.Filter))
            {
                ucFilterSettings1.SetError("At least one item must be added to the condition");
                validate = false;
            }
            else
                ucFilterSettings1.SetError(string.Empty);
            return validate;
        }


        /// <summary>
        /// Explicit cancel path. The designer also makes this the form's CancelButton, so Escape
        /// reaches the same result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }


        /// <summary>
        /// The reposition flags are set only by the Summary branch of btnNextFinish_Click. Shown
        /// fires when the form is first displayed, so they take effect only if that step ran before
        /// then, for example through PressNext.
        /// </summary>
        private void AddEditTriggerDialog_Shown(object sender, EventArgs e)
        {
            //--- if needed the action added in -1 location because we cant calze on delete, so the fix is to calc the position on the show instead of the constructor ---//
            if (_repositionComputerDown)
            {
                ucComputerDown1.RePositionControls();
            }

            if (_repositionSessionState)
            {
                ucSessionStateChanged1.RePositionControls();
            }
        }

       
    }
}
