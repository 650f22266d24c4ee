/*
 * Runs a two-page wizard dialog that installs monitors on the computers the user picks, then
 * registers the results with the console. A single field, _eBulkInstallUIStates, decides what the
 * main button, the Cancel button and the FormClosing handler do; SetBuldInstallUiState writes it
 * and stops accepting changes once cancelling or finishing has begun. Init must run before the
 * dialog is used, because it creates the cluster manager and the service controller that the
 * install click depends on. The install click creates a CancellationTokenSource and awaits the
 * per-machine install tasks, and FormClosing cancels that source when the user confirms. On
 * finish, machines that installed are added to the root folder and to the monitor configuration.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using paConsole.UI.Dialogs;
using paConsole.UI.Dialogs.GalriRa;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;
using CalnoRix.Services;
using MessageBoxWithState = paConsole.UI.Dialogs.MessageBoxWithState;
using ImageProvider = paConsole.UI.Properties.Resources;

namespace paConsole.UI.ElvaVelMonitor.SetupWizard
{
    public class ContolUpMonitorBulkSetupDialog : DevComponents.DotNetBar.Metro.MetroForm
    {

        /// <summary>
        /// Implements IMonitorServiceController by starting one background task per machine that
        /// spins for a random number of rounds and posts status text back on the main thread. Tasks
        /// are started only on the first Install call, while _tasks is still null.
        /// </summary>
        class MockMonitorServiceController : IMonitorServiceController
        {
            /// <summary>
            /// Holds every task started by Install. Its non-null value also marks that Install has
            /// already run.
            /// </summary>
            private ConcurrentBag<Task> _tasks;

            /// <summary>
            /// Builds one status entry per machine, each starting as "Installing..." with the
            /// computer icon. Each entry carries its own task in InstallTask, so callers can wait
            /// on the entries rather than on _tasks.
            /// </summary>
            public IEnumerable<MonitorInstallationStatus> Install(IEnumerable<ResultMachineInfo> machinesInfo, MonitorInstallParams installParams, CancellationToken ct)
            {

                List<MonitorInstallationStatus> MonitorInstallations = null;

                // For now , just running some mayjor tasks in the back to not block te ui          
                if (_tasks == null)
                {
                    _tasks = new ConcurrentBag<Task>();
                    MonitorInstallations = new List<MonitorInstallationStatus>();
                    int mockTaskId = 1;
                    foreach (var machineInfo in machinesInfo)
                    {
                        var elem = new MonitorInstallationStatus
                        {
                            MachineIcon = ImageProvider.Computer16,
                            DnsName = machineInfo.FQDN,
                            Status = "Installing..."
                        };
                        MonitorInstallations.Add(elem);
                        // Because ct is passed to StartNew, a task whose token is cancelled before
                        // it is scheduled never runs MockInstallMonitor.
                        var task = Task.Factory.StartNew(() => MockInstallMonitor(mockTaskId++, elem, ct), ct);                       
                        elem.InstallTask = task;
                        System.Console.WriteLine("Task {0} executing", task.Id);
                        _tasks.Add(task);
                    }
                }

                return MonitorInstallations;
            }

            /// <summary>
            /// Ignores the list it is given and only completes after a three-second delay.
            /// </summary>
            public Task AddMonitorsToConfiguration(IEnumerable<MonitorInstallationStatus> MonitorInstallations)
            {
                return Task.Delay(3000);
            }

            /// <summary>
            /// Runs only through ApplicationRunner.RunOnMainThread, so Status is written on the UI
            /// thread that displays it.
            /// </summary>
            private void UpdateInstallStatus(MonitorInstallationStatus monitorInstall, string status)
            {
                monitorInstall.Status = status;
            }

            /// <summary>
            /// Checks for cancellation before work starts and after every outer round. Each time,
            /// it posts a cancelled status and then throws, so the task ends cancelled instead of
            /// reporting "finished".
            /// </summary>
            private void MockInstallMonitor(int taskNum, MonitorInstallationStatus monitorInstall, CancellationToken ct)
            {            
                if (ct.IsCancellationRequested)
                {
                    ApplicationRunner.RunOnMainThread(new Action<MonitorInstallationStatus, string>(UpdateInstallStatus), monitorInstall, string.Format("Task {0} canceled", taskNum));                    
                    ct.ThrowIfCancellationRequested();
                }

                // The loop uses <=, so it runs loopTo + 1 rounds; for example, a value of 60 gives
                // 61 rounds.
                var loopTo = libSecureStream.SecureRandom.RandomNumber(60, 160);                
                for (int i = 0; i <= loopTo; i++)
                {
                    // A new SpinWait each round restarts its back-off, so every round makes the
                    // same 101 SpinOnce calls from a fresh count.
                    SpinWait sw = new SpinWait();
                    for (int ix = 0; ix <= 100; ix++)
                        sw.SpinOnce();

                    if (ct.IsCancellationRequested)
                    {
                        ApplicationRunner.RunOnMainThread(new Action<MonitorInstallationStatus, string>(UpdateInstallStatus), monitorInstall, string.Format("Task {0} cancelled in loop", taskNum));                       
                        ct.ThrowIfCancellationRequested();
                    }

                }
                // Reached only when no cancellation was seen during the loop.
                ApplicationRunner.RunOnMainThread(new Action<MonitorInstallationStatus, string>(UpdateInstallStatus), monitorInstall, string.Format("Task {0} finished", taskNum));               
            }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public ContolUpMonitorBulkSetupDialog()
        {
            InitializeComponent();
            // Hooking FormClosing here sends every close path, whether Close() or the window's
            // close box, through the confirm-or-finish logic.
            FormClosing += ContolUpMonitorBulkSetupDialog_FormClosing;
            m_FinishSetup = false;
        }

        /// <summary>
        /// The m_Inited guard makes repeated calls do nothing, so the managers are not rebuilt and
        /// SelectionChanged is not subscribed twice.
        /// </summary>
        public void Init(BelmeZoManager monitorsManager, string siteId)
        {            
            if (!m_Inited)
            {
                m_SiteId = siteId;
                m_MonitorsManager = monitorsManager;
                m_ZalriVioClusterManager = new ZalriVioClusterManager(m_MonitorsManager.paConsoleEngine, monitorsManager);       
                // Reading the cluster data now lets IsTenantDomain query the advanced settings and
                // domain identities later without loading them again.
                m_ZalriVioClusterManager.ReadAll();       
                Initialize();

                ucSelectDorveTiaComputer1.AllowMultiSelect = true;
                ucSelectDorveTiaComputer1.SelectionChanged += UcSelectDorveTiaComputer1_SelectionChanged;
                ucSelectDorveTiaComputer1.Init(m_MonitorsManager.paConsoleEngine.ClusterSitesComponent.ClusterSites, m_SiteId);      
                m_MonitorServiceController = new MonitorServiceController(m_MonitorsManager.paConsoleEngine, null);


                m_Inited = true;
            }
        }

        /// <summary>
        /// Returns false whenever IsTenantDomain throws and logs the exception, so a failure while
        /// reading cluster data leads to a non-tenant install.
        /// </summary>
        private bool TrySetIsTenantDomain(string domainDnsSuffix)
        {
            var ret = false;
            try
            {

                ret = IsTenantDomain(domainDnsSuffix);
            }
            catch (Exception ex)
            {
                log.Error("TrySetIsTenantDomain Exception was thrown when attempting to set IsTenantDomain", ex);
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when the cluster manager exists, MSP mode is on, and some non-primary
        /// domain identity matches the suffix case-insensitively and has a site in scope. An empty
        /// identity list returns false before the search.
        /// </summary>
        private bool IsTenantDomain(string domainDnsSuffix)
        {
            if(m_ZalriVioClusterManager == null || 
                !m_ZalriVioClusterManager.GetAdvancedSettings().IsMspMode)
            {
                return false;
            }


            var domainIdentities = m_ZalriVioClusterManager.GetDomainIdentities();
            if (0 == domainIdentities.Count)
            {
                return false;
            }

            return domainIdentities.Where(id => !id.IsPrimary && id.ComputerDomainFQDN.Equals(domainDnsSuffix, StringComparison.InvariantCultureIgnoreCase) && SiteMap.IsInScope(id.SiteId, false)).Any();
        }

        /// <summary>
        /// Returns to the server-choice page. The designer creates both tabs disabled, so pages
        /// change only through this code. Setting the state here is what lets the next main-button
        /// click start an install again.
        /// </summary>
        private void Initialize()
        {
            this.superTabControl1.Tabs["tabChooseServer"].Enabled = true;
            this.superTabControl1.Tabs["tabInstallation"].Enabled = false;

            superTabControl1.SelectedTab = superTabControl1.Tabs["tabChooseServer"] as DevComponents.DotNetBar.SuperTabItem;
            SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_USER_CHOOSES_SERVERS);
        }

        /// <summary>
        /// Acts only on the server-choice page, where the main button is enabled exactly when a
        /// computer is selected.
        /// </summary>
        private void UcSelectDorveTiaComputer1_SelectionChanged(object sender, EventArgs e)
        {
            if (superTabControl1.SelectedTab != null && string.Compare(superTabControl1.SelectedTab.Name, "tabChooseServer", true) == 0)
            {                
                btnInstallFinishCancel.Enabled = ucSelectDorveTiaComputer1.SelectedComputer != null;
            }
        }

        /// <summary>
        /// Entering the choice page disables the main button until a selection is made. Entering
        /// the installation page hides Cancel, which leaves the main button as the only way
        /// forward.
        /// </summary>
        private void superTabControl1_SelectedTabChanged(object sender, DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs e)
        {
            string selectedTabName = e.NewValue.Name;
            if (selectedTabName == "tabChooseServer")
            {
                btnInstallFinishCancel.Enabled = false;
                return;
            }
            else if (selectedTabName == "tabInstallation")
            {
                btnInstallFinishCancel.Text = "&Finish";
                btnCancel.Enabled = false;
                btnCancel.Visible = false;
                return;
            }
        }

        /// <summary>
        /// Decides what a click means from the current state: start an install, request closing
        /// during an install, finish and close with OK, or go back to the choice page after a
        /// failed run.
        /// </summary>
        private async void btnInstallFinishCancel_Click(object sender, EventArgs e)
        {
            if(_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_USER_CHOOSES_SERVERS)
            {               
                var performInstall = true;
                bool? fIsTenantDomain = null;
                var monitorsCandiates = new List<ResultMachineInfo>();
                if (!ucSelectDorveTiaComputer1.CheckIsValidDnsSuffix())
                {
                    ShowMessage("The input is not in a format of a valid DNS suffix.", "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    performInstall = false;
                }
                else
                {
                    // Computers that already have a monitor client are skipped. For example, if
                    // three are selected and two already have monitors, one is installed; if all
                    // three have them, a message is shown and nothing starts.
                    foreach (var selectedItem in ucSelectDorveTiaComputer1.SelectedComputers.Values)
                    {                                                
                        if (!m_MonitorsManager.MonitorClientExistByFQDN(selectedItem.FQDN))
                        {
                            // The tenant check runs once, for the first computer that needs a
                            // monitor, and its answer applies to every candidate.
                            if(!fIsTenantDomain.HasValue)
                            {
                                fIsTenantDomain = TrySetIsTenantDomain(selectedItem.DomainDnsName);
                            }
                            monitorsCandiates.Add(selectedItem);
                        }
                    }

                    if (monitorsCandiates.Count ==0)
                    {
                        ShowMessage("All computers already have monitors installed on them.", "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        performInstall = false;
                    }
                }

                if(performInstall)
                {                    
                    superTabControl1.Tabs["tabChooseServer"].Enabled = false;
                    superTabControl1.Tabs["tabInstallation"].Enabled = true;
                    superTabControl1.SelectedTab = superTabControl1.Tabs["tabInstallation"] as DevComponents.DotNetBar.SuperTabItem;

                    // The button stays disabled while the wait below is pending and is enabled
                    // again only after the outcome is known.
                    btnInstallFinishCancel.Enabled = false;
                    // A fresh token source is created for each install run. FormClosing cancels
                    // and disposes it.
                    m_CancellationTokenSource = new System.Threading.CancellationTokenSource();
                    var choosenComputers = monitorsCandiates;
                    // No result and a failed check both count as not a tenant. That choice selects
                    // the "monitoring" template instead of "all" and sets IsTenantDomain in the
                    // parameters.
                    bool isTenantDomain = fIsTenantDomain.HasValue && fIsTenantDomain.Value;
                    var monitorInstalls = m_MonitorServiceController.Install(choosenComputers, new  MonitorInstallParams
                    {
                        Port = ucSelectDorveTiaComputer1.ListeningPort,
                        AlternateDnsName = "",
                        Capacity = 4000,
                        Template = isTenantDomain ? "monitoring" : "all",
                        SiteId = ucSelectDorveTiaComputer1.SiteId,
                        IsTenantDomain = isTenantDomain,
                    }, m_CancellationTokenSource.Token).ToList();
           
                    // The list was materialised with ToList, so the control shows the same status
                    // objects that are awaited below.
                    ucCUBulkMonitorInstallation1.Init(monitorInstalls);
                    SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_INSTALLING);

                    try
                    {
                        await MonitorInstallationStatus.WaitOnAllAsync(monitorInstalls, m_CancellationTokenSource.Token);
                    }
                    catch (AggregateException allExceptions)
                    {
                        // Cancelled tasks are expected after the user confirms a close, so only
                        // other inner exceptions are logged.
                        foreach (var exception in allExceptions.InnerExceptions)
                        {
                            if(!(exception is TaskCanceledException))
                            {
                                log.Error("Exception was thrown from BulkSetupDialog wait for tasks", exception);
                            }
                        }                       
                    }
                    catch (Exception otherEx)
                    {
                        log.Error("Exception was thrown from BulkSetupDialog wait for tasks", otherEx);
                    }

                    // One successful machine is enough to show Finish. Only when every install
                    // fails does the button become Back.
                    if(monitorInstalls.Any(x=> x.IsCompletedSuccessfully))
                    {
                        btnInstallFinishCancel.Text = "&Finish"; 
                        SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_INSTALL_FINISHED);
                        var succesfullInstalled = monitorInstalls.Where(x => x.IsCompletedSuccessfully).ToArray();
                        // Not awaited: registration runs on its own while the button is
                        // re-enabled.
                        AddComputersToCUConsole(succesfullInstalled);
                    }
                    else
                    {
                        btnInstallFinishCancel.Text = "&Back";
                        SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_FINISHED_WITH_ERRORS); 
                        
                    }

                    btnInstallFinishCancel.Enabled = true;          
                }
            }
            else if (_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_INSTALLING)
            {
                // this is when user clicked on install cancel
                if (!m_FinishSetup)
                {
                    //the install is in process.
                    m_FinishSetup = true;
                    this.DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
            }
            else if (_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_INSTALL_FINISHED)
            {
                // DO_FINISH makes FormClosing take its finishing path, which adds the installed
                // monitors to the configuration.
                SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_DO_FINISH);
                this.DialogResult = DialogResult.OK;
                Close();
            }
            else if(_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_FINISHED_WITH_ERRORS)
            {
                ucCUBulkMonitorInstallation1.Reset();
                // Initialize selects the choice tab, which disables the main button, so the button
                // is re-enabled and Cancel restored only after this call.
                Initialize();                               
                btnInstallFinishCancel.Text = "&Install";             
                btnInstallFinishCancel.Enabled = btnCancel.Enabled = btnCancel.Visible = true;               
            }
        }

        /// <summary>
        /// Adds only machines whose DNS name does not already resolve to a known console computer.
        /// It uses the agent's default port, and install mode is on unless the agent settings are
        /// in temporary mode. Failures are logged and not shown to the user.
        /// </summary>
        private async void AddComputersToCUConsole(IReadOnlyCollection<MonitorInstallationStatus> installedChoosenCandidates)
        {
            if(installedChoosenCandidates.Any())
            {
                var paConsoleEngine = m_MonitorsManager.paConsoleEngine;
                var rootFolder = paConsoleEngine.FolderTree.RootFolder;
                try
                {
                    var candidateMachines = installedChoosenCandidates.Where(mn => paConsoleEngine.ComputersComponent.TryGetComputerByName(mn.DnsName) == null).
                        Select(mn=> new paMachineSetupItem
                                       {
                                           ComputerName = mn.CompName,
                                           FQDN = mn.DnsName,
                                           bInstallMode = !paConsoleEngine.AgentSettingsComponent.AgentSettings.IsTemporaryMode,
                                           NetBios = mn.CompName,
                                           DomainDnsName = mn.DomainDnsName,
                                           Port = paConsoleEngine.AgentSettingsComponent.AgentSettings.DefaultPort,
                                           SiteId = ucSelectDorveTiaComputer1.SiteId
                                       });

                    // The candidate query is deferred, so the log line and AddNewComputers each
                    // enumerate it.
                    log.Info("Trying to install agent on selected monitor machines: " + string.Join(",", candidateMachines.Select(cm=>cm.ComputerName)));
                    await paConsoleEngine.FolderTree.AddNewComputers(rootFolder, candidateMachines);    
                }
                catch (Exception ex)
                {
                    log.Error("Failed to deploy agent on requested machines. Ex= " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Shows a message box with no check box and no link label and returns the button the user
        /// pressed.
        /// </summary>
        private DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBoxWithState.Show(new MessageBoxProperties
            {
                Caption = caption,
                Message = message,
                MessageBoxButtons = buttons,
                MessageBoxIcons = icon,
                MessageBoxDefaultButton = defaultButton,
                ShowCheckBox = false,
                ShowLinkLabel = false
            });
        }

        /// <summary>
        /// Blocks closing while cancelling or finishing. During an install, or after a cancel
        /// request, it asks for confirmation and either keeps the dialog open or cancels the
        /// installs. After a successful install it finishes by updating the configuration. In any
        /// other state the form closes without a prompt.
        /// </summary>
        private async void ContolUpMonitorBulkSetupDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_CANCELLING || _eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_FINISHING)
            {
                // dont bother us, we are in the middle of operation and are about to shutdown
                e.Cancel = true;
                return;
            }
            else if(_eBulkInstallUIStates != eBulkInstallUIStates.BULK_INSTALL_UI_STATE_CANCELLING)
            {
                if (m_FinishSetup || _eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_INSTALLING)
                {
                    // Button2 is the default, so pressing Enter answers No and keeps the installs
                    // running.
                    var result = ShowMessage("Are you sure you want to cancel all installations?",
                                             "ZalriVio",
                                             MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (result == System.Windows.Forms.DialogResult.No ||
                         result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        // aborting exit..
                        e.Cancel = true;
                        // Clearing the flag means a later close attempt asks again instead of
                        // reusing this refusal.
                        m_FinishSetup = false;
                        return;
                    }

                    // CANCELLING freezes the state, so when the awaiting install click resumes,
                    // its later state changes are ignored.
                    SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_CANCELLING);
                    btnInstallFinishCancel.Enabled = false;

                    if(m_CancellationTokenSource != null)
                    {
                        try
                        {
                            // Cancel runs the registered callbacks synchronously and reports their
                            // failures together as an AggregateException, which is why that case
                            // is handled separately.
                            m_CancellationTokenSource.Cancel();
                        }
                        catch (AggregateException allExceptions)
                        {
                            foreach (var exception in allExceptions.InnerExceptions)
                            {
                                if (!(exception is TaskCanceledException))
                                {
                                    log.Error("Exception was thrown from BulkSetupDialog Cancel", exception);
                                }
                            }
                        }
                        catch (Exception otherEx)
                        {
                            log.Error("Exception was thrown from BulkSetupDialog Cancel", otherEx);
                        }
                        finally
                        {
                            // Closing is allowed, and the source disposed, whether or not Cancel
                            // threw.
                            e.Cancel = false;
                            m_CancellationTokenSource.Dispose();
                        }
                    }
                    return;
                }
            }

            if(_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_DO_FINISH || _eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_INSTALL_FINISHED)
            {
                // FINISHING freezes the state, so repeated close requests during the awaits below
                // are refused by the first branch.
                SetBuldInstallUiState(eBulkInstallUIStates.BULK_INSTALL_UI_STATE_FINISHING);                
                // The successful set is read back from the installation list control, not from the
                // local list used during the click.
                var succesfullInstalled = ucCUBulkMonitorInstallation1.GetSuccesfullInstalled(out _);
                if(!succesfullInstalled.Any())
                {
                    // DialogResult No tells the caller nothing was installed. The configuration
                    // call below still runs, with an empty list.
                    this.DialogResult = DialogResult.No;
                }

                var t = m_MonitorServiceController.AddMonitorsToConfiguration(succesfullInstalled);
                await t;

                // In independent-site mode, a warning appears only when no monitor client's
                // ClusterSite matches the global site's id, compared case-insensitively.
                if(ServiceDirector.GetService<IAdvancedSettingsComponent>().Object.IsIndependentSiteMode)
                {
                    var clusterSitesComponent = ServiceDirector.GetService<IClusterSitesComponent>();
                    var monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
                    var globalSite = clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.IsGlobal);
                    if (globalSite != null)
                    {
                        if (!monitorClientsComponent.Model.Any(m => string.Equals(m.ClusterSite, globalSite.SiteId, StringComparison.OrdinalIgnoreCase)))
                        {
                            ShowMessage("Global site '" + globalSite.SiteName + "' has no monitors installed",
                               "Warning",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
                e.Cancel = false;
                return;
            }
        }

        /// <summary>
        /// CANCELLING and FINISHING are final: once either is set, every later request is ignored.
        /// For example, in CANCELLING a call with INSTALL_FINISHED leaves the state unchanged.
        /// </summary>
        private void SetBuldInstallUiState(eBulkInstallUIStates uiState)
        {
            if(_eBulkInstallUIStates != eBulkInstallUIStates.BULK_INSTALL_UI_STATE_CANCELLING &&
                _eBulkInstallUIStates != eBulkInstallUIStates.BULK_INSTALL_UI_STATE_FINISHING)
                {
                _eBulkInstallUIStates = uiState;
            }            
        }

        /// <summary>
        /// Acts only on the choice page. Close then reaches FormClosing, which lets the form close
        /// without a prompt in that state.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if(_eBulkInstallUIStates == eBulkInstallUIStates.BULK_INSTALL_UI_STATE_USER_CHOOSES_SERVERS)
            {
                this.DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The tab item Names "tabChooseServer" and "tabInstallation" must match
        /// the string lookups in the handlers, and AcceptButton lets Enter trigger the main button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevComponents.DotNetBar.Rendering.SuperTabColorTable superTabColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates1 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates2 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable3 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContolUpMonitorBulkSetupDialog));
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucSelectDorveTiaComputer1 = new ucDorveTiaSelectComputer();
            this.superTabItem1 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucCUBulkMonitorInstallation1 = new ucCUBulkMonitorInstallation();
            this.superTabItem2 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.lblWelcomeSiteName = new System.Windows.Forms.Label();
            this.lblWelcomeSite = new System.Windows.Forms.Label();
            this.lblWelcomeDescription = new DevComponents.DotNetBar.LabelX();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnInstallFinishCancel = new DevComponents.DotNetBar.ButtonX();
            this.styleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // superTabControl1
            // 
            this.superTabControl1.BackColor = System.Drawing.Color.FromArgb(233, 239, 243);
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.superTabControl1.ControlBox.MenuBox,
                this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.ControlBox.Visible = false;
            this.superTabControl1.Controls.Add(this.superTabControlPanel1);
            this.superTabControl1.Controls.Add(this.superTabControlPanel4);
            this.superTabControl1.Controls.Add(this.superTabControlPanel2);
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.ForeColor = System.Drawing.Color.Black;
            this.superTabControl1.Location = new System.Drawing.Point(0, 87);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(702, 386);
            this.superTabControl1.TabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
            this.superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl1.TabIndex = 0;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.superTabItem1,
                this.superTabItem2});
            superTabLinearGradientColorTable1.Colors = new System.Drawing.Color[] {
                System.Drawing.Color.White};
            superTabColorTable1.Background = superTabLinearGradientColorTable1;
            this.superTabControl1.TabStripColor = superTabColorTable1;
            this.superTabControl1.Text = "superTabControl1";
            this.superTabControl1.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>(this.superTabControl1_SelectedTabChanged);
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.ucSelectDorveTiaComputer1);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(102, 0);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(600, 386);
            this.superTabControlPanel1.TabIndex = 1;
            this.superTabControlPanel1.TabItem = this.superTabItem1;
            // 
            // ucSelectDorveTiaComputer1
            // 
            this.ucSelectDorveTiaComputer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.ucSelectDorveTiaComputer1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucSelectDorveTiaComputer1.Location = new System.Drawing.Point(0, 0);
            this.ucSelectDorveTiaComputer1.Name = "ucSelectDorveTiaComputer1";
            this.ucSelectDorveTiaComputer1.SelectedComputer = null;
            this.ucSelectDorveTiaComputer1.Size = new System.Drawing.Size(600, 386);
            this.ucSelectDorveTiaComputer1.TabIndex = 0;
            // 
            // superTabItem1
            // 
            this.superTabItem1.AttachedControl = this.superTabControlPanel1;
            this.superTabItem1.Enabled = false;
            this.superTabItem1.GlobalItem = false;
            this.superTabItem1.Name = "tabChooseServer";
            superTabLinearGradientColorTable2.Colors = new System.Drawing.Color[] {
                System.Drawing.Color.White};
            superTabItemStateColorTable1.Background = superTabLinearGradientColorTable2;
            superTabColorStates1.Normal = superTabItemStateColorTable1;
            superTabItemColorTable1.Default = superTabColorStates1;
            this.superTabItem1.TabColor = superTabItemColorTable1;
            this.superTabItem1.Text = "Choose Servers";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.ucCUBulkMonitorInstallation1);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(102, 0);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(600, 386);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.superTabItem2;
            // 
            // ucCUBulkMonitorInstallation1
            // 
            this.ucCUBulkMonitorInstallation1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucCUBulkMonitorInstallation1.BackColor = System.Drawing.Color.White;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.ucCUBulkMonitorInstallation1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucCUBulkMonitorInstallation1.Location = new System.Drawing.Point(0, 0);
            this.ucCUBulkMonitorInstallation1.Name = "ucCUBulkMonitorInstallation1";
            this.ucCUBulkMonitorInstallation1.Size = new System.Drawing.Size(600, 386);
            this.ucCUBulkMonitorInstallation1.TabIndex = 0;
            // 
            // superTabItem2
            // 
            this.superTabItem2.AttachedControl = this.superTabControlPanel4;
            this.superTabItem2.Enabled = false;
            this.superTabItem2.GlobalItem = false;
            this.superTabItem2.Name = "tabInstallation";
            superTabLinearGradientColorTable3.Colors = new System.Drawing.Color[] {
                System.Drawing.Color.White};
            superTabItemStateColorTable2.Background = superTabLinearGradientColorTable3;
            superTabColorStates2.Normal = superTabItemStateColorTable2;
            superTabItemColorTable2.Default = superTabColorStates2;
            this.superTabItem2.TabColor = superTabItemColorTable2;
            this.superTabItem2.Text = "Installation";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.lblWelcomeSiteName);
            this.superTabControlPanel2.Controls.Add(this.lblWelcomeSite);
            this.superTabControlPanel2.Controls.Add(this.lblWelcomeDescription);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.superTabControlPanel2, DevComponents.DotNetBar.eAmbientSettings.None);
            this.superTabControlPanel2.Location = new System.Drawing.Point(102, 0);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(600, 386);
            this.superTabControlPanel2.TabIndex = 0;
            this.superTabControlPanel2.ThemeAware = true;
            // 
            // lblWelcomeSiteName
            // 
            this.lblWelcomeSiteName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblWelcomeSiteName.AutoSize = true;
            this.lblWelcomeSiteName.BackColor = System.Drawing.Color.White;
            this.lblWelcomeSiteName.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWelcomeSiteName.Location = new System.Drawing.Point(3, 324);
            this.lblWelcomeSiteName.Name = "lblWelcomeSiteName";
            this.lblWelcomeSiteName.Size = new System.Drawing.Size(130, 25);
            this.lblWelcomeSiteName.TabIndex = 3;
            this.lblWelcomeSiteName.Text = " Default Site";
            // 
            // lblWelcomeSite
            // 
            this.lblWelcomeSite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblWelcomeSite.AutoSize = true;
            this.lblWelcomeSite.BackColor = System.Drawing.Color.White;
            this.lblWelcomeSite.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWelcomeSite.Location = new System.Drawing.Point(3, 299);
            this.lblWelcomeSite.Name = "lblWelcomeSite";
            this.lblWelcomeSite.Size = new System.Drawing.Size(262, 15);
            this.lblWelcomeSite.TabIndex = 2;
            this.lblWelcomeSite.Text = " The Monitor will be added to the following site:";
            // 
            // lblWelcomeDescription
            // 
            this.lblWelcomeDescription.AutoSize = true;
            this.lblWelcomeDescription.BackColor = System.Drawing.Color.White;
            this.lblWelcomeDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblWelcomeDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblWelcomeDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblWelcomeDescription.Location = new System.Drawing.Point(0, 0);
            this.lblWelcomeDescription.Name = "lblWelcomeDescription";
            this.lblWelcomeDescription.PaddingBottom = 6;
            this.lblWelcomeDescription.PaddingLeft = 6;
            this.lblWelcomeDescription.PaddingRight = 6;
            this.lblWelcomeDescription.PaddingTop = 6;
            this.lblWelcomeDescription.Size = new System.Drawing.Size(580, 110);
            this.lblWelcomeDescription.TabIndex = 1;
            this.lblWelcomeDescription.Text = resources.GetString("lblWelcomeDescription.Text");
            this.lblWelcomeDescription.WordWrap = true;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.btnCancel);
            this.buttonPanel.Controls.Add(this.btnInstallFinishCancel);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.buttonPanel, DevComponents.DotNetBar.eAmbientSettings.None);
            this.buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonPanel.Location = new System.Drawing.Point(0, 473);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.buttonPanel.Size = new System.Drawing.Size(702, 36);
            this.buttonPanel.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.Location = new System.Drawing.Point(621, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(78, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnInstallFinishCancel
            // 
            this.btnInstallFinishCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnInstallFinishCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnInstallFinishCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnInstallFinishCancel.Enabled = false;
            this.btnInstallFinishCancel.Location = new System.Drawing.Point(537, 10);
            this.btnInstallFinishCancel.Name = "btnInstallFinishCancel";
            this.btnInstallFinishCancel.Size = new System.Drawing.Size(78, 23);
            this.btnInstallFinishCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnInstallFinishCancel.TabIndex = 1;
            this.btnInstallFinishCancel.Text = "&Install";
            this.btnInstallFinishCancel.Click += new System.EventHandler(this.btnInstallFinishCancel_Click);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.ucLabelHeader1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(702, 87);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(51, 71, 91);
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 2;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = resources.GetString("ucLabelHeader1.Description");
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "ZalriVio Monitor Installation Wizard";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(702, 87);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // ContolUpMonitorBulkSetupDialog
            // 
            this.AcceptButton = this.btnInstallFinishCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(702, 509);
            this.Controls.Add(this.superTabControl1);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.buttonPanel);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(710, 441);
            this.Name = "ContolUpMonitorBulkSetupDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ZalriVio Monitor Setup";
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.superTabControlPanel2.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        
        /// <summary>
        /// Set once by Init so later calls are ignored.
        /// </summary>
        private bool m_Inited;

        private IZalriVioClusterManager m_ZalriVioClusterManager;
        /// <summary>
        /// Created for each install run, and cancelled and disposed by FormClosing after the user
        /// confirms.
        /// </summary>
        private CancellationTokenSource m_CancellationTokenSource;
        private IMonitorServiceController m_MonitorServiceController;
        /// <summary>
        /// Set when a close is requested during an install and read by FormClosing to ask for
        /// confirmation. Cleared when the user declines.
        /// </summary>
        private Boolean m_FinishSetup;

        private BelmeZoManager m_MonitorsManager;
        private string m_SiteId;
        
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem superTabItem1;
        private ucDorveTiaSelectComputer ucSelectDorveTiaComputer1;

        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;

        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
        private DevComponents.DotNetBar.SuperTabItem superTabItem2;

        private FlowLayoutPanel buttonPanel;
        private DevComponents.DotNetBar.ButtonX btnInstallFinishCancel;
        private ucCUBulkMonitorInstallation ucCUBulkMonitorInstallation1;
        
        
        /// <summary>
        /// Starts on the choice page. SetBuldInstallUiState is the only writer after construction.
        /// </summary>
        eBulkInstallUIStates _eBulkInstallUIStates = eBulkInstallUIStates.BULK_INSTALL_UI_STATE_USER_CHOOSES_SERVERS;
        
        /// <summary>
        /// Values start at 1. CANCELLING and FINISHING are final states that SetBuldInstallUiState
        /// will not leave.
        /// </summary>
        enum eBulkInstallUIStates
        {
            BULK_INSTALL_UI_STATE_USER_CHOOSES_SERVERS=1,
            BULK_INSTALL_UI_STATE_INSTALL_CLICKED,
            BULK_INSTALL_UI_STATE_INSTALLING,
            BULK_INSTALL_UI_STATE_INSTALL_FINISHED,
            BULK_INSTALL_UI_STATE_DO_FINISH,
            BULK_INSTALL_UI_STATE_CANCELLING,
            BULK_INSTALL_UI_STATE_FINISHING,
            BULK_INSTALL_UI_STATE_FINISHED_WITH_ERRORS
        }

        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private Label lblWelcomeSiteName;
        private System.ComponentModel.IContainer components;
        private Label lblWelcomeSite;
        private DevComponents.DotNetBar.LabelX lblWelcomeDescription;
    }
}
