/*
 * Shows incident triggers in a grid and lets the user add, edit, duplicate, enable, disable,
 * remove, sort, filter, import and export them. It runs in one of two modes, chosen only by
 * whether a console engine was passed to Init. With an engine, triggers come from AlertsFactory
 * and Save sends a changeset through the triggers component. Without one (the CCM path), common
 * triggers are handed in and RetrieveChangedCommonTriggers builds the changeset for the caller.
 * Every edit updates three collections: mapNameToTrigger (keyed by trigger ID, the source for
 * saving), listOfTriggers (every loaded item, including hidden disabled ones) and the grid-bound
 * sxSortableBindingListOfTriggers (what the user sees). Init creates these collections, so it must
 * run before any other member that touches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalnoRix;
using CalnoRix.Controls.Templates;
using CalnoRix.General;
using libSecureStream;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Records;
using System.ComponentModel;
using System.Diagnostics;
using paConsole.UI.Dialogs;
using paConsole.UI.IncidentTriggers.AddEditTrigger;
using paConsole.UI.IncidentTriggers.SortTriggers;
using paConsole.UI.IncidentTriggers.Templates;
using System.Threading.Tasks;
using System.IO;
using paConsole.UI.IncidentTriggers.TriggersPorting;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using Microsoft.Win32;
using System.Drawing;
using paConsole.UI.Dialogs.GalriRa;
using CalnoRix.Collections;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.ScriptBasedActions.UI;
using CalnoRix.ZalriVio.CoreAdapter;
using static CalnoRix.ZalriVio.CoreComponents.TemplatesComponentExtension;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.Controls.Transparent;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using System.Reflection;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.IncidentTriggers
{
 public class ucIncidentsTriggersManagment : UserControl
 {
  #region Column Description
  /// <summary>
  /// Indexes of the grid columns in the order InitializeComponent adds them to dgvTriggers.
  /// HandleCellClick and dgvTriggers_CellFormatting switch on these values, so reordering the
  /// designer columns means updating these numbers too.
  /// </summary>
  private const int COLUMN_Faulty = 0;
  private const int COLUMN_Enable = 1;
  private const int COLUMN_Img = 2;
  private const int COLUMN_Type = 3;
  private const int COLUMN_Name = 4;
  private const int COLUMN_Email = 5;
  private const int COLUMN_Sound = 6;
  private const int COLUMN_Export = 7;
  private const int COLUMN_Event = 8;
  private const int COLUMN_SMTP = 9;
  private const int COLUMN_Action = 10;
  private const int COLUMN_WebHook = 11;
  private const int COLUMN_Remove = 12;
  private const int COLUMN_Edit = 13;
  #endregion

  /// <summary>
  /// Filter string for both the open and save dialogs. The open dialog alone does not enforce it,
  /// because a typed file name can bypass it, so the import handler checks JSON_EXT again
  /// afterwards.
  /// </summary>
  private const string FILTER_EXT = "JSON Files (*.json)|*.json";
  private const string JSON_EXT = ".json";
  /// <summary>
  /// Per-user key under HKEY_CURRENT_USER. The hide-disabled preference is stored there as an
  /// integer, 1 or 0.
  /// </summary>
  private const string REGISTRY_KEY_PATH = "SOFTWARE\\CalnoRix\\ZalriVio\\Console";
  private const string HIDE_DISABLED_TRIGGERS_VALUE = "HideDisabledTriggers";
  /// <summary>
  /// Maps a grid column's Name to the IncidentTriggerManageItem property that a header click sorts
  /// by. Only these two columns respond to header clicks; the header handler ignores a column whose
  /// Name is not a key here.
  /// </summary>
  private readonly Dictionary<string, string> sDicColumnNameWithProperty = new Dictionary<string, string> {
                                                                                                            { "Img", "Source" },
                                                                                                            { "Type", "IncidentType" }
                                                                                                           };

  /// <summary>
  /// Per-column toggle for header sorting, with the same keys as sDicColumnNameWithProperty. While
  /// a value is true, the next click sorts ascending and flips it to false, so the first click on
  /// Img sorts ascending and the second sorts descending.
  /// </summary>
  private readonly Dictionary<string, bool> sDicColumnDescending = new Dictionary<string, bool> {
                                                                                                 { "Img", true },
                                                                                                 { "Type", true }
                                                                                                };
  private FlatGridFilter flatGridFilter;
  /// <summary>
  /// Column order chosen in the sort dialog. It is fed back into the dialog on the next open, so
  /// the user's previous choice is shown.
  /// </summary>
  private List<string> lstSortedTriggers;
  /// <summary>
  /// Keyed by trigger ID, not by name. SaveServiceChanges and RetrieveChangedCommonTriggers treat
  /// any stored ID missing from this map as deleted.
  /// </summary>
  private Dictionary<string, IncidentTriggerManageItem> mapNameToTrigger;
  /// <summary>
  /// Holds every trigger added through AddTriggerToCollection, whether or not it is visible.
  /// UpdateDisabledTriggersVisibility uses it to bring disabled rows back into the grid.
  /// </summary>
  private sxSortableBindingList<IncidentTriggerManageItem> listOfTriggers;
  /// <summary>
  /// The grid's DataSource. Filtering, multi-column sorting and hiding of disabled or common rows
  /// all act on this list only, while the map and listOfTriggers keep the full set.
  /// </summary>
  private sxMultiSortableBindingList<IncidentTriggerManageItem> sxSortableBindingListOfTriggers;
  /// <summary>
  /// Action types an export keeps. RemoveTheNotSupportedActions drops any action whose type is not
  /// listed here before writing the file.
  /// </summary>
  private readonly List<eIncidentTaskType> originalActions = new List<eIncidentTaskType> { eIncidentTaskType.RecordSnapshot,
                                                                                            eIncidentTaskType.DumpToDisk,
                                                                                            eIncidentTaskType.EventLogEntry,
                                                                                            eIncidentTaskType.AudibleAlerts,
                                                                                            eIncidentTaskType.SendSMTP,
                                                                                           eIncidentTaskType.RunAction,
                                                                                           eIncidentTaskType.SendPushNotification,
                                                                                           eIncidentTaskType.Email,
                                                                                           eIncidentTaskType.WebHook};
  /// <summary>
  /// Action types stripped from imported triggers when the file's organization ID differs from the
  /// current one.
  /// </summary>
  private readonly List<eIncidentTaskType> mobileActions = new List<eIncidentTaskType> { eIncidentTaskType.SendPushNotification,
                                                                                           eIncidentTaskType.Email,
                                                                                          eIncidentTaskType.WebHook};
  /// <summary>
  /// InitializeComponent replaces this instance with one owned by the components container.
  /// </summary>
  private System.Windows.Forms.ToolTip toolTipForButton = new System.Windows.Forms.ToolTip();
  private paConsoleEngine engine;
  private paFolderTree folderTree;
  private PublicConfiguration publicConfig;
  private DirtyManager dirtyManager;
  /// <summary>
  /// Backing value for bIsDirty. It is also forwarded to the DirtyManager when one has been
  /// assigned.
  /// </summary>
  private bool isDirty;
  /// <summary>
  /// True while Init sets checkbox values. It stops the hide-disabled handler and the
  /// community-approval prompt from acting on changes made by code rather than by the user.
  /// </summary>
  private bool isChangingProgramData;
  /// <summary>
  /// Triggers created through AddTrigger that the store does not yet hold. OnUpdate re-adds them
  /// after a reload, and btnEdit_Click counts membership here as a reason to stay dirty.
  /// </summary>
  private List<IncidentTriggerManageItem> originalTriggers;
  private SBADescriptorCollection cloudRepository;
  /// <summary>
  /// Filled by an import and sent to the server by Save after the triggers themselves. Both lists
  /// are reset only after a Save that does not throw.
  /// </summary>
  private List<TemplateModel> templatesForSave;
  private List<IncidentScheduleConfig> schedulesForSave;
  private IIncidentTriggersComponent incidentTriggersComponent;
  private IIncidentScheduleConfigsComponent incidentScheduleConfigsComponent;
  private IOrganizationSettingsComponent organizationSettingsComponent;
  private ICommonIncidentTriggersComponent commonIncidentTriggersComponent;
  /// <summary>
  /// In CCM mode this is the only source of common triggers. PopulateTriggers(IReadOnlyCollection)
  /// builds it, keyed by each trigger's GetKey().
  /// </summary>
  private IReadOnlyDictionary<string, IncidentTriggerModel> commonTriggersForCcm;
  private static readonly log4net.ILog s_logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

  /// <summary>
  /// Only builds the designer layout. No trigger data exists until Init or InitForCcm runs.
  /// </summary>
  public ucIncidentsTriggersManagment()
  {
   InitializeComponent();
  }

  public void SetUseCommonCheckboxVisibility(bool isVisible)
  {
   cbxUseCommon.Visible = isVisible;
  }
  /// <summary>
  /// Copied into each item as CanBeManagedIfCommon when PopulateTriggers(IReadOnlyCollection) runs.
  /// Changing it later has no effect on items already loaded.
  /// </summary>
  public bool CanManageCommonTriggers { get; set; }

  /// <summary>
  /// DeInit runs first so the filter stops raising events into this control before its components
  /// are disposed.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
   DeInit();
   if (disposing && components != null)
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  /// <summary>
  /// The mode depends only on whether Init received an engine; InitForCcm always passes null.
  /// </summary>
  private bool IsConsole => engine != null;
  private bool IsCCM => engine == null;

  /// <summary>
  /// Dirty state shared with the host's DirtyManager. The manager is assigned only at the end of
  /// Init and only when the permission check passes, so before that the flag is kept locally.
  /// </summary>
  public bool bIsDirty
  {
   get
   {
    return isDirty;
   }
   private set
   {
    if (dirtyManager != null)
    {
     dirtyManager.SetIsDirty(value);
    }

    isDirty = value;
    if (value)
        //if we are doing some changes, repaint to update
        //the visualization of the items which changed
    {
     this.dgvTriggers.Invalidate();
    }
   }
  }

  private IReadOnlyDictionary<string, IncidentTriggerModel> CommonTriggersForCcm
  {
   get
   {
    return commonTriggersForCcm;
   }
   set
   {
    commonTriggersForCcm = value;
   }
  }

  /// <summary>
  /// Chooses the common-trigger source for the current mode: the dictionary passed in for CCM, or
  /// the common triggers component for the console. In console mode that component must be non-null
  /// when this is read.
  /// </summary>
  private IReadOnlyDictionary<string, IncidentTriggerModel> commonTriggersDictionary
  {
   get
   {
    if (IsCCM)
     return CommonTriggersForCcm;

    return commonIncidentTriggersComponent.CommonTriggers;
   }
  }

  /// <summary>
  /// CCM entry point. Calling Init with every dependency null makes IsCCM true, so Init skips
  /// loading from AlertsFactory. The supplied triggers are then loaded. Export is hidden because it
  /// reads the organization from the engine.
  /// </summary>
  public void InitForCcm(
   paFolderTree folderTree,
   DirtyManager dirtyManager,
   IReadOnlyCollection<IncidentTriggerModel> triggers)
  {
   Init(
    engine: null,
    folderTree: folderTree,
    publicConfig: null,
    dirtyManager: dirtyManager,
    incidentTriggersComponent: null,
    organizationSettingsComponent: null,
    incidentScheduleConfigsComponent: null,
    commonIncidentTriggersComponent: null);

   PopulateTriggers(triggers);
   btnExportTriggers.Visible = false;
  }

  /// <summary>
  /// Resets all collections, loads triggers in console mode, sorts them by name and only then binds
  /// the grid, so the first paint is already sorted. It also subscribes to configuration updates,
  /// checks permission and, as the last step, adopts the DirtyManager. Calling Init again replaces
  /// the collections but subscribes OnUpdate once more.
  /// </summary>
  public void Init(
   paConsoleEngine engine,
   paFolderTree folderTree,
   PublicConfiguration publicConfig,
   DirtyManager dirtyManager,
   IIncidentTriggersComponent incidentTriggersComponent,
   IOrganizationSettingsComponent organizationSettingsComponent,
   IIncidentScheduleConfigsComponent incidentScheduleConfigsComponent,
   ICommonIncidentTriggersComponent commonIncidentTriggersComponent)
  {
   try
   {
    // Set for the whole method and cleared in finally, even on the early permission return.
    // Checkbox assignments below therefore do not write the registry or ask the user.
    isChangingProgramData = true;
    this.publicConfig = publicConfig;
    this.folderTree = folderTree;
    // Columns come only from the designer definitions, so extra public properties of
    // IncidentTriggerManageItem do not appear as columns.
    dgvTriggers.AutoGenerateColumns = false;
    this.engine = engine;
    mapNameToTrigger = new Dictionary<string, IncidentTriggerManageItem>();
    listOfTriggers = new sxSortableBindingList<IncidentTriggerManageItem>();
    sxSortableBindingListOfTriggers = new sxMultiSortableBindingList<IncidentTriggerManageItem>();
    originalTriggers = new List<IncidentTriggerManageItem>();
    // Must be read before PopulateTriggers, because AddTriggerToCollection checks this checkbox to
    // decide whether a disabled trigger goes into the visible list.
    cbxHideDisabledTriggers.Checked = ReadHideDisabledTriggers();
    this.incidentTriggersComponent = incidentTriggersComponent;
    this.incidentScheduleConfigsComponent = incidentScheduleConfigsComponent;
    this.organizationSettingsComponent = organizationSettingsComponent;
    this.commonIncidentTriggersComponent = commonIncidentTriggersComponent;
    // Starts with empty import lists so that Save has nothing extra to submit until an import
    // fills them.
    PrepareTemplatesForSave();

    if (IsConsole)
    {
     PopulateTriggers();
    }

    SortByName();

    dgvTriggers.DataSource = sxSortableBindingListOfTriggers;
    InitTriggerGridWithFilter();

    // Nothing to enable or disable in an empty grid. CheckRight adjusts these buttons again once a
    // selection exists.
    if (sxSortableBindingListOfTriggers.Count <= 0)
    {
     btnEnable.Enabled = btnDisable.Enabled = false;
     enableToolStripMenuItem.Enabled = disableToolStripMenuItem.Enabled = false;
    }

    // Reflects the organization-wide approval of community triggers, with a missing value read as
    // false. It is skipped when no public configuration is given, as in InitForCcm.
    if (publicConfig != null)
    {
     cbxUseCommon.Checked = this.organizationSettingsComponent.OrganizationSettings.UserApprovedCommonIncidentsConfig.GetValueOrDefault(false);
    }

    // Subscribed before the permission check, so the list still reloads on configuration changes
    // even when the control ends up disabled.
    AlertsFactory.Current.ConfigurationUpdate += this.OnUpdate;
    // Without permission the whole control is disabled. The cache refresh and the DirtyManager
    // assignment below are then skipped.
    if (!UserHasPermission())
    {
     this.Enabled = false;
     return;
    }

    //Refresh cache in order to get the latest schedule
    try
    {
     // A cache refresh starts only when the notification provider reports the account as not
     // activated. Any failure here is ignored so the control still finishes initialising.
     if (!ServiceDirector.GetService<INotificationProvider>().AccountActivated)
     {
      ServiceDirector.GetService<IOrganizationManager>().BeginRefreshCache();
     }
    }
    catch
    {
    }

    this.dirtyManager = dirtyManager;
   }
   finally
   {
    isChangingProgramData = false;
   }
  }

  /// <summary>
  /// Returns false when the key is missing or reading fails; failures are logged. The stored
  /// integer is converted so that any nonzero value means hide. The default false passed to
  /// GetValue converts to 0.
  /// </summary>
  private bool ReadHideDisabledTriggers()
  {
   bool hideDisabledTriggers = false;
   try
   {
    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY_PATH))
    {
     if (key == null)
     {
      return hideDisabledTriggers;
     }

     hideDisabledTriggers = Convert.ToInt32(key.GetValue(HIDE_DISABLED_TRIGGERS_VALUE, false)) != 0;
    }
   }
   catch (Exception ex)
   {
    s_logger.Error("Failed during ReadHideDisabledTriggers.", ex);
   }

   return hideDisabledTriggers;
  }

  #region Searching controls

  /// <summary>
  /// Connects the search box to a FlatGridFilter. Each change of the search expression then flows
  /// through OnSearchingExpressionChanged.
  /// </summary>
  private void InitTriggerGridWithFilter()
  {
   flatGridFilter = new FlatGridFilter();

   flatGridFilter.SearchingExpressionChanged += OnSearchingExpressionChanged;
   triggersFilter.SetFilter(flatGridFilter);
   triggersFilter.ShowSelectColumnsButton(false);
  }

  /// <summary>
  /// A null caption becomes an empty string before it is assigned as the filter. Name sorting and
  /// removal of common rows are then reapplied to the refiltered list.
  /// </summary>
  private void OnSearchingExpressionChanged(object sender, EventArgs e)
  {
   sxSortableBindingListOfTriggers.Filter =
    flatGridFilter.Caption != null ? flatGridFilter.Caption : string.Empty;
   SortByName();
   UpdateVisibilityOfCommonCheckbox();
  }

  /// <summary>
  /// Unsubscribes only the filter event; it is safe before Init because it checks for null.
  /// </summary>
  private void DeInit()
  {
   if (flatGridFilter != null)
   {
    flatGridFilter.SearchingExpressionChanged -= OnSearchingExpressionChanged;
   }
  }

  #endregion

  /// <summary>
  /// Replaces whatever sort is active, including a multi-column sort from btnSort_Click, with a
  /// single ascending sort on the Name property, found by reflection through TypeDescriptor.
  /// </summary>
  private void SortByName()
  {
   sxSortableBindingListOfTriggers.ApplySort(
    new ListSortDescriptionCollection(
     new ListSortDescription[] { new ListSortDescription(TypeDescriptor.GetProperties(typeof(IncidentTriggerManageItem))["Name"], ListSortDirection.Ascending) }
 )
   );
  }

  /// <summary>
  /// Reapplies the binding list's current sort descriptions after items were added.
  /// </summary>
  private void RefreshSorting()
  {
   sxSortableBindingListOfTriggers.RefreshSorting();
  }

  /// <summary>
  /// Called by Init and after each Save that does not throw, so an import's templates and schedules
  /// are submitted only once.
  /// </summary>
  private void PrepareTemplatesForSave()
  {
   templatesForSave = new List<TemplateModel>();
   schedulesForSave = new List<IncidentScheduleConfig>();
  }

  /// <summary>
  /// CCM is always allowed. In the console the check runs against the root folder's securable
  /// record: a call that returns normally counts as granted, and any exception is logged and counts
  /// as denied. CheckRight, CanDisableTrigger and the export filter all call this, so a failing
  /// evaluation disables those paths.
  /// </summary>
  private bool UserHasPermission()
  {
   if (IsCCM)
   {
    return true;
   }

   try
   {
    SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(folderTree.RootFolder.SecurableRecord, "571F5916-C447-4CFE-8514-35C32C2D05D5", (PrincipleContext)null, null);

    return true;
   }
   catch (EvaluationFailedException exception)
   {
    s_logger.Error("Unexpected error occurred.\r\n" + sxEventLog.GetExceptionDescription(exception, true));
   }
   catch (Exception ee)
   {
    s_logger.ErrorFormat("Unexpected error occurred during add machines permission evaluation.\r\n{0}", sxDebug.GetRecursiveException(ee));
   }

   return false;
  }

  /// <summary>
  /// If QueueSafeInvoke returns true this call ends there. Otherwise the three collections are
  /// cleared and rebuilt from the given common triggers.
  /// </summary>
  public void RefreshCommonTriggers(IReadOnlyCollection<IncidentTriggerModel> triggers)
  {
   if (sxGeneralHelper.QueueSafeInvoke(this, triggers))
    return;

   ClearAllTriggers();
   PopulateTriggers(triggers);
  }

  /// <summary>
  /// Builds the CCM lookup first, so commonTriggersDictionary is current before any item is
  /// compared. ToDictionary throws if two triggers share a key. Each model is converted to the
  /// legacy config the grid items wrap. EndUpdate sits in finally so the list resumes notifications
  /// even when a conversion throws.
  /// </summary>
  private void PopulateTriggers(IReadOnlyCollection<IncidentTriggerModel> commonTriggers)
  {
   CommonTriggersForCcm = commonTriggers.ToDictionary(commonTrigger => commonTrigger.GetKey(), commonTrigger => commonTrigger);

   sxSortableBindingListOfTriggers.BeginUpdate();
   try
   {
    foreach (var commonTrigger in commonTriggers)
    {
     AddTriggerToCollection(new IncidentTriggerManageItem(commonTrigger.CreateLegacyModel()) { CanBeManagedIfCommon = CanManageCommonTriggers });
    }
   }
   finally
   {
    sxSortableBindingListOfTriggers.EndUpdate();
   }
   RefreshSorting();
  }

  /// <summary>
  /// Reloads the grid after a configuration update while keeping local, unsaved additions. It tries
  /// up to 3 times with a 500 ms pause after each failure. If attempt 3 also throws, it logs a
  /// fatal error, asks the main window to close and kills the process if it has not exited within
  /// 5000 ms.
  /// </summary>
  private void OnUpdate(object sender, EventArgs e)
  {
   if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
    return;

   for (int i = 1; i <= 3; i++) //retry 3 times if needed
   {
    try
    {
     var incidentTriggerList = AlertsFactory.Current.GetIncidentTriggerList();

     //Remove all pending un-saved incidents. If re-ran - will get new Import results
     foreach (var originalTrigger in originalTriggers.Where(item => incidentTriggerList.Any(newTrigger => string.Equals(newTrigger.TriggerID, item.ID, StringComparison.OrdinalIgnoreCase))).ToList())
     {
      originalTriggers.Remove(originalTrigger);
     }

     // A snapshot of the additions the store still lacks, passed to PopulateTriggers so they
     // reappear after the reload. ClearAllTriggers does not touch originalTriggers.
     List<IncidentTriggerManageItem> pendingTriggerList = originalTriggers.Select(t => t).ToList();
     // The current search text is saved before the list is cleared and restored afterwards.
     // Setting it to null first forces the list to reapply the same string.
     var filteredContent = sxSortableBindingListOfTriggers.Filter;
     ClearAllTriggers();
     PopulateTriggers(pendingTriggerList);
     RefreshSorting();

     if (!string.IsNullOrEmpty(filteredContent))
     {
      sxSortableBindingListOfTriggers.Filter = null;
      sxSortableBindingListOfTriggers.Filter = filteredContent;
     }

     s_logger.Info("Configuration update completed successfully");
     break;
    }
    catch (Exception ex)
    {
     s_logger.Error($"Configuration update failed attempt:{i}", ex);

     if (i == 3)
     {
      s_logger.Fatal("Configuration update of triggers failed after all retry attempts", ex);
      Process currentProcess = Process.GetCurrentProcess();
      currentProcess.CloseMainWindow();

      if (!currentProcess.WaitForExit(5000))
      {
       currentProcess.Kill();
      }
     }

     System.Threading.Thread.Sleep(500);
    }
   }
  }

  /// <summary>
  /// Import and export are allowed only when there are no unsaved changes. A transition to clean
  /// also removes the per-row change markers.
  /// </summary>
  public void OnDirtyChanged(object sender, IsDirtyEventArgs e)
  {
   if (e == null)
   {
    return;
   }

   btnImportTriggers.Enabled = !e.NewValue;
   btnExportTriggers.Enabled = !e.NewValue;

   RemoveDirtyIndicatorsOnSave(e.NewValue);
  }

  /// <summary>
  /// Acts only when the new state is clean. It clears IsChanged on visible items and repaints, so
  /// the bold font and asterisk disappear.
  /// </summary>
  private void RemoveDirtyIndicatorsOnSave(bool isDirty)
  {
   if (!isDirty)
   {
    foreach (var item in sxSortableBindingListOfTriggers)
    {
     item.IsChanged = isDirty;
    }

    dgvTriggers.Invalidate();
   }
  }

  /// <summary>
  /// Console load path. It takes every AlertsFactory trigger not marked IgnoredForVirtualServers,
  /// wraps it with the engine and adds it. Pending items are appended only when their ID is not
  /// already in the bound list at that point, which avoids duplicate rows after OnUpdate. Common
  /// rows are then pruned while updates are still suspended.
  /// </summary>
  private void PopulateTriggers(List<IncidentTriggerManageItem> pendingTriggers = null)
  {
   var allIncidentsTriggers = AlertsFactory.Current.GetIncidentTriggerList()
    .Where(x => x.IgnoredForVirtualServers == false)
    .Select(i => new IncidentTriggerManageItem(i, engine))
    .ToList();

   foreach (var newTriggerToStore in allIncidentsTriggers)
   {
    mapNameToTrigger[newTriggerToStore.ID] = newTriggerToStore;
   }

   sxSortableBindingListOfTriggers.BeginUpdate();
   try
   {
    foreach (var newTriggerToAdd in allIncidentsTriggers)
    {
     AddTriggerToCollection(newTriggerToAdd);
    }

    if (pendingTriggers != null)
    {
     var allTriggersDictionary = sxSortableBindingListOfTriggers.ToDictionary(i => i.ID, i => i);
     foreach (var item in pendingTriggers)
     {
      if (!allTriggersDictionary.ContainsKey(item.ID))
      {
       AddTriggerToCollection(item);
      }
     }
    }

    UpdateVisibilityOfCommonCheckbox();
   }
   finally
   {
    sxSortableBindingListOfTriggers.EndUpdate();
   }
  }

  /// <summary>
  /// Removes common-trigger rows from the bound list when the community checkbox is unchecked; the
  /// map and listOfTriggers keep them. Indexes are gathered first and removed from the highest
  /// down, so earlier removals do not shift later ones. For matches at 1 and 3, row 3 is removed
  /// first, then row 1.
  /// </summary>
  private void UpdateVisibilityOfCommonCheckbox()
  {
   var toDeleteIndexes = new List<int>();
   for (int index = 0; index < sxSortableBindingListOfTriggers.Count; index++)
   {
    IncidentTriggerManageItem item = sxSortableBindingListOfTriggers[index];
    if (!cbxUseCommon.Checked && item.ConfigElement.IsCommon)
    {
     toDeleteIndexes.Add(index);
    }
   }

   foreach (var index in toDeleteIndexes.ToArray().Reverse())
   {
    sxSortableBindingListOfTriggers.RemoveAt(index);
   }
  }

  /// <summary>
  /// Every trigger enters the map and listOfTriggers; a trigger with an existing ID overwrites the
  /// map entry. It is shown in the grid only when hiding is off or the trigger is enabled.
  /// isNewTrigger marks additions from AddTrigger that OnUpdate must preserve.
  /// </summary>
  private void AddTriggerToCollection(IncidentTriggerManageItem newTriggerToAdd, bool isNewTrigger = false)
  {
   mapNameToTrigger[newTriggerToAdd.ID] = newTriggerToAdd;
   if (!cbxHideDisabledTriggers.Checked || newTriggerToAdd.Enabled == (int)eTriggerState.Enabled)
   {
    sxSortableBindingListOfTriggers.Add(newTriggerToAdd);
   }
   listOfTriggers.Add(newTriggerToAdd);
   if (isNewTrigger)
   {
    originalTriggers.Add(newTriggerToAdd);
   }
  }

  /// <summary>
  /// The lookup by ID replaces the argument with the map's own instance, so the matching object is
  /// removed from every collection. An ID not in the map changes nothing and leaves the dirty flag
  /// alone. Once the ID is gone from the map, Save reports the stored trigger as deleted.
  /// </summary>
  private void RemoveTriggerFromCollection(IncidentTriggerManageItem newTriggerToRemove)
  {
   if (mapNameToTrigger.TryGetValue(newTriggerToRemove.ID, out newTriggerToRemove))
   {
    bIsDirty = true;
    mapNameToTrigger.Remove(newTriggerToRemove.ID);
    sxSortableBindingListOfTriggers.Remove(newTriggerToRemove);
    listOfTriggers.Remove(newTriggerToRemove);
    originalTriggers.Remove(newTriggerToRemove);
   }
  }

  /// <summary>
  /// Clears the map, the full list and the view, but not originalTriggers. The null check makes it
  /// a no-op before Init.
  /// </summary>
  private void ClearAllTriggers()
  {
   if (sxSortableBindingListOfTriggers != null)
   {
    sxSortableBindingListOfTriggers.Clear();
    listOfTriggers.Clear();
    mapNameToTrigger.Clear();
   }
  }

  /// <summary>
  /// Opens the add/edit dialog, empty or seeded from config. The dialog uses IsTriggerNameExists to
  /// check names. On OK the result is added as a new, pending trigger and shown as changed. Any
  /// exception is logged and shown to the user.
  /// </summary>
  internal void AddTrigger(IncidentTriggerConfig config)
  {
   try
   {
    IncidentTriggerManageItem trigger = null;
    if (config != null)
    {
     trigger = new IncidentTriggerManageItem(config);
    }

    using (AddEditTriggerDialog addDialog = new AddEditTriggerDialog())
    {
     if (this.cloudRepository != null)
     {
      addDialog.SetCloudRepository(this.cloudRepository);
     }
     addDialog.Init(trigger, this.engine, this.folderTree, this.publicConfig);
     addDialog.CheckIfNameExist = IsTriggerNameExists;
     if (addDialog.ShowDialog() == DialogResult.OK)
     {
      AddTriggerToCollection(addDialog.TriggerItem, true);
      bIsDirty = true;

      addDialog.TriggerItem.IsChanged = true;
     }
    }
   }
   catch (Exception ex)
   {
    s_logger.Error("Failed during Add Trigger.", ex);
    MessageBoxEx.Show(ex.Message);
   }
  }

  /// <summary>
  /// Exact, case-sensitive name match across all loaded triggers, including hidden ones.
  /// </summary>
  private bool IsTriggerNameExists(string name)
  {
   return mapNameToTrigger.Any(t => t.Value.Name == name);
  }

  private void btnAdd_Click(object sender, EventArgs e)
  {
   AddTrigger(null);
  }

  public void SetCloudRepository(SBADescriptorCollection collection)
  {
   this.cloudRepository = collection;
  }
  /// <summary>
  /// Parameterless entry point so other code can start the add flow as if the button had been
  /// clicked.
  /// </summary>
  internal void btnAdd_Click()
  {
   btnAdd_Click(null, null);
  }

  /// <summary>
  /// Drops the text after the last space, which the existing comment treats as a version. "Restart
  /// Service 2.1" becomes "Restart Service". A value with no space, or whose only space is at index
  /// 0, is returned unchanged.
  /// </summary>
  private string GetActionNameFromPropertyValue(string propertyValue)
  {
   if (string.IsNullOrEmpty(propertyValue))
    return propertyValue;

   string actionName = propertyValue;
   //trim action version (if exist)
   int pos = propertyValue.LastIndexOf(' ');
   if (pos > 0 && pos < actionName.Length)
    actionName = propertyValue.Substring(0, pos);

   return actionName;
  }

  /// <summary>
  /// Checks that every script action a common trigger runs is installed in the shared repository;
  /// CCM mode and non-common or non-RunAction triggers pass at once. When an action is missing and
  /// askToInstallMissingAction is false, the result is false. Otherwise the user is offered the
  /// management dialog if the console may download, or is told about the missing permission. A
  /// declined offer returns false.
  /// </summary>
  private bool AllActionsAreInstalled(IncidentTriggerManageItem trigger, bool askToInstallMissingAction)
  {
   if (IsCCM) return true;

   if (!trigger.ConfigElement.IsCommon || !trigger.RunAction)
    return true;

   bool retVal = true;

   List<TriggerAction> triggerActions = trigger.GetTriggerActions(eIncidentTaskType.RunAction);
   if (triggerActions == null || triggerActions.Count == 0)
    return true;

   foreach (TriggerAction triggerAction in triggerActions)
   {
    TriggerActionProperty triggerActionProperty = null;
    if (triggerAction.Properties.TryGetValue("ActionID", out triggerActionProperty))
    {
     string actionId = triggerActionProperty.Value;
     if (!string.IsNullOrEmpty(actionId))
     {
      SharedRepository sharedRepository = engine.ZalriVioStore.SharedRepository;
      CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain.SBA sbaAction = null;
      if (!sharedRepository.SBACollection.TryGetValue(actionId, out sbaAction) || sbaAction.LatestInstalledVersion == null)
      {
       if (!askToInstallMissingAction) return false;

       triggerActionProperty = null;
       string actionName = String.Empty;
       if (triggerAction.Properties.TryGetValue("ActionName", out triggerActionProperty))
       {
        actionName = GetActionNameFromPropertyValue(triggerActionProperty.Value);
       }

       if (SecurityPolicyFactory.Instance.CanBeDownloadByConsole())
       {
        var sbaNotInstalledmsg = $"To use this trigger, you need the following script action to be installed in your organization:\n{actionName}\nDo you want to download and install this script?";
        if (sxMessageBox.ShowYesNoMessage(sbaNotInstalledmsg, "Script Action", eDefaultButton.Yes, eMessageIcon.Information, true, 150, false) == DialogResult.Yes)
        {
         using (SBAManagementDialog sbaMngmntDlg = new SBAManagementDialog())
         {
          sbaMngmntDlg.Init(actionName, actionId);
          sbaMngmntDlg.ShowDialog();
          // After the management dialog closes, the loop moves on to the next action; whether the
          // install worked is checked once, at the end.
          continue;
         }
        }
        else return false;
       }

       var sbaNotInstalledmsgNoCloud = $"To use this trigger, you need the following script action to be installed in your organization:\n{actionName}\nTo download and install this script you must have the Download and share Script Actions permission.";
       sxMessageBox.ShowOKMessage(sbaNotInstalledmsgNoCloud, "Script Action", eMessageIcon.Information, 150, true);
       return false;
      }
     }
    }
   }

   // Second pass without prompts: it returns true only if every action the user agreed to install
   // is now present. For a single missing action that the dialog did not install, this returns
   // false and the caller stops.
   if (askToInstallMissingAction)
   {
    retVal = AllActionsAreInstalled(trigger, false);
   }

   return retVal;
  }

  /// <summary>
  /// Refuses to edit a common trigger whose script actions are missing. The dialog can be opened on
  /// a specific action type, which AddTriggerAction uses to add an action from a grid checkbox.
  /// After OK, the dirty flag is set from whether the trigger is still pending or the dialog
  /// reports changes, and the faulty-configuration state is copied back from the dialog's item.
  /// </summary>
  private void btnEdit_Click(IncidentTriggerManageItem triggerSelected, bool shouldNavigateToEmailSettingForImportExportTriggers = false, eIncidentTaskType actionType = eIncidentTaskType.Email)
  {
   if (triggerSelected == null)
   {
    return;
   }

   if (!AllActionsAreInstalled(triggerSelected, true))
   {
    return;
   }

   try
   {
    using (AddEditTriggerDialog dialog = new AddEditTriggerDialog())
    {
     if (this.cloudRepository != null)
     {
      dialog.SetCloudRepository(this.cloudRepository);
     }
     dialog.Init(triggerSelected, this.engine, this.folderTree, this.publicConfig, shouldNavigateToEmailSettingForImportExportTriggers, actionType);
     // The dialog's result is checked before ShowDialog because Init can already leave it as
     // Cancel, in which case the dialog is never shown.
     if (dialog.DialogResult != DialogResult.Cancel && dialog.ShowDialog() == DialogResult.OK)
     {
      bIsDirty = originalTriggers.FirstOrDefault(t => t.ID == triggerSelected.ID) != null || dialog.HasChanges;

      if (dialog.HasChanges)
      {
       triggerSelected.IsChanged = dialog.HasChanges;
      }

      triggerSelected.FaultyConfiguration = dialog.TriggerItem.FaultyConfiguration;
     }
    }
   }
   catch (Exception ex)
   {
    sxMessageBox.ShowOKMessage(ex.Message, "Edit trigger", eMessageIcon.Error, true);
    s_logger.Error("Failed during Edit Trigger.", ex);
   }
  }

  /// <summary>
  /// Confirms first, then removes each trigger while list notifications are suspended. Errors are
  /// shown in a message box rather than logged.
  /// </summary>
  private void RemoveTriggers(List<IncidentTriggerManageItem> triggers)
  {
   try
   {
    if (!AskForApprovalOnDeletingTriggers(triggers?.Count > 1, triggers?.ToArray()))
    {
     return;
    }

    if (triggers == null)
    {
     return;
    }

    sxSortableBindingListOfTriggers.BeginUpdate();
    try
    {
     foreach (IncidentTriggerManageItem trigger in triggers)
     {
      RemoveTriggerFromCollection(trigger);
     }
    }
    finally
    {
     sxSortableBindingListOfTriggers.EndUpdate();
    }
   }
   catch (Exception ex)
   {
    sxMessageBox.ShowOKMessage(ex.Message, "Remove trigger", eMessageIcon.Error, true);
   }
  }

  /// <summary>
  /// Returns false without prompting when a single selection is null, or when the first trigger is
  /// common and the control is in console mode. Otherwise the wording depends on whether several
  /// triggers are being deleted. Only a Yes answer returns true.
  /// </summary>
  private bool AskForApprovalOnDeletingTriggers(bool isMultiple, params IncidentTriggerManageItem[] triggers)
  {
   if (!isMultiple && triggers[0] == null || triggers[0].ConfigElement.IsCommon && IsConsole)
   {
    return false;
   }

   string message = isMultiple ? "Are you sure you would like to delete the selected triggers?" : "Are you sure you would like to delete the selected trigger?";
   string caption = isMultiple ? "Deleting Triggers" : "Deleting Trigger";
   if (MessageBoxEx.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
   {
    return false;
   }

   return true;
  }

  /// <summary>
  /// Does nothing when no engine is passed or nothing is dirty. Triggers are sent first, then the
  /// templates and schedules gathered by an import, and only then are those lists reset. Exceptions
  /// are logged and swallowed, so unsent templates and schedules stay queued. This method does not
  /// clear bIsDirty.
  /// </summary>
  public async Task Save(paConsoleEngine consoleEngine)
  {
   if (consoleEngine == null)
   {
    return;
   }

   try
   {
    if (!bIsDirty)
    {
     return;
    }

    await SaveServiceChanges(consoleEngine);

    if (templatesForSave.Any())
    {
     await engine.EmailTemplateManager.AddNewUserTemplates(templatesForSave);
    }

    if (schedulesForSave.Any())
    {
     var schedules = schedulesForSave.Select(s => s.ToCoreModel());
     await ((IMultipleObjectsComponent<IncidentScheduleConfigModel>)incidentScheduleConfigsComponent).Add(schedules, false, null, OperationType.ForegroundOperation);
    }

    PrepareTemplatesForSave();
   }
   catch (Exception ex)
   {
    s_logger.Error("Unexpected error occurred during save changes on triggers collection.", ex);
   }
  }

  /// <summary>
  /// Compares the local map with the store to build one changeset. A local trigger missing from the
  /// store is new, unless it is common and matches its entry in the common dictionary. A trigger
  /// whose model differs from the stored one is updated. A stored trigger whose ID is no longer in
  /// the map is deleted. Example: local {A edited, B added}, store {A, C} gives new B, updated A,
  /// deleted C. Nothing is submitted when there are no changes.
  /// </summary>
  private async Task SaveServiceChanges(paConsoleEngine consoleEngine)
  {
   var storedTriggers = incidentTriggersComponent.GetAllTriggers().ToDictionary(t => t.TriggerId);
   var newItems = new List<IncidentTriggerModel>();
   var updatedItems = new List<UpdatedItem<IncidentTriggerModel>>();

   foreach (var item in mapNameToTrigger.Values)
   {
    storedTriggers.TryGetValue(item.ConfigElement.TriggerID, out IncidentTriggerModel storedTrigger);
    var triggerModel = item.ConfigElement.ToCoreModel();
    if (storedTrigger == null)
    {
     if (!item.ConfigElement.IsCommon || NameAlreadyInStore(item.ConfigElement.TriggerID, triggerModel))
     {
      newItems.Add(triggerModel);
     }
    }
    else if (!storedTrigger.Equals(triggerModel))
    {
     updatedItems.Add(new UpdatedItem<IncidentTriggerModel>(triggerModel, storedTrigger));
    }
   }

   var deletedItems = storedTriggers.Values.Where(IsDeletedTrigger).ToList();
   var changeset = Changeset<IncidentTriggerModel>.Create(newItems, updatedItems, deletedItems);
   if (changeset.HasChanges)
   {
    await incidentTriggersComponent.SubmitChanges(changeset, false, false);
   }
  }

  private bool IsDeletedTrigger(IncidentTriggerModel trigger)
  {
   return !mapNameToTrigger.ContainsKey(trigger.TriggerId);
  }

  /// <summary>
  /// Given a trigger ID, returns true only when the common dictionary has an entry under it that
  /// differs from the local model. An unmodified common trigger therefore is not submitted as new.
  /// </summary>
  private bool NameAlreadyInStore(string name, IncidentTriggerModel commonItem)
  {
   return commonTriggersDictionary.TryGetValue(name, out IncidentTriggerModel itemInStore) && !itemInStore.Equals(commonItem);
  }

  /// <summary>
  /// CCM counterpart to SaveServiceChanges. It reads state without changing it. Only common items
  /// are compared against the common dictionary, and dictionary entries whose TriggerId is missing
  /// from the map are reported as deleted.
  /// </summary>
  public Changeset<IncidentTriggerModel> RetrieveChangedCommonTriggers()
  {
   var newItems = new List<IncidentTriggerModel>();
   var items = new List<UpdatedItem<IncidentTriggerModel>>();
   var deletedItems = new List<IncidentTriggerModel>();
   foreach (var configItem in mapNameToTrigger.Values)
   {
    var triggerConfig = configItem.ConfigElement.ToCoreModel();
    if (triggerConfig.IsCommon)
    {
     if (commonTriggersDictionary.TryGetValue(triggerConfig.TriggerId, out IncidentTriggerModel curValue))
     {
      if (!triggerConfig.Equals(curValue))
      {
       items.Add(new UpdatedItem<IncidentTriggerModel>(triggerConfig, curValue));
      }
     }
     else
     {
      newItems.Add(triggerConfig);
     }
    }
   }

   foreach (var kvp in commonTriggersDictionary)
   {
    if (!mapNameToTrigger.ContainsKey(kvp.Value.TriggerId))
    {
     deletedItems.Add(kvp.Value);
    }
   }
   return Changeset<IncidentTriggerModel>.Create(newItems, items, deletedItems);
  }

  /// <summary>
  /// Returns the first entry of SelectedRows, or null when nothing is selected or the row is not
  /// bound to a trigger item.
  /// </summary>
  private IncidentTriggerManageItem GetSelectedItem()
  {
   if (dgvTriggers.SelectedRows.Count > 0)
   {
    return dgvTriggers.SelectedRows[0].DataBoundItem as IncidentTriggerManageItem;
   }

   return null;
  }

  /// <summary>
  /// Unlike Selection, this adds a null entry for any selected row that is not bound to a trigger
  /// item.
  /// </summary>
  private List<IncidentTriggerManageItem> GetSelectedItems()
  {
   var items = new List<IncidentTriggerManageItem>();
   foreach (DataGridViewRow item in dgvTriggers.SelectedRows)
   {
    items.Add(item.DataBoundItem as IncidentTriggerManageItem);
   }

   return items;
  }

  /// <summary>
  /// Every selected row bound to a trigger item. Rows bound to anything else are skipped.
  /// </summary>
  public List<IncidentTriggerManageItem> Selection
  {
   get
   {
    var selection = new List<IncidentTriggerManageItem>();
    foreach (DataGridViewRow row in dgvTriggers.SelectedRows)
    {
     if (row.DataBoundItem is IncidentTriggerManageItem item)
     {
      selection.Add(item);
     }
    }

    return selection;
   }
  }

  /// <summary>
  /// CheckRight runs in finally, so button states are refreshed even when enabling stops early or
  /// the item is null.
  /// </summary>
  private void ChangeTriggerState(bool shouldEnable, IncidentTriggerManageItem triggerSelected)
  {
   try
   {
    if (triggerSelected == null)
     return;

    if (shouldEnable)
    {
     EnableTrigger(triggerSelected);
    }
    else
    {
     DisableTrigger(triggerSelected);
    }
   }
   finally
   {
    CheckRight();
   }
  }

  /// <summary>
  /// Enabling runs two checks first: the script actions must be installed and the trigger must
  /// still have a valid scope. Only then is the state set, the buttons swapped and the row marked
  /// dirty and changed. Exceptions appear in a message box.
  /// </summary>
  private void EnableTrigger(IncidentTriggerManageItem triggerSelected)
  {
   try
   {
    if (!AllActionsAreInstalled(triggerSelected, true))
     return;

    if (!CanEnableTrigger(triggerSelected))
     return;

    triggerSelected.Enabled = (int)eTriggerState.Enabled;

    EnableOrDisableButton(triggerSelected);

    bIsDirty = true;
    triggerSelected.IsChanged = true;
   }
   catch (Exception ex)
   {
    sxMessageBox.ShowOKMessage(ex.Message, "Enable trigger", eMessageIcon.Error, true);
   }
  }

  /// <summary>
  /// Disabling has no preconditions. The row stays in the grid even while disabled triggers are
  /// hidden, until the hide checkbox is toggled again.
  /// </summary>
  private void DisableTrigger(IncidentTriggerManageItem triggerSelected)
  {
   try
   {
    triggerSelected.Enabled = (int)eTriggerState.Disabled;

    EnableOrDisableButton(triggerSelected);

    bIsDirty = true;
    triggerSelected.IsChanged = true;
   }
   catch (Exception ex)
   {
    sxMessageBox.ShowOKMessage(ex.Message, "Disable trigger", eMessageIcon.Error, true);
   }
  }

  /// <summary>
  /// In the console a trigger can be enabled only if its scope is not empty. If it is, the user is
  /// told and the edit dialog opens, then the scope is checked again, so enabling continues only if
  /// the user fixed the scope there. The local function rebuilds the scope on each call, so the
  /// second check sees the edited config.
  /// </summary>
  private bool CanEnableTrigger(IncidentTriggerManageItem triggerSelected)
  {
   if (IsCCM)
    return true;

   if (IsValidNow())
    return true;

   MessageBoxEx.Show("The trigger you are trying to enable was configured to apply to the folder(s) that no longer exists in your organization's configuration.\r\n Please configure an alternative scope for this trigger and try enabling it again.", "Incident Triggers", MessageBoxButtons.OK, MessageBoxIcon.Error);
   btnEdit_Click(triggerSelected);

   return IsValidNow();

   bool IsValidNow()
   {
    return !TriggerScope.CreateForTriggerEdit(triggerSelected.ConfigElement, engine).IsEmpty;
   }
  }

  /// <summary>
  /// Shows and starts the progress indicator; a call that QueueSafeInvoke takes over ends early.
  /// </summary>
  public void StartProgress()
  {
   if (sxGeneralHelper.QueueSafeInvoke(this))
    return;

   circularProgress1.Visible = true;
   circularProgress1.IsRunning = true;
  }

  /// <summary>
  /// Stops and hides the progress indicator, with the same early return as StartProgress.
  /// </summary>
  public void StopProgress()
  {
   if (sxGeneralHelper.QueueSafeInvoke(this))
    return;

   circularProgress1.IsRunning = false;
   circularProgress1.Visible = false;
  }

  private void OnSelectionChanged(object sender, EventArgs e)
  {
   CheckRight();
  }

  /// <summary>
  /// Recomputes which toolbar buttons and menu items are enabled. CCM returns at once and leaves
  /// them as they are. With no selection or no permission everything is off. With several rows,
  /// edit and duplicate are off, Enable is on if any selected trigger is disabled and Disable is on
  /// if any is enabled, and Remove keeps its previous state. With one row, edit and duplicate are
  /// on, Enable and Disable follow its state, and Remove is off for common triggers.
  /// </summary>
  private void CheckRight()
  {
   if (engine == null)
   {
    return;
   }

   if (dgvTriggers.SelectedRows.Count <= 0 || !UserHasPermission())
   {
    btnEnable.Enabled = enableToolStripMenuItem.Enabled
     = btnDisable.Enabled = disableToolStripMenuItem.Enabled
     = btnChange.Enabled = editToolStripMenuItem.Enabled
     = btnRemove.Enabled = removeToolStripMenuItem.Enabled
     = btnDuplicate.Enabled = duplicateToolStripMenuItem.Enabled = false;
   }
   else if (dgvTriggers.SelectedRows.Count > 1)
   {
    List<IncidentTriggerManageItem> selectedItems = GetSelectedItems();
    bool hasPermission = UserHasPermission();
    // Enabled is an integer; Convert.ToBoolean treats any nonzero value as enabled.
    bool shouldEnableDisableButton = selectedItems.Any(x => Convert.ToBoolean(x.Enabled)) && hasPermission;
    bool shouldEnableEnableButton = selectedItems.Any(x => !Convert.ToBoolean(x.Enabled)) && hasPermission;
    btnChange.Enabled = editToolStripMenuItem.Enabled
      = btnDuplicate.Enabled = duplicateToolStripMenuItem.Enabled = false;

    btnDisable.Enabled = shouldEnableDisableButton;
    disableToolStripMenuItem.Enabled = shouldEnableDisableButton;

    btnEnable.Enabled = shouldEnableEnableButton;
    enableToolStripMenuItem.Enabled = shouldEnableEnableButton;
   }
   else
   {
    editToolStripMenuItem.Enabled = duplicateToolStripMenuItem.Enabled
     = btnDuplicate.Enabled = btnChange.Enabled = true;
    IncidentTriggerManageItem triggerSelected = GetSelectedItem();

    // enable/disable triggers
    EnableOrDisableButton(triggerSelected);
    // end of enable/disable triggers

    if (triggerSelected == null || triggerSelected.ConfigElement.IsCommon)
    {
     btnRemove.Enabled = removeToolStripMenuItem.Enabled = false;
    }
    else
    {
     btnRemove.Enabled = removeToolStripMenuItem.Enabled = true;
    }
   }
  }

  /// <summary>
  /// Exactly one of Enable and Disable ends up active. Disable is active only when
  /// CanDisableTrigger succeeds; a null item, missing permission or a disabled trigger leaves
  /// Enable active.
  /// </summary>
  private void EnableOrDisableButton(IncidentTriggerManageItem triggerSelected)
  {
   // enable/disable triggers
   bool shouldEnable = !CanDisableTrigger(triggerSelected);

   if (shouldEnable)
   {
    btnEnable.Enabled = enableToolStripMenuItem.Enabled = true;
    btnDisable.Enabled = disableToolStripMenuItem.Enabled = false;
   }
   else
   {
    btnDisable.Enabled = disableToolStripMenuItem.Enabled = true;
    btnEnable.Enabled = enableToolStripMenuItem.Enabled = false;
   }
   // end of enable/disable triggers
  }

  /// <summary>
  /// True only for a non-null, currently enabled trigger when the user has permission.
  /// </summary>
  private bool CanDisableTrigger(IncidentTriggerManageItem triggerSelected)
  {
   if (triggerSelected == null)
    return false;

   if (!UserHasPermission())
   {
    return false;
   }

   return Convert.ToBoolean(triggerSelected.Enabled);
  }

  /// <summary>
  /// Opens the editor for a trigger by ID. The row is found by the item's position in the bound
  /// list, which matches the grid's row order because the grid is bound to that list. An unknown ID
  /// does nothing.
  /// </summary>
  public void OpenEditTriggerSetting(string triggerId)
  {
   IncidentTriggerManageItem triggerSelected = null;
   if (mapNameToTrigger.TryGetValue(triggerId, out triggerSelected))
   {
    int index = sxSortableBindingListOfTriggers.IndexOf(triggerSelected);
    this.dgvTriggers.ClearSelection();
    this.dgvTriggers.Refresh();
    this.dgvTriggers.Rows[index].Selected = true;

    btnEdit_Click(GetSelectedItem());
   }
  }

  /// <summary>
  /// Header double clicks are ignored, and checkbox cells are excluded so a double click on a
  /// toggle does not also open the editor.
  /// </summary>
  private void dgvTriggers_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
  {
   if (e.RowIndex < 0)
    return;
   object cell = dgvTriggers[e.ColumnIndex, e.RowIndex];
   if (!(cell is DataGridViewCheckBoxCell))
   {
    btnEdit_Click(GetSelectedItem());
   }
  }

  /// <summary>
  /// Cell buttons and checkboxes act only when exactly one row is selected, which lets
  /// HandleCellClick and CanToggleTriggerAction rely on the first selected row.
  /// </summary>
  private void dgvTriggers_CellContentClick(object sender, DataGridViewCellEventArgs e)
  {
   if (e.RowIndex < 0)
    return;

   if (Selection.Count == 1)
   {
    HandleCellClick(e.ColumnIndex);
   }
  }

  /// <summary>
  /// Dispatches a click by column index. The Enabled column passes true when the trigger is
  /// disabled, so a click flips its state. The Auto Action column first checks the create-action
  /// permission in console mode. The remove column wraps the single item in a list for
  /// RemoveTriggers. Other columns do nothing.
  /// </summary>
  private void HandleCellClick(int columnIndex)
  {
   IncidentTriggerManageItem triggerSelected = GetSelectedItem();
   if (triggerSelected == null)
    return;

   switch (columnIndex)
   {
    case COLUMN_Enable:
     ChangeTriggerState(triggerSelected.Enabled == (int)eTriggerState.Disabled, triggerSelected);
     break;
    case COLUMN_Email:
     ToggleTriggerAction(triggerSelected, triggerSelected.Email, eIncidentTaskType.Email, COLUMN_Email);
     break;
    case COLUMN_Sound:
     ToggleTriggerAction(triggerSelected, triggerSelected.Sound, eIncidentTaskType.AudibleAlerts, COLUMN_Sound);
     break;
    case COLUMN_Export:
     ToggleTriggerAction(triggerSelected, triggerSelected.Export, eIncidentTaskType.DumpToDisk, COLUMN_Export);
     break;
    case COLUMN_Event:
     ToggleTriggerAction(triggerSelected, triggerSelected.Event, eIncidentTaskType.EventLogEntry, COLUMN_Event);
     break;
    case COLUMN_SMTP:
     ToggleTriggerAction(triggerSelected, triggerSelected.SMTP, eIncidentTaskType.SendSMTP, COLUMN_SMTP);
     break;
    case COLUMN_Action:
     if (IsConsole && !SecurityPolicyFactory.Instance.IsAllowCreateAutoAction())
     {
      sxMessageBox.ShowOKMessage("You have tried to perform an operation for which you do not have the required permission. Your changes could not be saved.", "Permission Violation", eMessageIcon.Warning, true);
      return;
     }
     ToggleTriggerAction(triggerSelected, triggerSelected.RunAction, eIncidentTaskType.RunAction, COLUMN_Action);
     break;
    case COLUMN_WebHook:
     ToggleTriggerAction(triggerSelected, triggerSelected.WebHook, eIncidentTaskType.WebHook, COLUMN_WebHook);
     break;
    case COLUMN_Remove:
     RemoveTriggers(triggerSelected.ItemToList(true));
     break;
    case COLUMN_Edit:
     btnEdit_Click(triggerSelected);
     break;
   }
  }

  /// <summary>
  /// When the action is not set, the editor opens on that action type; when it is set, the user
  /// confirms removal of its actions. LastModifiedTime is updated in both cases, even if the user
  /// then cancels.
  /// </summary>
  private void ToggleTriggerAction(IncidentTriggerManageItem triggerSelected, bool isActionSet, eIncidentTaskType actionType, int columnIndex)
  {
   if (!CanToggleTriggerAction(actionType, triggerSelected, columnIndex))
   {
    return;
   }

   if (!isActionSet)
   {
    AddTriggerAction(actionType, triggerSelected);
   }
   else
   {
    RemoveTriggerActions(actionType, triggerSelected, dgvTriggers.Columns[columnIndex].HeaderText);
   }

   triggerSelected.ConfigElement.LastModifiedTime = DateTime.UtcNow;
  }

  /// <summary>
  /// Reads the clicked cell from the first selected row. A disabled checkbox cell, such as Email or
  /// Sound on a scheduled trigger (see CellFormatting), makes the click do nothing. Push
  /// notifications are refused with a message when the organization has notifications turned off.
  /// </summary>
  private bool CanToggleTriggerAction(eIncidentTaskType actionType, IncidentTriggerManageItem triggerSelected, int columnIndex)
  {
   DataGridViewDisableCheckBoxCell cell = dgvTriggers.SelectedRows[0].Cells[columnIndex] as DataGridViewDisableCheckBoxCell;
   if (cell != null && !cell.Enabled)
   {
    return false;
   }

   if (IsMobileAlertNotSupported(actionType))
   {
    sxMessageBox.ShowOKMessage("Mobile alerts are not supported in this organization. Go to \"File menu > Account Management\" to configure mobile devices.", "Mobile alerts", eMessageIcon.Information, 150, true);
    return false;
   }

   return true;
  }

  private bool IsMobileAlertNotSupported(eIncidentTaskType actionType)
  {
   return actionType == eIncidentTaskType.SendPushNotification && !OrganizationManagerAdapter.OrganizationManager.IsNotificationEnable;
  }

  private void AddTriggerAction(eIncidentTaskType actionType, IncidentTriggerManageItem triggerSelected)
  {
   btnEdit_Click(triggerSelected, true, actionType);
  }

  /// <summary>
  /// Removes every action of the given type after one confirmation. The wording depends on how many
  /// there are: with 3 actions under the Webhook column it reads "3 Webhook follow-up actions will
  /// be deleted." Actions are removed by key. The trigger becomes dirty but IsChanged is not set
  /// here.
  /// </summary>
  private void RemoveTriggerActions(eIncidentTaskType actionType, IncidentTriggerManageItem triggerSelected, string columnHeaderText)
  {
   List<TriggerAction> triggerActions = triggerSelected.GetTriggerActions(actionType);
   if (triggerActions.Count == 0)
   {
    return;
   }

   string message;
   if (triggerActions.Count == 1)
   {
    message = "The follow-up action will be deleted.\r\nAre you sure you want to continue?";
   }
   else
   {
    message = string.Format("{0} {1} follow-up actions will be deleted.\r\nAre you sure you want to continue?", triggerActions.Count, columnHeaderText);
   }

   if (sxMessageBox.ShowYesNoMessage(message, "Delete follow-up action warning", eDefaultButton.Yes, eMessageIcon.Warning, true, 0, true) == DialogResult.Yes
       && triggerSelected.ConfigElement.Actions != null)
   {
    foreach (TriggerAction triggerAction in triggerActions)
    {
     triggerSelected.ConfigElement.Actions.Remove(triggerAction.GetKey());
    }

    bIsDirty = true;
   }
  }

  private void btnRemove_Click(object sender, EventArgs e)
  {
   RemoveTriggers(Selection);
  }

  private void btnChange_Click(object sender, EventArgs e)
  {
   btnEdit_Click(GetSelectedItem());
  }

  /// <summary>
  /// Each selected item goes through ChangeTriggerState on its own, so prompts and the CheckRight
  /// refresh happen once per item.
  /// </summary>
  private void btnEnable_Click(object sender, EventArgs e)
  {
   foreach (IncidentTriggerManageItem item in Selection)
   {
    ChangeTriggerState(true, item);
   }
  }

  private void btnDisable_Click(object sender, EventArgs e)
  {
   foreach (IncidentTriggerManageItem item in Selection)
   {
    ChangeTriggerState(false, item);
   }
  }

  private void EnableToolStripMenuItem_Click(object sender, EventArgs e)
  {
   foreach (IncidentTriggerManageItem item in Selection)
   {
    ChangeTriggerState(true, item);
   }
  }

  private void DisableToolStripMenuItem_Click(object sender, EventArgs e)
  {
   foreach (IncidentTriggerManageItem item in Selection)
   {
    ChangeTriggerState(false, item);
   }
  }

  private void EditToolStripMenuItem_Click(object sender, EventArgs e)
  {
   btnEdit_Click(GetSelectedItem());
  }

  private void RemoveToolStripMenuItem_Click(object sender, EventArgs e)
  {
   RemoveTriggers(Selection);
  }

  private void DuplicateToolStripMenuItem_Click(object sender, EventArgs e)
  {
   DuplicateTrigger(GetSelectedItem());
  }

  private void btnDuplicate_Click(object sender, EventArgs e)
  {
   DuplicateTrigger(GetSelectedItem());
  }

  /// <summary>
  /// Copies a trigger under a new ID with " - Copy" added to its name, so "High CPU" becomes "High
  /// CPU - Copy". For a common trigger that this organization has customised, the user chooses the
  /// source, and the community choice reloads the copy from the common dictionary. The copy is
  /// common only in CCM mode. The dialog is moved to its summary page before it opens. The result
  /// is added without being marked pending in originalTriggers.
  /// </summary>
  private void DuplicateTrigger(IncidentTriggerManageItem triggerSelected)
  {
   IncidentTriggerConfig duplicatedConfig = triggerSelected.ConfigElement.Clone();
   bool isConsole = engine != null;

   if (triggerSelected.ConfigElement.IsCommon
       && isConsole
       && publicConfig.IncidentsCustomConfiguration.Triggers.ContainsKey(triggerSelected.ConfigElement.GetKey()))
   {
    using (frmDuplicationTriggerSource sourceDialog = new frmDuplicationTriggerSource())
    {
     sourceDialog.ShowDialog();
     if (sourceDialog.DialogResult != DialogResult.OK)
     {
      return;
     }

     if (sourceDialog.TriggerSource == TriggerSource.Community
         && commonTriggersDictionary.TryGetValue(triggerSelected.ConfigElement.GetKey(), out IncidentTriggerModel communityTrigger))
     {
      duplicatedConfig.FillFromCoreModel(communityTrigger);
     }
    }
   }

   if (duplicatedConfig == null)
   {
    return;
   }

   duplicatedConfig.TriggerName += " - Copy";
   duplicatedConfig.TriggerID = Guid.NewGuid().ToString();
   duplicatedConfig.IsCommon = !isConsole;
   IncidentTriggerManageItem duplicatedItem = new IncidentTriggerManageItem(duplicatedConfig);

   using (AddEditTriggerDialog dialog = new AddEditTriggerDialog())
   {
    if (this.cloudRepository != null)
    {
     dialog.SetCloudRepository(this.cloudRepository);
    }
    dialog.Init(duplicatedItem, this.engine, this.folderTree, this.publicConfig, false, eIncidentTaskType.Email);

    // PressNext is called until the summary phase is reached, so the user sees the finished copy
    // rather than the first page.
    while (dialog.CurrentPhaze != AddEditTriggerDialog.ePhase.Summary)
    {
     dialog.PressNext();
    }

    if (dialog.ShowDialog() != DialogResult.OK)
    {
     return;
    }

    AddTriggerToCollection(dialog.TriggerItem);
    bIsDirty = true;
    dialog.TriggerItem.IsChanged = true;
   }
  }

  private void btnTemplates_Click(object sender, EventArgs e)
  {
   using (TemplatesSettingsDialog dialog = new TemplatesSettingsDialog())
   {
    dialog.Init();
    dialog.ShowDialog();
   }
  }

  /// <summary>
  /// Yields each distinct non-null template ID used by the triggers' actions, mapped to its
  /// template. IDs with no template and default templates are skipped. Evaluation is lazy, so the
  /// template manager is queried while the caller enumerates.
  /// </summary>
  private IEnumerable<TemplateModel> GetTemplates(IEnumerable<IncidentTriggerConfig> triggers)
  {
   var IDs = triggers
    .SelectMany(t => t.Actions?.Values ?? Enumerable.Empty<TriggerAction>())
    .Select(a => a.TemplateId)
    .Where(t => t != null)
    .Distinct();
   foreach (var id in IDs)
   {
    var template = this.engine.EmailTemplateManager.GetTemplateById(id);
    if (template == null || template.IsDefault)
    {
     continue;
    }

    yield return template;
   }
  }

  /// <summary>
  /// Yields the config of each distinct schedule the triggers reference; IDs that AlertsFactory
  /// does not know are skipped.
  /// </summary>
  private static IEnumerable<IncidentScheduleConfig> GetSchedul(IEnumerable<IncidentTriggerConfig> triggers)
  {
   var scduleIDs = triggers.Select(t => t.IncidentScheduleID).Where(t => t != null).Distinct();
   foreach (var id in scduleIDs)
   {
    if (AlertsFactory.Current.TryGetSchedule(id, out IncidentSchedule schedule))
    {
     yield return schedule.GetConfigItem();
    }
   }
  }

  /// <summary>
  /// CreateSubKey opens the key or creates it if missing, and the flag is written as 1 or 0 to
  /// match ReadHideDisabledTriggers.
  /// </summary>
  private void WriteHideDisabledTriggers(bool hideDisabledTriggers)
  {
   using (var key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY_PATH))
   {
    key.SetValue(HIDE_DISABLED_TRIGGERS_VALUE, Convert.ToInt32(hideDisabledTriggers));
   }
  }

  /// <summary>
  /// Ignored while Init sets the initial value. The view is updated before the preference is saved,
  /// and failures in either step are logged.
  /// </summary>
  private void cbxHideDisabledTriggers_CheckedChanged(object sender, EventArgs e)
  {
   try
   {
    if (isChangingProgramData)
    {
     return;
    }
    UpdateDisabledTriggersVisibility(cbxHideDisabledTriggers.Checked);
    WriteHideDisabledTriggers(cbxHideDisabledTriggers.Checked);
   }
   catch (Exception ex)
   {
    s_logger.Error("Failed during cbxHideDisabledTriggers_CheckedChanged.", ex);
   }
  }

  /// <summary>
  /// Walks the full list. When hiding, disabled items are removed from the view. When showing,
  /// disabled items missing from the view are appended at the end, without re-sorting. Enabled
  /// items are never touched.
  /// </summary>
  private void UpdateDisabledTriggersVisibility(bool hideDisabledTriggers)
  {
   try
   {
    foreach (IncidentTriggerManageItem item in listOfTriggers)
    {
     if (hideDisabledTriggers && item.Enabled == (int)eTriggerState.Disabled)
     {
      sxSortableBindingListOfTriggers.Remove(item);
     }
     else if (!hideDisabledTriggers && item.Enabled == (int)eTriggerState.Disabled && !sxSortableBindingListOfTriggers.Contains(item))
     {
      sxSortableBindingListOfTriggers.Add(item);
     }
    }
    dgvTriggers.Refresh();
   }
   catch (Exception ex)
   {
    s_logger.Error("Failed during UpdateDisabledTriggersVisibility.", ex);
   }
  }

  /// <summary>
  /// Builds a multi-column sort from the dialog's column list. Name sorts ascending and every other
  /// column descending. If Name is not chosen it is appended as a final ascending tie-breaker, so
  /// ["Type", "Email"] becomes Type descending, Email descending, Name ascending. Each entry must
  /// be a property name of IncidentTriggerManageItem.
  /// </summary>
  private void btnSort_Click(object sender, EventArgs e)
  {
   try
   {
    using (frmSortTriggers dialog = new frmSortTriggers())
    {
     List<string> currentSortList = new List<string>();
     if (lstSortedTriggers != null)
      currentSortList = lstSortedTriggers;

     dialog.Init(currentSortList);
     if (dialog.ShowDialog() == DialogResult.OK)
     {
      List<string> newSortList = dialog.GetSortList();
      lstSortedTriggers = newSortList;

      bool bNameExist = false;
      foreach (string colName in newSortList)
      {
       if (string.Compare(colName, "Name", true) == 0)
        bNameExist = true;
      }

      int i = 0;
      ListSortDescription[] listSortDescriptions = new ListSortDescription[bNameExist ? newSortList.Count : newSortList.Count + 1];
      foreach (string colName in newSortList)
      {
       listSortDescriptions[i] = new ListSortDescription(TypeDescriptor.GetProperties(typeof(IncidentTriggerManageItem))[colName],
        string.Compare(colName, "Name", true) == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
       i++;
      }

      if (!bNameExist)
       listSortDescriptions[i] = new ListSortDescription(TypeDescriptor.GetProperties(typeof(IncidentTriggerManageItem))["Name"], ListSortDirection.Ascending);

      sxSortableBindingListOfTriggers.ApplySort(new ListSortDescriptionCollection(listSortDescriptions));
     }
    }
   }
   catch (Exception ex)
   {
    s_logger.Error("Failed during Sort Triggers.", ex);
   }
  }

  /// <summary>
  /// Sorts on the property mapped to the clicked column, alternating direction on each click, and
  /// sets that column's glyph. Unmapped columns and an empty grid are ignored. Failures are logged.
  /// </summary>
  private void dgvTriggers_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
  {
   try
   {
    var column = dgvTriggers.Columns[e.ColumnIndex];

    string columnNameWithProperty;
    sDicColumnNameWithProperty.TryGetValue(column.Name, out columnNameWithProperty);

    if (this.dgvTriggers.Rows.Count == 0 || columnNameWithProperty == null)
    {
     return;
    }

    ListSortDirection newSortDirection;
    if (sDicColumnDescending[column.Name])
    {
     newSortDirection = ListSortDirection.Ascending;
     sDicColumnDescending[column.Name] = false;
    }
    else
    {
     newSortDirection = ListSortDirection.Descending;
     sDicColumnDescending[column.Name] = true;
    }

    sxSortableBindingListOfTriggers.ApplySort(new ListSortDescriptionCollection(
     new ListSortDescription[] { new ListSortDescription(TypeDescriptor.GetProperties(typeof(IncidentTriggerManageItem))[columnNameWithProperty], newSortDirection) }
    ));

    dgvTriggers.Columns[column.Name].HeaderCell.SortGlyphDirection =
     newSortDirection == ListSortDirection.Descending ? SortOrder.Ascending : SortOrder.Descending;
    dgvTriggers.Invalidate();
   }
   catch (Exception ex)
   {
    s_logger.Error("Failed during sort by Header Mouse Click.", ex);
   }
  }

  /// <summary>
  /// Runs for every cell formatted. For service triggers it revalidates the service condition each
  /// time and stores the result in IsServiceRuleMissing, which the faulty column's tooltip then
  /// reads. Name cells get their dirty or disabled styling. Email and Sound checkboxes are disabled
  /// for scheduled triggers.
  /// </summary>
  private void dgvTriggers_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
  {
   if (this.dgvTriggers.Rows.Count == 0 || this.dgvTriggers.Rows.Count <= e.RowIndex)
   {
    return;
   }

   IncidentTriggerManageItem data = this.dgvTriggers.Rows[e.RowIndex].DataBoundItem as IncidentTriggerManageItem;
   if (data == null)
   {
    return;
   }

   var cell = this.dgvTriggers.Rows[e.RowIndex].Cells[e.ColumnIndex];
   bool serviceRuleMissing = IsServiceTrigger(data);

   if (serviceRuleMissing)
   {
    data.IsServiceRuleMissing = !IsValidServiceCondition(data.ConfigElement.Filter);
   }

   switch (e.ColumnIndex)
   {
    case COLUMN_Faulty:
     if (data.FaultyConfiguration && data.IsServiceRuleMissing)
     {
      cell.ToolTipText = "The target folder(s) doesn't exist and the trigger contains \na service condition that has been removed from the Service Monitoring menu.";
     }
     else if (data.FaultyConfiguration)
     {
      cell.ToolTipText = "The target folder(s) doesn't exist";
     }
     else if (data.IsServiceRuleMissing)
     {
      cell.ToolTipText = "This trigger contains a service condition that has been removed from the Service Monitoring menu.";
     }
     else
     {
      cell.ToolTipText = String.Empty;
     }
     break;

    case COLUMN_Name:
     ChangeCellStyle(data, cell);
     break;

    case COLUMN_Img:
     cell.ToolTipText = data.Source;
     break;
    case COLUMN_Type:
     cell.ToolTipText = IncidentTrigger.GetIncidentTypeString(data.ConfigElement, data.ConfigElement.AdvancedTriggerSettings != null, out _, serviceRuleMissing);
     break;
    case COLUMN_Email:
    case COLUMN_Sound:
     if (data.Type == eIncidentType.Scheduled && cell is DataGridViewDisableCheckBoxCell disableCheckBoxCell)
     {
      disableCheckBoxCell.Enabled = false;
     }
     break;
   }
  }

  /// <summary>
  /// True only when advanced settings exist and their record type is Service. Any exception during
  /// the cast or read counts as not a service trigger.
  /// </summary>
  private bool IsServiceTrigger(IncidentTriggerManageItem data)
  {
   try
   {
    return data.ConfigElement.AdvancedTriggerSettings == null ? false : (eEntityType)data.ConfigElement.AdvancedTriggerSettings.TriggerStressRecordType == eEntityType.Service;
   }
   catch (Exception)
   {
    return false;
   }
  }

  /// <summary>
  /// Validates the filter against the current service monitoring configuration. Only the three
  /// listed messages mean the service rule is missing; any other invalid result still returns true.
  /// </summary>
  private bool IsValidServiceCondition(string filter)
  {
   ServiceTriggerValidator serviceTriggerValidator = new ServiceTriggerValidator(engine.GetProvider<IServicesMonitoringConfigurationComponent>().MapModel());
   serviceTriggerValidator.Init();
   var validationResult = serviceTriggerValidator.Validate(filter);

   if (!validationResult.IsValid)
   {
    if(validationResult.Message == "No Service Monitoring configurations were found.\nAdd the service in the Service Monitoring settings." 
      || validationResult.Message == "The configured service is not currently monitored and can't be used as a trigger condition.\nAdd the service in the Service Monitoring settings.\nFaulty condition for - " 
      || validationResult.Message == "A service name must be configured.")//Missing
    {
     return false;
    }
   }

   return true;
  }

  /// <summary>
  /// Only the Name column gets custom painting; header cells and an empty grid are left to default
  /// painting.
  /// </summary>
  private void dgvTriggers_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
  {
   if (this.dgvTriggers.Rows.Count == 0 || e.RowIndex < 0)
   {
    return;
   }

   if (e.ColumnIndex == COLUMN_Name) //IncidentTrigger Name Column
   {
    PaintDirtyIndicator(e);
   }
  }

  /// <summary>
  /// A disabled trigger with no pending change is grey. A changed trigger is bold and black
  /// whatever its state. A new Font is created each time a cell is formatted.
  /// </summary>
  private void ChangeCellStyle(IncidentTriggerManageItem data, DataGridViewCell cell)
  {
   // find trigger state and dirty bit
   bool state = data.Enabled == (int)eTriggerState.Enabled;
   bool isChanged = data.IsChanged;

   cell.Style.ForeColor = (!state && !isChanged) ? Color.Gray : Color.Black;
   cell.Style.Font = isChanged
    ? new System.Drawing.Font(dgvTriggers.Font, FontStyle.Bold)
    : new System.Drawing.Font(dgvTriggers.Font, FontStyle.Regular);
  }

  /// <summary>
  /// For a changed trigger, the cell's background and content are painted as usual and then a
  /// 12-point asterisk is drawn 8 pixels before the right edge of the content's preferred width.
  /// The selection color is used when the row is selected. Handled stops the default painting from
  /// drawing over it. Unchanged rows are painted by the grid as usual.
  /// </summary>
  private void PaintDirtyIndicator(DataGridViewCellPaintingEventArgs e)
  {
   IncidentTriggerManageItem data = this.dgvTriggers.Rows[e.RowIndex].DataBoundItem as IncidentTriggerManageItem;
   if (data == null)
   {
    return;
   }

   if (data.IsChanged)
   {
    var cell = this.dgvTriggers.Rows[e.RowIndex].Cells[e.ColumnIndex];
    bool isRowSelected = dgvTriggers.Rows[e.RowIndex].Selected;

    e.PaintBackground(e.CellBounds, true);
    e.PaintContent(e.CellBounds);

    SolidBrush cellForeBrush = new SolidBrush(isRowSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor);

    var myFont = new System.Drawing.Font(e.CellStyle.Font.FontFamily, 12, FontStyle.Regular);
    e.Graphics.DrawString("*",
     myFont,
     cellForeBrush,
     e.CellBounds.Left + cell.PreferredSize.Width -8,
     e.CellBounds.Top);

    e.Handled = true;
   }
  }

  #region Event Handlers

  /// <summary>
  /// Lets the user pick a file and rejects any extension other than .json, whatever its case. After
  /// the import, a summary is shown. All errors, including an empty file, appear as the message
  /// text.
  /// </summary>
  private void BtnImportTriggers_Click(object sender, EventArgs e)
  {
   string caption = "Import Incident Triggers";
   try
   {
    string filePath;
    using (OpenFileDialog dlgOpenFile = new OpenFileDialog() { Filter = FILTER_EXT })
    {
     if (dlgOpenFile.ShowDialog() != DialogResult.OK)
      return;

     filePath = dlgOpenFile.FileName;
     //check extension
     string ext = Path.GetExtension(filePath);
     if (!string.Equals(JSON_EXT, ext, StringComparison.OrdinalIgnoreCase))
      throw new FileFormatException($"File extension: {ext} is not permitted. Please select the file having extension: .json.");
    }

    var importResult = ImportTriggersFromFile(filePath);

    ShowMessageBox(
     importResult.GetInfo(),
     caption,
     MessageBoxButtons.OK,
     MessageBoxIcon.Asterisk);
   }
   catch (Exception ex)
   {
    ShowMessageBox(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
   }
  }

  /// <summary>
  /// Warns that the file may hold sensitive data and proceeds only on OK. The default name is the
  /// organization name, "_Triggers_" and the current date as ddMMyy, for example Sales_Triggers_
  /// followed by six digits.
  /// </summary>
  private void BtnExportTriggers_Click(object sender, EventArgs e)
  {
   string caption = "Export Triggers";
   var result = ShowMessageBox(
    "The exported file might contain sensitive information about the organization.",
    caption,
    MessageBoxButtons.OKCancel,
    MessageBoxIcon.Exclamation);

   if (result != DialogResult.OK)
   {
    return;
   }

   try
   {
    string defaultFileName = string.Format(
     "{0}_Triggers_{1:ddMMyy}",
     engine.CurrentOrganization.OrganizationName,
     DateTime.Now);

    string filePath;
    using (var saveFileDialog = new SaveFileDialog() { FileName = defaultFileName, Filter = FILTER_EXT })
    {
     if (saveFileDialog.ShowDialog() != DialogResult.OK)
      return;

     filePath = saveFileDialog.FileName;
    }

    var exportResult = ExportTriggersToFile(filePath);

    ShowMessageBox(
     exportResult.GetInfo(),
     caption,
     MessageBoxButtons.OK,
     MessageBoxIcon.Asterisk);
   }
   catch (Exception ex)
   {
    ShowMessageBox(
     ex.Message,
     caption,
     MessageBoxButtons.OK,
     MessageBoxIcon.Error);
   }
  }

  /// <summary>
  /// One place that sets the shared look of the import and export message boxes.
  /// </summary>
  private static DialogResult ShowMessageBox(
   string message,
   string caption,
   MessageBoxButtons messageBoxButtons,
   MessageBoxIcon messageBoxIcon)
  {
   return MessageBoxWithState.Show(new MessageBoxProperties
   {
    Caption = caption,
    Message = message,
    FontSize = 9.75f,
    MessageBoxButtons = messageBoxButtons,
    MessageBoxIcons = messageBoxIcon,
    PrefferedDialogWidth = 325,
    ShowCheckBox = false
   });
  }

  /// <summary>
  /// Asks for confirmation only when the box is about to go from checked to unchecked; answering No
  /// cancels the change. Exceptions are swallowed so the checkbox still works.
  /// </summary>
  private void cbxUseCommon_CheckedChanging(object sender, CheckBoxXChangeEventArgs e)
  {
   try
   {
    if (this.isChangingProgramData)
    {
     return;
    }

    if (cbxUseCommon.Checked)
    {
     if (MessageBoxEx.Show("You are about to disable community incident triggers for the entire organization.\r\nAll manual customizations to those triggers will be lost.\r\nContinue?", "Dynamic Incident Triggers", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
     {
      e.Cancel = true;
     }
    }
   }
   catch (Exception)
   {
   }
  }

  /// <summary>
  /// Saves the new checkbox value as the organization setting. Errors are caught and ignored, so a
  /// failed save leaves the checkbox as the user set it.
  /// </summary>
  private async void cbxUseCommon_CheckedChanged(object sender, EventArgs e)
  {
   try
   {
    await SaveCheckForCommonity(cbxUseCommon.Checked);
   }
   catch (Exception)
   {
   }
  }

  /// <summary>
  /// Builds an update from the settings component, sets the approval flag and submits it.
  /// </summary>
  private async Task SaveCheckForCommonity(bool val)
  {
   var args = this.organizationSettingsComponent.InitializeUpdate();
   args.UpdateUserApprovedCommonIncidentsConfig(val);
   await this.organizationSettingsComponent.SubmitChanges(args, false);
  }

  #endregion

  #region Export/Import Logic

  /// <summary>
  /// Exports only the selected rows that pass the permission filter. The selected count is passed
  /// along so the result can report how many rows were left out.
  /// </summary>
  private TriggersPortingResult ExportTriggersToFile(string filePath)
  {
   var managedItems = dgvTriggers.SelectedRows
    .Cast<DataGridViewRow>()
    .Select(item => item.DataBoundItem)
    .OfType<IncidentTriggerManageItem>()
    .ToList();

   var itemsToExport = FilterTriggersForCurrentUserPermissions(managedItems).ToList();

   var data = GetTriggersExportData(itemsToExport);
   WriteDataToFile(filePath, data);

   return TriggersPortingUtils.GetTriggersExportResult(data, managedItems.Count);
  }

  /// <summary>
  /// CCM exports everything. A console user without permission exports nothing, and one without the
  /// create-action right loses every trigger that runs an action.
  /// </summary>
  private IEnumerable<IncidentTriggerManageItem> FilterTriggersForCurrentUserPermissions(IEnumerable<IncidentTriggerManageItem> triggers)
  {
   if (IsCCM)
    return triggers;

   if (!UserHasPermission())
   {
    return Enumerable.Empty<IncidentTriggerManageItem>();
   }

   // We need permissions for actions
   var canCreateEditActionscript = SecurityPolicyFactory.Instance.IsAllowCreateAutoAction();
   return triggers
    .Where(trigger => canCreateEditActionscript || !trigger.RunAction);
  }

  /// <summary>
  /// Works on a clone whose action collection is rebuilt from scratch, so the input trigger's own
  /// collection is only read. Only types listed in originalActions are kept.
  /// </summary>
  private IncidentTriggerConfig RemoveTheNotSupportedActions(IncidentTriggerConfig triggerConfig)
  {
   IncidentTriggerConfig newKeyedConfigurationCollection = triggerConfig.Clone();

   //create a new collection
   newKeyedConfigurationCollection.Actions = new KeyedConfigurationCollection<TriggerAction>();
   foreach (TriggerAction itemTriggerItemAction in triggerConfig.Actions.Values)
   {
    eIncidentTaskType triggerAction = (eIncidentTaskType)itemTriggerItemAction.TriggerActionType;

    //check if this trigger exist in the original action from old version
    if (this.originalActions.Contains(triggerAction))
    {
     newKeyedConfigurationCollection.Actions.Add(itemTriggerItemAction);
    }
   }

   return newKeyedConfigurationCollection;
  }

  /// <summary>
  /// Templates are gathered from the cleaned triggers, so a template used only by a dropped action
  /// is not exported. The organization ID is saved so an import can tell when a file comes from
  /// another organization.
  /// </summary>
  private TriggersPortingData GetTriggersExportData(IEnumerable<IncidentTriggerManageItem> managedItems)
  {
   var triggers = managedItems
    .Select(m => m.ConfigElement)
    .Select(RemoveTheNotSupportedActions)
    .ToList();

   return new TriggersPortingData
   {
    Triggers = triggers,
    Templates = GetTemplates(triggers).FillLegacyData().ToList(),
    Schedules = GetSchedul(triggers).ToList(),
    OrganizationId = engine.CurrentOrganizationId
   };
  }

  /// <summary>
  /// Serialises the data and writes it through SecureStream.
  /// </summary>
  private static void WriteDataToFile(string filePath, TriggersPortingData data)
  {
   string content = TriggersJsonSerializer.Serialize(data);
   SecureStream.WriteAllText(filePath, content);
  }

  /// <summary>
  /// Order matters. IDs and references are rewritten first, permission filtering comes next, and
  /// only then are the templates and schedules referenced by the accepted triggers kept for Save.
  /// The save lists are replaced, not appended to. Each imported trigger is shown as changed, and
  /// the control becomes dirty only if at least one trigger was accepted. The before and after
  /// counts give the result its summary.
  /// </summary>
  private TriggersPortingResult ImportTriggersFromFile(string filePath)
  {
   var data = ReadDataFromFile(filePath);
   var availableData = new TriggersPortingInfo(data.Triggers.Count, data.Templates.Count, data.Schedules.Count);

   ReplaceOldIdOnNewId(data);

   var incidents = CreateOldIncidents(data);
   var incidentsConfigs = incidents.Select(i => i.ConfigElement).ToList();

   templatesForSave = CreateTemplatesForTriggersForSave(incidentsConfigs, data.Templates.ToCoreModels()).ToList();
   schedulesForSave = CreateSchedulesForTriggersForSave(incidentsConfigs, data.Schedules).ToList();

   foreach (var originalIncident in incidents)
   {
    AddTriggerToCollection(originalIncident);

    originalIncident.IsChanged = true;
   }

   var receivedData = new TriggersPortingInfo(incidentsConfigs.Count, templatesForSave.Count, schedulesForSave.Count);
   bIsDirty = incidents.Any();

   return TriggersPortingUtils.GetTriggersImportResult(IsCCM, availableData, receivedData);
  }

  /// <summary>
  /// An empty file raises an error whose message the import handler shows.
  /// </summary>
  private static TriggersPortingData ReadDataFromFile(string filePath)
  {
   string json = SecureStream.ReadAllText(filePath);

   if (json.Length == 0)
   {
    throw new InvalidOperationException("There is an error in JSON document (File is empty)");
   }

   return TriggersJsonSerializer.Deserialize(json);
  }

  /// <summary>
  /// Every imported trigger gets a fresh identity. Templates and schedules that match existing ones
  /// are relinked, and mobile actions are stripped when the file comes from another organization.
  /// </summary>
  private void ReplaceOldIdOnNewId(TriggersPortingData data)
  {
   foreach (var trigger in data.Triggers)
   {
    ResetTriggerCommonInformation(trigger);
   }

   ReplaceDataTemplateIds(data);
   UpdateScheduleStuff(data);

   if (data.OrganizationId != engine.CurrentOrganizationId)
   {
    NotConfigurableTriggerActions(data.Triggers);
   }
  }

  /// <summary>
  /// A new GUID means an import never overwrites an existing trigger. In CCM mode imported triggers
  /// become common and lose organization-specific settings.
  /// </summary>
  private void ResetTriggerCommonInformation(IncidentTriggerConfig trigger)
  {
    trigger.TriggerID = Guid.NewGuid().ToString();
    trigger.CreationTime = DateTime.UtcNow;
    trigger.IsCommon = !IsConsole;

    if(!IsConsole)
    {
     ResetThresholdParameterWhenOnCCM(trigger);
    }
  }

  /// <summary>
  /// Prepares a trigger for CCM. The scope is replaced by a single folder entry whose FolderGuid is
  /// Guid.Empty's string. Only actions supported for this trigger type are kept, with their
  /// template IDs cleared. Any schedule with a GUID ID is replaced by the all-days schedule.
  /// </summary>
  private static void ResetThresholdParameterWhenOnCCM(IncidentTriggerConfig trigger)
  {
   trigger.TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>
   {
    new TriggerScopeFolder()
    {
     FolderGuid = Guid.Empty.ToString(),
    }
   };


   //its poosible the trigger will not contains action yet
   if (trigger.Actions != null)
   {
    var newActions = new KeyedConfigurationCollection<TriggerAction>();
    foreach (var v1 in trigger.Actions.Values)
    {
     //support only this build-in actions
     if (TriggerAction.TaskTypeIsSupported(v1.TriggerActionTypeEnum, trigger.TriggerTypeEnum, null))
     {
      v1.TemplateId = null;
      newActions.Add(v1);
     }
    }
    trigger.Actions = newActions;
   }

   //change schedule to be run  allways
   if (IsValidGuid(trigger.IncidentScheduleID))
   {
    trigger.IncidentScheduleID = IncidentSchedule.AllDays.ID;
   }
  }

  /// <summary>
  /// False for null or empty text; otherwise whatever Guid.TryParse reports.
  /// </summary>
  private static bool IsValidGuid(string id)
  {
   return !string.IsNullOrEmpty(id) && Guid.TryParse(id, out _);
  }

  /// <summary>
  /// In CCM mode templates are not imported at all. In the console each imported template whose
  /// name matches an existing user template is linked instead, so actions that used the imported
  /// template ID now use the existing one.
  /// </summary>
  private void ReplaceDataTemplateIds(TriggersPortingData data)
  {
   if (IsCCM)
   {
    data.Templates = new List<UserTemplate>();
    return;
   }

   var userTemplates = this.engine.EmailTemplateManager.UserTemplates.Values;
   var triggerActions = data.Triggers.SelectMany(t => t.Actions?.Values ?? Enumerable.Empty<TriggerAction>()).ToList();

   var templatesToRemove = new List<TemplateModel>();
   foreach (var oldTemplate in data.Templates.ToCoreModels())
   {
    var template = userTemplates.FirstOrDefault(t => t.Name == oldTemplate.Name);

    if (template == null)
    {
     continue;
    }

    templatesToRemove.Add(oldTemplate);

    //Update triggers tempate ID with new template ID
    foreach (var triggerAction in triggerActions.Where(t => t.TemplateId == oldTemplate.TemplateId))
    {
     triggerAction.TemplateId = template.TemplateId;
    }
   }

   templatesToRemove.ForEach(t => data.Templates.ToCoreModels().ToList().Remove(t));
  }

  /// <summary>
  /// In CCM mode schedules are not imported. In the console an imported schedule whose friendly
  /// name matches an existing schedule is replaced by it. Triggers are repointed to the existing
  /// ID, and the imported copy is removed, so only unknown schedules reach schedulesForSave.
  /// Example: imported "Weekdays" with ID X, existing "Weekdays" with ID Y: triggers using X now
  /// use Y.
  /// </summary>
  private void UpdateScheduleStuff(TriggersPortingData data)
  {
   if (IsCCM)
   {
    data.Schedules = new List<IncidentScheduleConfig>();
    return;
   }

   var availableSchedules = this.incidentScheduleConfigsComponent.Objects;

   var schedulesToRemove = new List<IncidentScheduleConfig>();
   foreach (var importedSchedule in data.Schedules)
   {
    var installedSchedule = availableSchedules.FirstOrDefault(s => s.FriendlyName == importedSchedule.FriendlyName);
    if (installedSchedule == null)
    {
     continue;
    }

    schedulesToRemove.Add(importedSchedule);

    //Update triggers with new schedule
    var filteredTrigger = data.Triggers.Where(t => t.IncidentScheduleID == importedSchedule.ID);
    foreach (var trigger in filteredTrigger)
    {
     trigger.IncidentScheduleID = installedSchedule.Id;
    }
   }

   //Do not override, remove the dups only
   schedulesToRemove.ForEach(t => data.Schedules.Remove(t));
  }

  /// <summary>
  /// Copies each trigger's actions into a new collection and removes the mobile types from the
  /// copy. The original is enumerated while the copy changes, so no collection is modified during
  /// its own enumeration.
  /// </summary>
  private void NotConfigurableTriggerActions(List<IncidentTriggerConfig> importedTriggers)
  {
   foreach (var trigger in importedTriggers)
   {
    var kvc = new KeyedConfigurationCollection<TriggerAction>();
    kvc.AddMany(trigger.Actions);

    foreach (var action in trigger.Actions.Values)
    {
     var actionType = (eIncidentTaskType)action.TriggerActionType;
     if (this.mobileActions.Contains(actionType))
     {
      kvc.Remove(action.GetKey());
     }
    }

    trigger.Actions = kvc;
   }
  }

  /// <summary>
  /// Wraps each imported config in a grid item and keeps only the ones the current user may have.
  /// </summary>
  private List<IncidentTriggerManageItem> CreateOldIncidents(TriggersPortingData data)
  {
   var fromData = data.Triggers.Select(i => new IncidentTriggerManageItem(i));
   var fromCurrentusert = FilterTriggersForCurrentUserPermissions(fromData);

   return fromCurrentusert.ToList();
  }

  /// <summary>
  /// Keeps only templates referenced by at least one action of the accepted triggers.
  /// </summary>
  private static List<TemplateModel> CreateTemplatesForTriggersForSave(IEnumerable<IncidentTriggerConfig> triggers, IEnumerable<TemplateModel> templatesForSave)
  {
   var templataIdsFromTrigger = triggers
    .SelectMany(t => t.Actions?.Values ?? Enumerable.Empty<TriggerAction>())
    .Select(t => t.TemplateId)
    .Distinct();
   var templatesToSave = templatesForSave.Where(t => templataIdsFromTrigger.Contains(t.TemplateId));

   return templatesToSave.ToList();
  }

  /// <summary>
  /// Keeps only schedules referenced by the accepted triggers.
  /// </summary>
  private static List<IncidentScheduleConfig> CreateSchedulesForTriggersForSave(IEnumerable<IncidentTriggerConfig> triggers, IEnumerable<IncidentScheduleConfig> scheduleForSave)
  {
   var schedularIdsFromTSchedule = triggers.Select(t => t.IncidentScheduleID).Distinct();
   var schedulesToSave = scheduleForSave.Where(t => schedularIdsFromTSchedule.Contains(t.ID));

   return schedulesToSave.ToList();
  }

  #endregion Export/Import Logic

  #region Component Designer generated code

  /// <summary>
  /// Container that owns designer components such as the tooltip, style manager and context menu.
  /// </summary>
  private System.ComponentModel.IContainer components;
  private PanelEx panelEx1;
  private System.Windows.Forms.Panel pnlTop;
  private TransparentTableLayoutPanel transparentTableLayoutPanel1;
  private ButtonX btnRemove;
  private DataGridView dgvTriggers;
  private DataGridViewImageColumn dataGridViewImageColumn1;
  private StyleManagerAmbient styleManagerAmbient1;
  /// <summary>
  /// Its Checked state decides whether common triggers stay in the view (see
  /// UpdateVisibilityOfCommonCheckbox). Its CheckedChanging and CheckedChanged handlers ask for
  /// confirmation and save the organization setting.
  /// </summary>
  private CheckBoxX cbxUseCommon;
  /// <summary>
  /// Checked in the designer, but Init overwrites it with the registry value before any trigger is
  /// loaded.
  /// </summary>
  private CheckBoxX cbxHideDisabledTriggers;
  private OpenFileDialog openFileDialog1;
  private CircularProgress circularProgress1;
  private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
  private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
  private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
  private ucLabelHeader ucLabelHeader1;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn3;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn4;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn5;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn6;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn7;
  private DataGridViewImageColumn dataGridViewImageColumn2;
  private DataGridViewImageColumn dataGridViewImageColumn3;
  private DataGridViewImageColumn dataGridViewImageColumn4;
  private ButtonX btnChange;
  private ButtonX btnEnable;
  private ButtonX btnDisable;
  private ButtonX btnAdd;
  private ContextMenuStrip contextMenuStrip1;
  private ToolStripMenuItem enableToolStripMenuItem;
  private ToolStripMenuItem disableToolStripMenuItem;
  private ToolStripMenuItem editToolStripMenuItem;
  private ToolStripMenuItem removeToolStripMenuItem;
  private ToolStripMenuItem duplicateToolStripMenuItem;
  private ButtonX btnTemplates;
  private ButtonX btnDuplicate;
  private ButtonX btnExportTriggers;
  private ButtonX btnImportTriggers;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn8;
  private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn9;
  private FlatGridFilterControl triggersFilter;
  private ButtonX btnSortTriggers;
  /// <summary>
  /// The fourteen grid columns, added to dgvTriggers in the order the COLUMN_ constants number
  /// them.
  /// </summary>
  private DataGridViewImageColumn colFaultyState;
  private DataGridViewCheckBoxColumn colEnabledTrigger;
  private DataGridViewImageColumn colImg;
  private DataGridViewImageColumn colType;
  private DataGridViewTextBoxColumn colName;
  private DataGridViewDisableCheckBoxColumn colEmail;
  private DataGridViewDisableCheckBoxColumn colExport;
  private DataGridViewDisableCheckBoxColumn colEvent;
  private DataGridViewDisableCheckBoxColumn colSMTP;
  private DataGridViewDisableCheckBoxColumn colAction;
  private DataGridViewDisableCheckBoxColumn colWebHook;
  private DataGridViewDisableCheckBoxColumn colSound;
  private DataGridViewImageColumn colRemove;
  private DataGridViewImageColumn colEdit;

  /// <summary>
  /// Builds the layout and wires every handler: toolbar buttons, context menu items, both
  /// checkboxes and the grid's click, double-click, formatting, painting, header-click and
  /// selection events. The grid is full-row select with EditMode EditProgrammatically, so
  /// checkboxes never flip by themselves and every toggle goes through HandleCellClick. The Enabled
  /// column maps "1" and "0" to the integer state. The column Names Img and Type are the keys the
  /// header-sort dictionaries use. The Name column's Name is sName.
  /// </summary>
  private void InitializeComponent()
  {
   this.components = new System.ComponentModel.Container();
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucIncidentsTriggersManagment));
   this.panelEx1 = new PanelEx();
   this.circularProgress1 = new CircularProgress();
   this.cbxUseCommon = new CheckBoxX();
   this.cbxHideDisabledTriggers = new CheckBoxX();
   this.pnlTop = new System.Windows.Forms.Panel();
   this.ucLabelHeader1 = new ucLabelHeader();
   this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(this.components);
   this.btnSortTriggers = new ButtonX();
   this.btnAdd = new ButtonX();
   this.btnEnable = new ButtonX();
   this.btnDisable = new ButtonX();
   this.btnChange = new ButtonX();
   this.btnRemove = new ButtonX();
   this.btnTemplates = new ButtonX();
   this.btnDuplicate = new ButtonX();
   this.btnImportTriggers = new ButtonX();
   this.btnExportTriggers = new ButtonX();
   this.triggersFilter = new FlatGridFilterControl();
   this.dgvTriggers = new DataGridView();
   this.colFaultyState = new DataGridViewImageColumn();
   this.colEnabledTrigger = new DataGridViewCheckBoxColumn();
   this.colImg = new DataGridViewImageColumn();
   this.colType = new DataGridViewImageColumn();
   this.colName = new DataGridViewTextBoxColumn();
   this.colEmail = new DataGridViewDisableCheckBoxColumn(true);
   this.colSound = new DataGridViewDisableCheckBoxColumn(true);
   this.colExport = new DataGridViewDisableCheckBoxColumn(true);
   this.colEvent = new DataGridViewDisableCheckBoxColumn(true);
   this.colSMTP = new DataGridViewDisableCheckBoxColumn(true);
   this.colAction = new DataGridViewDisableCheckBoxColumn(true);
   this.colWebHook = new DataGridViewDisableCheckBoxColumn(true);
   this.colRemove = new DataGridViewImageColumn();
   this.colEdit = new DataGridViewImageColumn();
   this.contextMenuStrip1 = new ContextMenuStrip(this.components);
   this.enableToolStripMenuItem = new ToolStripMenuItem();
   this.disableToolStripMenuItem = new ToolStripMenuItem();
   this.editToolStripMenuItem = new ToolStripMenuItem();
   this.removeToolStripMenuItem = new ToolStripMenuItem();
   this.duplicateToolStripMenuItem = new ToolStripMenuItem();
   this.toolTipForButton = new System.Windows.Forms.ToolTip(this.components);
   this.styleManagerAmbient1 = new StyleManagerAmbient(this.components);
   this.openFileDialog1 = new OpenFileDialog();
   this.dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
   this.dataGridViewImageColumn1 = new DataGridViewImageColumn();
   this.dataGridViewImageColumn2 = new DataGridViewImageColumn();
   this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
   this.dataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn3 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn4 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn5 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn6 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn7 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn8 = new DataGridViewCheckBoxColumn();
   this.dataGridViewCheckBoxColumn9 = new DataGridViewCheckBoxColumn();
   this.dataGridViewImageColumn3 = new DataGridViewImageColumn();
   this.dataGridViewImageColumn4 = new DataGridViewImageColumn();
   this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
   this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
   this.panelEx1.SuspendLayout();
   this.pnlTop.SuspendLayout();
   this.transparentTableLayoutPanel1.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.dgvTriggers)).BeginInit();
   this.contextMenuStrip1.SuspendLayout();
   this.SuspendLayout();
   // 
   // panelEx1
   // 
   this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
   this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
   this.panelEx1.Controls.Add(this.circularProgress1);
   this.panelEx1.Controls.Add(this.cbxUseCommon);
   this.panelEx1.Controls.Add(this.cbxHideDisabledTriggers);
   this.panelEx1.Controls.Add(this.pnlTop);
   this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
   this.panelEx1.Controls.Add(this.dgvTriggers);
   this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
   this.panelEx1.Dock = DockStyle.Fill;
   this.panelEx1.Location = new System.Drawing.Point(0, 0);
   this.panelEx1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.panelEx1.Name = "panelEx1";
   this.panelEx1.Size = new System.Drawing.Size(1228, 591);
   this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
   this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
   this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
   this.panelEx1.Style.Border = eBorderType.SingleLine;
   this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
   this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
   this.panelEx1.Style.GradientAngle = 90;
   this.panelEx1.TabIndex = 1;
   // 
   // circularProgress1
   // 
   this.circularProgress1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
   this.circularProgress1.BackgroundStyle.CornerType = eCornerType.Square;
   this.circularProgress1.Location = new System.Drawing.Point(938, 528);
   this.circularProgress1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.circularProgress1.Name = "circularProgress1";
   this.circularProgress1.Size = new System.Drawing.Size(144, 35);
   this.circularProgress1.Style = eDotNetBarStyle.OfficeXP;
   this.circularProgress1.TabIndex = 18;
   this.circularProgress1.Visible = false;
   // 
   // cbxUseCommon
   // 
   this.cbxUseCommon.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
   this.cbxUseCommon.BackgroundStyle.CornerType = eCornerType.Square;
   this.cbxUseCommon.Checked = true;
   this.cbxUseCommon.CheckState = CheckState.Checked;
   this.cbxUseCommon.CheckValue = "Y";
   this.cbxUseCommon.Location = new System.Drawing.Point(26, 557);
   this.cbxUseCommon.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.cbxUseCommon.Name = "cbxUseCommon";
   this.cbxUseCommon.Size = new System.Drawing.Size(390, 23);
   this.cbxUseCommon.Style = eDotNetBarStyle.StyleManagerControlled;
   this.cbxUseCommon.TabIndex = 16;
   this.cbxUseCommon.Text = "Enable community incident triggers";
   this.cbxUseCommon.TextColor = System.Drawing.Color.Black;
   this.cbxUseCommon.CheckedChanging += new CheckBoxXChangeEventHandler(this.cbxUseCommon_CheckedChanging);
   this.cbxUseCommon.CheckedChanged += new System.EventHandler(this.cbxUseCommon_CheckedChanged);
   // 
   // cbxHideDisabledTriggers
   // 
   this.cbxHideDisabledTriggers.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
   this.cbxHideDisabledTriggers.BackgroundStyle.CornerType = eCornerType.Square;
   this.cbxHideDisabledTriggers.Checked = true;
   this.cbxHideDisabledTriggers.CheckState = CheckState.Checked;
   this.cbxHideDisabledTriggers.CheckValue = "Y";
   this.cbxHideDisabledTriggers.Location = new System.Drawing.Point(26, 529);
   this.cbxHideDisabledTriggers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.cbxHideDisabledTriggers.Name = "cbxHideDisabledTriggers";
   this.cbxHideDisabledTriggers.Size = new System.Drawing.Size(390, 23);
   this.cbxHideDisabledTriggers.Style = eDotNetBarStyle.StyleManagerControlled;
   this.cbxHideDisabledTriggers.TabIndex = 19;
   this.cbxHideDisabledTriggers.Text = "Hide disabled triggers";
   this.cbxHideDisabledTriggers.TextColor = System.Drawing.Color.Black;
   this.cbxHideDisabledTriggers.CheckedChanged += new System.EventHandler(this.cbxHideDisabledTriggers_CheckedChanged);
   // 
   // pnlTop
   // 
   this.pnlTop.BackColor = System.Drawing.Color.FromArgb(51, 71, 91);
   this.pnlTop.BorderStyle = BorderStyle.FixedSingle;
   this.pnlTop.Controls.Add(this.ucLabelHeader1);
   this.pnlTop.Dock = DockStyle.Top;
   this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, eAmbientSettings.None);
   this.pnlTop.Location = new System.Drawing.Point(0, 0);
   this.pnlTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.pnlTop.Name = "pnlTop";
   this.pnlTop.Size = new System.Drawing.Size(1228, 131);
   this.pnlTop.TabIndex = 15;
   // 
   // ucLabelHeader1
   // 
   this.ucLabelHeader1.Description = "In this settings window, triggers can be defined and edited.\r\nCommunity entries represent triggers updated dynamically by ZalriVio Cloud Analytics.";
   this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
   this.ucLabelHeader1.Dock = DockStyle.Fill;
   this.ucLabelHeader1.Header = "Trigger Settings";
   this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
   this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
   this.ucLabelHeader1.Name = "ucLabelHeader1";
   this.ucLabelHeader1.Size = new System.Drawing.Size(1226, 129);
   this.ucLabelHeader1.TabIndex = 0;
   // 
   // transparentTableLayoutPanel1
   // 
   this.transparentTableLayoutPanel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
   this.transparentTableLayoutPanel1.ColumnCount = 11;
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 14.47959F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 9.723284F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.22971F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 7.798885F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 9.611873F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 11.18791F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 11.28519F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 8.755755F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 9.144899F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 7.782893F));
   this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 203F));
   this.transparentTableLayoutPanel1.Controls.Add(this.btnSortTriggers, 9, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnAdd, 0, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnEnable, 1, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnDisable, 2, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnChange, 3, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 4, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnTemplates, 5, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnDuplicate, 6, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnImportTriggers, 7, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.btnExportTriggers, 8, 0);
   this.transparentTableLayoutPanel1.Controls.Add(this.triggersFilter, 10, 0);
   this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(24, 142);
   this.transparentTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
   this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.transparentTableLayoutPanel1.RowCount = 1;
   this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
   this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(1179, 55);
   this.transparentTableLayoutPanel1.TabIndex = 0;
   // 
   // btnSortTriggers
   // 
   this.btnSortTriggers.AccessibleRole = AccessibleRole.CheckButton;
   this.btnSortTriggers.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnSortTriggers.Dock = DockStyle.Fill;
   this.btnSortTriggers.FocusCuesEnabled = false;
   this.btnSortTriggers.Image = Properties.Resources.search_filter11;
   this.btnSortTriggers.ImageFixedSize = new System.Drawing.Size(16, 16);
   this.btnSortTriggers.Location = new System.Drawing.Point(900, 13);
   this.btnSortTriggers.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
   this.btnSortTriggers.Name = "btnSortTriggers";
   this.btnSortTriggers.Size = new System.Drawing.Size(63, 29);
   this.btnSortTriggers.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnSortTriggers.TabIndex = 9;
   this.btnSortTriggers.Text = "&Sort";
   this.btnSortTriggers.TextAlignment = eButtonTextAlignment.Left;
   this.btnSortTriggers.TextColor = System.Drawing.Color.Black;
   this.btnSortTriggers.Click += new System.EventHandler(this.btnSort_Click);
   // 
   // btnAdd
   // 
   this.btnAdd.AccessibleRole = AccessibleRole.CheckButton;
   this.btnAdd.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnAdd.Dock = DockStyle.Fill;
   this.btnAdd.FocusCuesEnabled = false;
   this.btnAdd.Image = Properties.Resources.New_Report;
   this.btnAdd.Location = new System.Drawing.Point(8, 10);
   this.btnAdd.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnAdd.Name = "buttonX1";
   this.btnAdd.Size = new System.Drawing.Size(132, 35);
   this.btnAdd.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnAdd.TabIndex = 1;
   this.btnAdd.Text = "&Add Trigger";
   this.btnAdd.TextAlignment = eButtonTextAlignment.Left;
   this.btnAdd.TextColor = System.Drawing.Color.Black;
   this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
   // 
   // btnEnable
   // 
   this.btnEnable.AccessibleRole = AccessibleRole.CheckButton;
   this.btnEnable.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnEnable.Dock = DockStyle.Fill;
   this.btnEnable.FocusCuesEnabled = false;
   this.btnEnable.Image = Properties.Resources.enable;
   this.btnEnable.Location = new System.Drawing.Point(148, 10);
   this.btnEnable.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnEnable.Name = "btnEnable";
   this.btnEnable.Size = new System.Drawing.Size(86, 35);
   this.btnEnable.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnEnable.TabIndex = 2;
   this.btnEnable.Text = "&Enable";
   this.btnEnable.TextAlignment = eButtonTextAlignment.Left;
   this.btnEnable.TextColor = System.Drawing.Color.Black;
   this.btnEnable.Click += new System.EventHandler(this.btnEnable_Click);
   // 
   // btnDisable
   // 
   this.btnDisable.AccessibleRole = AccessibleRole.CheckButton;
   this.btnDisable.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnDisable.Dock = DockStyle.Fill;
   this.btnDisable.FocusCuesEnabled = false;
   this.btnDisable.Image = Properties.Resources.Deny3_16;
   this.btnDisable.Location = new System.Drawing.Point(242, 10);
   this.btnDisable.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnDisable.Name = "btnDisable";
   this.btnDisable.Size = new System.Drawing.Size(91, 35);
   this.btnDisable.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnDisable.TabIndex = 2;
   this.btnDisable.Text = "&Disable";
   this.btnDisable.TextAlignment = eButtonTextAlignment.Left;
   this.btnDisable.TextColor = System.Drawing.Color.Black;
   this.btnDisable.Click += new System.EventHandler(this.btnDisable_Click);
   // 
   // btnChange
   // 
   this.btnChange.AccessibleRole = AccessibleRole.CheckButton;
   this.btnChange.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnChange.Dock = DockStyle.Fill;
   this.btnChange.FocusCuesEnabled = false;
   this.btnChange.Image = Properties.Resources.Rename_16;
   this.btnChange.Location = new System.Drawing.Point(341, 10);
   this.btnChange.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnChange.Name = "btnChange";
   this.btnChange.Size = new System.Drawing.Size(67, 35);
   this.btnChange.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnChange.TabIndex = 3;
   this.btnChange.Text = "&Edit";
   this.btnChange.TextAlignment = eButtonTextAlignment.Left;
   this.btnChange.TextColor = System.Drawing.Color.Black;
   this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
   // 
   // btnRemove
   // 
   this.btnRemove.AccessibleRole = AccessibleRole.CheckButton;
   this.btnRemove.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnRemove.Dock = DockStyle.Fill;
   this.btnRemove.FocusCuesEnabled = false;
   this.btnRemove.Image = Properties.Resources.Delete;
   this.btnRemove.Location = new System.Drawing.Point(416, 10);
   this.btnRemove.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnRemove.Name = "btnRemove";
   this.btnRemove.Size = new System.Drawing.Size(85, 35);
   this.btnRemove.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnRemove.TabIndex = 0;
   this.btnRemove.Text = "&Remove";
   this.btnRemove.TextAlignment = eButtonTextAlignment.Left;
   this.btnRemove.TextColor = System.Drawing.Color.Black;
   this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
   // 
   // btnTemplates
   // 
   this.btnTemplates.AccessibleRole = AccessibleRole.CheckButton;
   this.btnTemplates.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnTemplates.Dock = DockStyle.Fill;
   this.btnTemplates.FocusCuesEnabled = false;
   this.btnTemplates.Image = Properties.Resources.TemplatesButton;
   this.btnTemplates.Location = new System.Drawing.Point(509, 10);
   this.btnTemplates.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnTemplates.Name = "btnTemplates";
   this.btnTemplates.Size = new System.Drawing.Size(100, 35);
   this.btnTemplates.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnTemplates.TabIndex = 4;
   this.btnTemplates.Text = "&Templates";
   this.btnTemplates.TextAlignment = eButtonTextAlignment.Left;
   this.btnTemplates.TextColor = System.Drawing.Color.Black;
   this.btnTemplates.Click += new System.EventHandler(this.btnTemplates_Click);
   // 
   // btnDuplicate
   // 
   this.btnDuplicate.AccessibleRole = AccessibleRole.CheckButton;
   this.btnDuplicate.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnDuplicate.Dock = DockStyle.Fill;
   this.btnDuplicate.FocusCuesEnabled = false;
   this.btnDuplicate.Image = Properties.Resources.DuplicateTemplate;
   this.btnDuplicate.Location = new System.Drawing.Point(619, 13);
   this.btnDuplicate.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
   this.btnDuplicate.Name = "btnDuplicate";
   this.btnDuplicate.Size = new System.Drawing.Size(97, 29);
   this.btnDuplicate.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnDuplicate.TabIndex = 5;
   this.btnDuplicate.Text = "&Duplicate";
   this.btnDuplicate.TextAlignment = eButtonTextAlignment.Left;
   this.btnDuplicate.TextColor = System.Drawing.Color.Black;
   this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
   // 
   // btnImportTriggers
   // 
   this.btnImportTriggers.AccessibleRole = AccessibleRole.CheckButton;
   this.btnImportTriggers.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnImportTriggers.Dock = DockStyle.Fill;
   this.btnImportTriggers.FocusCuesEnabled = false;
   this.btnImportTriggers.Image = ((System.Drawing.Image)(resources.GetObject("btnImportTriggers.Image")));
   this.btnImportTriggers.Location = new System.Drawing.Point(726, 10);
   this.btnImportTriggers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.btnImportTriggers.Name = "btnImportTriggers";
   this.btnImportTriggers.Size = new System.Drawing.Size(76, 35);
   this.btnImportTriggers.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnImportTriggers.TabIndex = 7;
   this.btnImportTriggers.Text = "&Import";
   this.btnImportTriggers.TextAlignment = eButtonTextAlignment.Left;
   this.btnImportTriggers.TextColor = System.Drawing.Color.Black;
   this.btnImportTriggers.Click += new System.EventHandler(this.BtnImportTriggers_Click);
   // 
   // btnExportTriggers
   // 
   this.btnExportTriggers.AccessibleRole = AccessibleRole.CheckButton;
   this.btnExportTriggers.ColorTable = eButtonColor.OrangeWithBackground;
   this.btnExportTriggers.Dock = DockStyle.Fill;
   this.btnExportTriggers.FocusCuesEnabled = false;
   this.btnExportTriggers.Image = ((System.Drawing.Image)(resources.GetObject("btnExportTriggers.Image")));
   this.btnExportTriggers.Location = new System.Drawing.Point(812, 13);
   this.btnExportTriggers.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
   this.btnExportTriggers.Name = "btnExportTriggers";
   this.btnExportTriggers.Size = new System.Drawing.Size(76, 29);
   this.btnExportTriggers.Style = eDotNetBarStyle.StyleManagerControlled;
   this.btnExportTriggers.TabIndex = 6;
   this.btnExportTriggers.Text = "&Export";
   this.btnExportTriggers.TextAlignment = eButtonTextAlignment.Left;
   this.btnExportTriggers.TextColor = System.Drawing.Color.Black;
   this.btnExportTriggers.Click += new System.EventHandler(this.BtnExportTriggers_Click);
   // 
   // triggersFilter
   // 
   this.triggersFilter.Dock = DockStyle.Bottom;
   this.triggersFilter.Location = new System.Drawing.Point(975, 13);
   this.triggersFilter.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
   this.triggersFilter.Name = "triggersFilter";
   this.triggersFilter.Size = new System.Drawing.Size(194, 29);
   this.triggersFilter.TabIndex = 8;
   // 
   // dgvTriggers
   // 
   this.dgvTriggers.AllowUserToAddRows = false;
   this.dgvTriggers.AllowUserToDeleteRows = false;
   this.dgvTriggers.AllowUserToResizeRows = false;
   this.dgvTriggers.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
   this.dgvTriggers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
   this.dgvTriggers.BackgroundColor = System.Drawing.Color.White;
   this.dgvTriggers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
   this.dgvTriggers.Columns.AddRange(new DataGridViewColumn[] {
   this.colFaultyState,
   this.colEnabledTrigger,
   this.colImg,
   this.colType,
   this.colName,
   this.colEmail,
   this.colSound,
   this.colExport,
   this.colEvent,
   this.colSMTP,
   this.colAction,
   this.colWebHook,
   this.colRemove,
   this.colEdit});
   this.dgvTriggers.ContextMenuStrip = this.contextMenuStrip1;
   this.dgvTriggers.EditMode = DataGridViewEditMode.EditProgrammatically;
   this.dgvTriggers.GridColor = System.Drawing.Color.White;
   this.dgvTriggers.Location = new System.Drawing.Point(24, 197);
   this.dgvTriggers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.dgvTriggers.Name = "dgvTriggers";
   this.dgvTriggers.RowHeadersVisible = false;
   this.dgvTriggers.RowHeadersWidth = 62;
   this.dgvTriggers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
   this.dgvTriggers.Size = new System.Drawing.Size(1170, 322);
   this.dgvTriggers.TabIndex = 1;
   this.dgvTriggers.CellContentClick += new DataGridViewCellEventHandler(this.dgvTriggers_CellContentClick);
   this.dgvTriggers.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvTriggers_CellDoubleClick);
   this.dgvTriggers.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvTriggers_CellFormatting);
   this.dgvTriggers.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvTriggers_CellPainting);
   this.dgvTriggers.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dgvTriggers_ColumnHeaderMouseClick);
   this.dgvTriggers.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
   // 
   // colFaultyState
   // 
   this.colFaultyState.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.colFaultyState.DataPropertyName = "IsFaultyImg";
   this.colFaultyState.FillWeight = 20F;
   this.colFaultyState.HeaderText = "";
   this.colFaultyState.MinimumWidth = 24;
   this.colFaultyState.Name = "FaultyState";
   this.colFaultyState.ReadOnly = true;
   this.colFaultyState.Resizable = DataGridViewTriState.False;
   this.colFaultyState.Width = 24;
   // 
   // colEnabledTrigger
   // 
   this.colEnabledTrigger.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.colEnabledTrigger.DataPropertyName = "Enabled";
   this.colEnabledTrigger.FalseValue = "0";
   this.colEnabledTrigger.FillWeight = 20F;
   this.colEnabledTrigger.HeaderText = "Enabled";
   this.colEnabledTrigger.MinimumWidth = 8;
   this.colEnabledTrigger.Name = "EnabledTrigger";
   this.colEnabledTrigger.Resizable = DataGridViewTriState.False;
   this.colEnabledTrigger.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colEnabledTrigger.TrueValue = "1";
   this.colEnabledTrigger.Width = 104;
   // 
   // colImg
   // 
   this.colImg.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.colImg.DataPropertyName = "Img";
   this.colImg.FillWeight = 20F;
   this.colImg.HeaderText = "Source";
   this.colImg.MinimumWidth = 8;
   this.colImg.Name = "Img";
   this.colImg.ReadOnly = true;
   this.colImg.Resizable = DataGridViewTriState.False;
   this.colImg.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colImg.Width = 96;
   // 
   // colType
   // 
   this.colType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.colType.DataPropertyName = "TypeImg";
   this.colType.HeaderText = "Type";
   this.colType.MinimumWidth = 8;
   this.colType.Name = "Type";
   this.colType.ReadOnly = true;
   this.colType.Resizable = DataGridViewTriState.False;
   this.colType.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colType.Width = 79;
   // 
   // colName
   // 
   this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
   this.colName.DataPropertyName = "Name";
   this.colName.FillWeight = 33.16413F;
   this.colName.HeaderText = "Name";
   this.colName.MinimumWidth = 8;
   this.colName.Name = "sName";
   this.colName.ReadOnly = true;
   // 
   // colEmail
   // 
   this.colEmail.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colEmail.DataPropertyName = "Email";
   this.colEmail.FillWeight = 82.91032F;
   this.colEmail.HeaderText = "Email";
   this.colEmail.MinimumWidth = 8;
   this.colEmail.Name = "Email";
   this.colEmail.Resizable = DataGridViewTriState.False;
   this.colEmail.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colEmail.Width = 84;
   // 
   // colSound
   // 
   this.colSound.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colSound.DataPropertyName = "Sound";
   this.colSound.FillWeight = 82.91032F;
   this.colSound.HeaderText = "Sound";
   this.colSound.MinimumWidth = 8;
   this.colSound.Name = "Sound";
   this.colSound.Resizable = DataGridViewTriState.False;
   this.colSound.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colSound.Width = 92;
   // 
   // colExport
   // 
   this.colExport.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colExport.DataPropertyName = "Export";
   this.colExport.FillWeight = 82.91032F;
   this.colExport.HeaderText = "Export";
   this.colExport.MinimumWidth = 8;
   this.colExport.Name = "Export";
   this.colExport.Resizable = DataGridViewTriState.False;
   this.colExport.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colExport.Width = 91;
   // 
   // colEvent
   // 
   this.colEvent.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colEvent.DataPropertyName = "Event";
   this.colEvent.FillWeight = 82.91032F;
   this.colEvent.HeaderText = "Event";
   this.colEvent.MinimumWidth = 8;
   this.colEvent.Name = "Event";
   this.colEvent.Resizable = DataGridViewTriState.False;
   this.colEvent.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colEvent.Width = 86;
   // 
   // colSMTP
   // 
   this.colSMTP.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colSMTP.DataPropertyName = "SMTP";
   this.colSMTP.FillWeight = 82.91032F;
   this.colSMTP.HeaderText = "SMTP";
   this.colSMTP.MinimumWidth = 8;
   this.colSMTP.Name = "SMTP";
   this.colSMTP.Resizable = DataGridViewTriState.False;
   this.colSMTP.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colSMTP.Width = 88;
   // 
   // colAction
   // 
   this.colAction.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colAction.DataPropertyName = "RunAction";
   this.colAction.FillWeight = 82.91032F;
   this.colAction.HeaderText = "Auto Action";
   this.colAction.MinimumWidth = 8;
   this.colAction.Name = "Action";
   this.colAction.Resizable = DataGridViewTriState.False;
   this.colAction.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colAction.Width = 128;
   // 
   // colWebHook
   // 
   this.colWebHook.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.colWebHook.DataPropertyName = "WebHook";
   this.colWebHook.FillWeight = 82.91032F;
   this.colWebHook.HeaderText = "Webhook";
   this.colWebHook.MinimumWidth = 8;
   this.colWebHook.Name = "WebHook";
   this.colWebHook.Resizable = DataGridViewTriState.False;
   this.colWebHook.SortMode = DataGridViewColumnSortMode.Automatic;
   this.colWebHook.Width = 113;
   // 
   // colRemove
   // 
   this.colRemove.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.colRemove.DataPropertyName = "RemoveImg";
   this.colRemove.FillWeight = 50F;
   this.colRemove.HeaderText = "";
   this.colRemove.MinimumWidth = 8;
   this.colRemove.Name = "Remove";
   this.colRemove.Resizable = DataGridViewTriState.False;
   this.colRemove.Width = 8;
   // 
   // colEdit
   // 
   this.colEdit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.colEdit.DataPropertyName = "Edit";
   this.colEdit.FillWeight = 20F;
   this.colEdit.HeaderText = "";
   this.colEdit.Image = Properties.Resources.Rename_16;
   this.colEdit.MinimumWidth = 8;
   this.colEdit.Name = "Edit";
   this.colEdit.Resizable = DataGridViewTriState.False;
   this.colEdit.Width = 8;
   // 
   // contextMenuStrip1
   // 
   this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
   this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
   this.enableToolStripMenuItem,
   this.disableToolStripMenuItem,
   this.editToolStripMenuItem,
   this.removeToolStripMenuItem,
   this.duplicateToolStripMenuItem});
   this.contextMenuStrip1.Name = "contextMenuStrip1";
   this.contextMenuStrip1.Size = new System.Drawing.Size(167, 164);
   // 
   // enableToolStripMenuItem
   // 
   this.enableToolStripMenuItem.Image = Properties.Resources.enable;
   this.enableToolStripMenuItem.Name = "enableToolStripMenuItem";
   this.enableToolStripMenuItem.Size = new System.Drawing.Size(166, 32);
   this.enableToolStripMenuItem.Text = "Enable";
   this.enableToolStripMenuItem.Click += new System.EventHandler(this.EnableToolStripMenuItem_Click);
   // 
   // disableToolStripMenuItem
   // 
   this.disableToolStripMenuItem.Image = Properties.Resources.Deny3_16;
   this.disableToolStripMenuItem.Name = "disableToolStripMenuItem";
   this.disableToolStripMenuItem.Size = new System.Drawing.Size(166, 32);
   this.disableToolStripMenuItem.Text = "Disable";
   this.disableToolStripMenuItem.Click += new System.EventHandler(this.DisableToolStripMenuItem_Click);
   // 
   // editToolStripMenuItem
   // 
   this.editToolStripMenuItem.Image = Properties.Resources.Rename_16;
   this.editToolStripMenuItem.Name = "editToolStripMenuItem";
   this.editToolStripMenuItem.Size = new System.Drawing.Size(166, 32);
   this.editToolStripMenuItem.Text = "Edit";
   this.editToolStripMenuItem.Click += new System.EventHandler(this.EditToolStripMenuItem_Click);
   // 
   // removeToolStripMenuItem
   // 
   this.removeToolStripMenuItem.Image = Properties.Resources.Delete;
   this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
   this.removeToolStripMenuItem.Size = new System.Drawing.Size(166, 32);
   this.removeToolStripMenuItem.Text = "Remove";
   this.removeToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripMenuItem_Click);
   // 
   // duplicateToolStripMenuItem
   // 
   this.duplicateToolStripMenuItem.Image = Properties.Resources.DuplicateTemplate;
   this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
   this.duplicateToolStripMenuItem.Size = new System.Drawing.Size(166, 32);
   this.duplicateToolStripMenuItem.Text = "Duplicate";
   this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.DuplicateToolStripMenuItem_Click);
   // 
   // openFileDialog1
   // 
   this.openFileDialog1.FileName = "openFileDialog1";
   // 
   // dataGridViewCheckBoxColumn1
   // 
   this.dataGridViewCheckBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn1.DataPropertyName = "Enabled";
   this.dataGridViewCheckBoxColumn1.FalseValue = "0";
   this.dataGridViewCheckBoxColumn1.FillWeight = 52F;
   this.dataGridViewCheckBoxColumn1.HeaderText = "Enabled";
   this.dataGridViewCheckBoxColumn1.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
   this.dataGridViewCheckBoxColumn1.ReadOnly = true;
   this.dataGridViewCheckBoxColumn1.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn1.SortMode = DataGridViewColumnSortMode.Automatic;
   this.dataGridViewCheckBoxColumn1.TrueValue = "1";
   this.dataGridViewCheckBoxColumn1.Width = 150;
   // 
   // dataGridViewImageColumn1
   // 
   this.dataGridViewImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
   this.dataGridViewImageColumn1.DataPropertyName = "Img";
   this.dataGridViewImageColumn1.FillWeight = 15F;
   this.dataGridViewImageColumn1.HeaderText = "";
   this.dataGridViewImageColumn1.MinimumWidth = 8;
   this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
   this.dataGridViewImageColumn1.ReadOnly = true;
   this.dataGridViewImageColumn1.Resizable = DataGridViewTriState.True;
   this.dataGridViewImageColumn1.SortMode = DataGridViewColumnSortMode.Automatic;
   this.dataGridViewImageColumn1.Width = 30;
   // 
   // dataGridViewImageColumn2
   // 
   this.dataGridViewImageColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewImageColumn2.DataPropertyName = "Remove";
   this.dataGridViewImageColumn2.FillWeight = 50F;
   this.dataGridViewImageColumn2.HeaderText = "Actions";
   this.dataGridViewImageColumn2.Image = Properties.Resources.Delete;
   this.dataGridViewImageColumn2.MinimumWidth = 8;
   this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
   this.dataGridViewImageColumn2.ReadOnly = true;
   this.dataGridViewImageColumn2.Resizable = DataGridViewTriState.False;
   this.dataGridViewImageColumn2.Width = 150;
   // 
   // dataGridViewTextBoxColumn1
   // 
   this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
   this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
   this.dataGridViewTextBoxColumn1.FillWeight = 99.49239F;
   this.dataGridViewTextBoxColumn1.HeaderText = "Name";
   this.dataGridViewTextBoxColumn1.MinimumWidth = 8;
   this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
   this.dataGridViewTextBoxColumn1.ReadOnly = true;
   this.dataGridViewTextBoxColumn1.Resizable = DataGridViewTriState.True;
   this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
   this.dataGridViewTextBoxColumn1.Width = 249;
   // 
   // dataGridViewCheckBoxColumn2
   // 
   this.dataGridViewCheckBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn2.DataPropertyName = "EmailAlert";
   this.dataGridViewCheckBoxColumn2.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn2.HeaderText = "Email Alert";
   this.dataGridViewCheckBoxColumn2.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
   this.dataGridViewCheckBoxColumn2.ReadOnly = true;
   this.dataGridViewCheckBoxColumn2.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn2.Width = 150;
   // 
   // dataGridViewCheckBoxColumn3
   // 
   this.dataGridViewCheckBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn3.DataPropertyName = "MobileAlert";
   this.dataGridViewCheckBoxColumn3.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn3.HeaderText = "Mobile Alert";
   this.dataGridViewCheckBoxColumn3.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn3.Name = "dataGridViewCheckBoxColumn3";
   this.dataGridViewCheckBoxColumn3.ReadOnly = true;
   this.dataGridViewCheckBoxColumn3.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn3.Width = 150;
   // 
   // dataGridViewCheckBoxColumn4
   // 
   this.dataGridViewCheckBoxColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn4.DataPropertyName = "ExportView";
   this.dataGridViewCheckBoxColumn4.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn4.HeaderText = "Export View";
   this.dataGridViewCheckBoxColumn4.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn4.Name = "dataGridViewCheckBoxColumn4";
   this.dataGridViewCheckBoxColumn4.ReadOnly = true;
   this.dataGridViewCheckBoxColumn4.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn4.Width = 150;
   // 
   // dataGridViewCheckBoxColumn5
   // 
   this.dataGridViewCheckBoxColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn5.DataPropertyName = "EventLog";
   this.dataGridViewCheckBoxColumn5.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn5.HeaderText = "Event Log";
   this.dataGridViewCheckBoxColumn5.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn5.Name = "dataGridViewCheckBoxColumn5";
   this.dataGridViewCheckBoxColumn5.ReadOnly = true;
   this.dataGridViewCheckBoxColumn5.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn5.Width = 150;
   // 
   // dataGridViewCheckBoxColumn6
   // 
   this.dataGridViewCheckBoxColumn6.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn6.DataPropertyName = "SoundAlert";
   this.dataGridViewCheckBoxColumn6.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn6.HeaderText = "Sound Alert";
   this.dataGridViewCheckBoxColumn6.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn6.Name = "dataGridViewCheckBoxColumn6";
   this.dataGridViewCheckBoxColumn6.ReadOnly = true;
   this.dataGridViewCheckBoxColumn6.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn6.Width = 150;
   // 
   // dataGridViewCheckBoxColumn7
   // 
   this.dataGridViewCheckBoxColumn7.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn7.DataPropertyName = "LocalSMTP";
   this.dataGridViewCheckBoxColumn7.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn7.HeaderText = "Local SMTP";
   this.dataGridViewCheckBoxColumn7.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn7.Name = "dataGridViewCheckBoxColumn7";
   this.dataGridViewCheckBoxColumn7.ReadOnly = true;
   this.dataGridViewCheckBoxColumn7.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn7.Width = 150;
   // 
   // dataGridViewCheckBoxColumn8
   // 
   this.dataGridViewCheckBoxColumn8.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn8.DataPropertyName = "RunAction";
   this.dataGridViewCheckBoxColumn8.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn8.HeaderText = "Auto Action";
   this.dataGridViewCheckBoxColumn8.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn8.Name = "dataGridViewCheckBoxColumn8";
   this.dataGridViewCheckBoxColumn8.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn8.Width = 150;
   // 
   // dataGridViewCheckBoxColumn9
   // 
   this.dataGridViewCheckBoxColumn9.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
   this.dataGridViewCheckBoxColumn9.DataPropertyName = "WebHook";
   this.dataGridViewCheckBoxColumn9.FillWeight = 82.91032F;
   this.dataGridViewCheckBoxColumn9.HeaderText = "Webhook";
   this.dataGridViewCheckBoxColumn9.MinimumWidth = 8;
   this.dataGridViewCheckBoxColumn9.Name = "dataGridViewCheckBoxColumn9";
   this.dataGridViewCheckBoxColumn9.Resizable = DataGridViewTriState.False;
   this.dataGridViewCheckBoxColumn9.Width = 150;
   // 
   // dataGridViewImageColumn3
   // 
   this.dataGridViewImageColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.dataGridViewImageColumn3.DataPropertyName = "Edit";
   this.dataGridViewImageColumn3.FillWeight = 20F;
   this.dataGridViewImageColumn3.HeaderText = "";
   this.dataGridViewImageColumn3.Image = Properties.Resources.Rename_16;
   this.dataGridViewImageColumn3.MinimumWidth = 8;
   this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
   this.dataGridViewImageColumn3.ReadOnly = true;
   this.dataGridViewImageColumn3.Resizable = DataGridViewTriState.False;
   this.dataGridViewImageColumn3.Width = 150;
   // 
   // dataGridViewImageColumn4
   // 
   this.dataGridViewImageColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
   this.dataGridViewImageColumn4.DataPropertyName = "Edit";
   this.dataGridViewImageColumn4.FillWeight = 20F;
   this.dataGridViewImageColumn4.HeaderText = "";
   this.dataGridViewImageColumn4.Image = Properties.Resources.Rename_16;
   this.dataGridViewImageColumn4.MinimumWidth = 8;
   this.dataGridViewImageColumn4.Name = "dataGridViewImageColumn4";
   this.dataGridViewImageColumn4.ReadOnly = true;
   this.dataGridViewImageColumn4.Resizable = DataGridViewTriState.False;
   this.dataGridViewImageColumn4.Width = 150;
   // 
   // dataGridViewTextBoxColumn2
   // 
   this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
   this.dataGridViewTextBoxColumn2.DataPropertyName = "Type";
   this.dataGridViewTextBoxColumn2.FillWeight = 99.49239F;
   this.dataGridViewTextBoxColumn2.HeaderText = "Type";
   this.dataGridViewTextBoxColumn2.MinimumWidth = 8;
   this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
   this.dataGridViewTextBoxColumn2.ReadOnly = true;
   this.dataGridViewTextBoxColumn2.Width = 248;
   // 
   // dataGridViewTextBoxColumn3
   // 
   this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
   this.dataGridViewTextBoxColumn3.DataPropertyName = "Description";
   this.dataGridViewTextBoxColumn3.FillWeight = 99.49239F;
   this.dataGridViewTextBoxColumn3.HeaderText = "Description";
   this.dataGridViewTextBoxColumn3.MinimumWidth = 8;
   this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
   this.dataGridViewTextBoxColumn3.ReadOnly = true;
   // 
   // ucIncidentsTriggersManagment
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
   this.AutoScaleMode = AutoScaleMode.Font;
   this.Controls.Add(this.panelEx1);
   this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
   this.MinimumSize = new System.Drawing.Size(1228, 591);
   this.Name = "ucIncidentsTriggersManagment";
   this.Size = new System.Drawing.Size(1228, 591);
   this.panelEx1.ResumeLayout(false);
   this.pnlTop.ResumeLayout(false);
   this.transparentTableLayoutPanel1.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.dgvTriggers)).EndInit();
   this.contextMenuStrip1.ResumeLayout(false);
   this.ResumeLayout(false);
  }

  #endregion
 }
}
