/*
 * Shows and edits connection properties for one or more selected computer records: listening port
 * or Linux Data Collector, keep-connected and exclude-from-monitor states, description and site.
 * Init stores the selection and service providers, then ShowMachinesProperties folds every record
 * into shared values and flags and sets the layout for Windows, Linux or mixed selections.
 * Connected consoles for Windows machines are fetched on thread-pool workers and merged back into
 * a bound list as each reply arrives. Save writes changes through one batch update that is
 * submitted at the end. In multi-selection, a field is applied only when its checkbox is ticked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using CalnoRix.General;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using paConsole.UI.LinuxDC;
using paConsole.UI.Properties;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System.Text;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using System.Threading.Tasks;

namespace paConsole.UI.Dialogs
{
    public class ucComputersProperties : UserControl
    {
        #region member fields

        /// <summary>
        /// Passed as the custom permission id to EvaluateRightOrCustomPermission in both
        /// CheckPropertyPermission overloads.
        /// </summary>
        private const string PropertyPermissionGuid = "c714624c-4511-4d28-a33f-82d3cd83abc5";

        /// <summary>
        /// The selected records. Every method that reads them casts each one to paMachineRecord.
        /// </summary>
        private List<paRepositoryRecord> _Machines;
        private ISystem _ServiceProvider;
        private IInformationSourceEngine _InformationSourceEngine;
        private IAgentChannelFactory _AgentChannelFactory;
        private IRepositoryTree _RepositoryTree;
        private IPublicConfiguration _IPublicConfiguration;
        /// <summary>
        /// Set once the selection has been counted; it decides whether checkboxes, combos and the
        /// description box are enabled.
        /// </summary>
        private bool _IsSingleSelection;
        private bool _IsMixedType;
        /// <summary>
        /// Both flags are set while the selection is scanned. They choose the port or LDC layout
        /// and the height the control gives up.
        /// </summary>
        private bool _HasLinux;
        private bool _HasWindows;
        /// <summary>
        /// Guards ExpandMachines so its layout changes run only once.
        /// </summary>
        private bool _ExpandedMachines;
        /// <summary>
        /// Loaded lazily from the instruction factory's stored objects the first time a Linux panel
        /// is built.
        /// </summary>
        private ZalriVioUIManager uiManager;
        /// <summary>
        /// Height taken from the top panel for Linux selections; 10 more is added for mixed
        /// selections.
        /// </summary>
        private int _OrginalLdcPanelHeight;
        /// <summary>
        /// Linux Data Collector connections keyed by guid. It stays null until a Linux machine is
        /// processed and is then built only once.
        /// </summary>
        private KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> _LinuxConnectionsTree;
        /// <summary>
        /// Bound to the connections grid. It is cleared on each refresh and filled by
        /// ReportAgentRefreshSucceeded.
        /// </summary>
        private BindingList<ConnectedConsoleInfo> _Connections = new BindingList<ConnectedConsoleInfo>();
        /// <summary>
        /// Windows machines still awaiting an agent reply, keyed by ObjectId. When it becomes
        /// empty, the wait indicator is hidden.
        /// </summary>
        private Dictionary<int, paMachineRecord> _ComputersRefreshedNow = new Dictionary<int, paMachineRecord>();
        #endregion

        #region constructors

        public ucComputersProperties()
        {
            InitializeComponent();
        }

        #endregion

        #region public implementation

        public string DescriptionText
        {
            get;
            private set;
        }

        /// <summary>
        /// Pixels the host should remove from its size. With no Linux machine the result is 0. With
        /// Linux and Windows it is the Windows panel height, for example 350. With Linux only it is
        /// that height plus 100, for example 450.
        /// </summary>
        public int HeightAdjustmentToDecrease
        {
            get 
            {
                if (_HasLinux)
                {
                    int extraHeight = 0;
                    if (_HasWindows)
                    {
                        extraHeight = panelWindowsConnections.Height;
                    }
                    else
                    {
                        extraHeight = panelWindowsConnections.Height + 100;
                    }
                    return extraHeight;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Must run before Save or the state getters. It fetches the four providers first because
        /// ShowMachinesProperties and the later save and refresh paths use them.
        /// </summary>
        public void Init(List<paRepositoryRecord> machines, ISystem serviceProvider)
        {
            this._ServiceProvider = serviceProvider;
            _InformationSourceEngine = _ServiceProvider.GetProvider<IInformationSourceEngine>();
            _RepositoryTree = this._ServiceProvider.GetProvider<IRepositoryTree>();
            _AgentChannelFactory = this._ServiceProvider.GetProvider<IAgentChannelFactory>();
            _IPublicConfiguration = serviceProvider.GetProvider<IPublicConfiguration>();

            this.toolTipKeepConnected.SetToolTip(pictureBoxKeepConnected, @"Determines whether ZalriVio will periodically attempt to connect to these machines.");
            this.toolTipLDCInfo.SetToolTip(pictureBoxLDCInfo, "Specifies the Linux Data Collector through which this machine is being monitored.");
            this.toolTipExcludeFromMonitor.SetToolTip(pictureBoxExcludeFromBelmeZo, "Instructs ZalriVio Monitor not to attempt to connect to these machines.");

            this._Machines = machines;
            // Hidden here and shown again only by ExpandMachines for Linux selections.
            this.pictureBoxLDCInfo.Visible = false;

            ShowMachinesProperties();
        }


        /// <summary>
        /// Binds the grid first so it is attached even when the selection is empty. It then scans
        /// the selection and fills the controls in this order: connections refresh, value folding,
        /// combos, description, then the port or LDC section.
        /// </summary>
        private void ShowMachinesProperties()
        {
            this.dgvConnections.DataSource = this._Connections;
            if (this._Machines == null || this._Machines.Count == 0)
            {
                return;
            }
            _IsMixedType = IsMixedType();
            _IsSingleSelection = this._Machines.Count == 1;

            // check boxes are shown only when multiple machines are selected
            this.cbExcludeFromMonitor.Visible = this.cbDescription.Visible = this.cbKeepConnected.Visible = this.cbListeningPortOrLDC.Visible = !_IsSingleSelection;

            // Column 1 holds the per-field checkboxes. Its width becomes 0 for a single machine
            // and 20 (the designer width) otherwise.
            this.tblProperties.ColumnStyles[1].Width = _IsSingleSelection ? 0 : 20;
            if (_IsSingleSelection)
            {
                paMachineRecord machine = this._Machines[0] as paMachineRecord;
                this.txtFullName.Text = machine.GetDispalyName();
                this.txtNetBIOSName.Text = machine.NetBios;
                this.txtDomain.Text = machine.DomainDnsName;

                this.DescriptionText = this.txtFullName.Text + " Properties";
                _HasLinux = machine.IsLinuxMachine;
                _HasWindows = !_HasLinux;
            }
            else
            {
                this.DescriptionText = "Multiple Selected Machines";
            }

            // -1 marks that no Windows machine has yet supplied a port. PrecessWindowsMachine
            // seeds the value from the first machine it sees.
            int port = -1;
            string linuxDCGuid = null;
            string description = null;
            bool allsameAutoConnect = true;
            bool allsameLinuxDC = true;
            bool allsameDescription = true;
            AutoConnectState eAutoConnect = AutoConnectState.Inherit;
            AutoConnectState eExcludeFromMonitor = AutoConnectState.Inherit;

            showMachinesConnections(this._Machines);
            ShowMachinesPropertiesHelper(this._Machines, ref port, ref description, ref linuxDCGuid, ref allsameDescription, ref allsameLinuxDC, ref allsameAutoConnect, ref eAutoConnect, ref eExcludeFromMonitor);

            setAutoConnectComboText(this.comboKeepConnected, eAutoConnect);
            SetExcludeFromMonitorComboText(this.comboExcludeFromMonitor, eExcludeFromMonitor);

            this.SetDiscription(this.txtDescription, description, allsameDescription || _IsSingleSelection);
            // Grows the first table row by 2 px, from 25 to 27 at designer size.
            // AdjustLinuxUIComponentsVisibility later reads this height.
            this.tblProperties.RowStyles[0].Height += 2;
            if (_HasWindows)
            {                
                // Port controls are touched only when the ports agree. They stay enabled when one
                // machine is selected or when every selected machine passes the permission check.
                if (allsameAutoConnect)
                {
                    bool isAllowed = _IsSingleSelection || CheckPropertyPermission();
                    this.lblListeningPortOrLDC.Enabled = this.cbListeningPortOrLDC.Enabled = this.numPort.Enabled = isAllowed;
                }

                // The port value is only written inside the Windows branch, so a Linux-only
                // selection never writes the -1 marker into numPort.
                if (allsameAutoConnect || _IsSingleSelection)
                {
                    this.numPort.Value = port;
                }
            }

            // ExpandMachines runs before the layout shift because the shift depends on the Linux
            // and Windows flags and on the row height set above.
            if (_HasLinux)
            {
                SetLDCValues(linuxDCGuid, allsameLinuxDC);
                ExpandMachines();
                AdjustLinuxUIComponentsVisibility();               
            }                       

        }

        /// <summary>
        /// Moves the property table up to fill the space left by the hidden domain row. At designer
        /// size, txtDomain is 20 high, so 35 px is taken from panel1. For a mixed selection, row 0
        /// (27 + 10 = 37) is collapsed to 5 and the table rises by 37. For Linux only, the table
        /// rises by 35 and the Windows panel loses 10 px.
        /// </summary>
        private void AdjustLinuxUIComponentsVisibility()
        {
            _OrginalLdcPanelHeight = this.txtDomain.Height + 15;

            this.panel1.Height -= _OrginalLdcPanelHeight;
            this.Height -= HeightAdjustmentToDecrease;

            if (_HasWindows)
            {
                _OrginalLdcPanelHeight += 10;
                int r1_height = (int)this.tblProperties.RowStyles[0].Height + 10;
                this.tblProperties.RowStyles[0].Height = 5;
                this.tblProperties.Height -= 5;
                this.tblProperties.Location = new System.Drawing.Point(this.tblProperties.Location.X, this.tblProperties.Location.Y - r1_height);             
            }
            else
            {
                this.panelWindowsConnections.Height -= 10;
                this.tblProperties.Location = new System.Drawing.Point(this.tblProperties.Location.X, this.tblProperties.Location.Y - _OrginalLdcPanelHeight);               
            }
        }

        /// <summary>
        /// Walks the selection once and sends each record to the Linux or Windows handler, which
        /// seed or compare the ref values. It also sets _HasLinux and _HasWindows. After each
        /// record, allsameDescription is cleared if the accumulated description differs from that
        /// record's Description.
        /// </summary>
        private void ShowMachinesPropertiesHelper(List<paRepositoryRecord> machines, 
            ref int port,
            ref string description,
            ref string linuxDCGuid,
            ref bool allsameDescription,
            ref bool allsameLinuxDC,
            ref bool allsameAutoConnect,
            ref AutoConnectState eAutoConnect,
            ref AutoConnectState eExcludeFromMonitor)
        {
            foreach (paRepositoryRecord record in this._Machines)
            {
                paMachineRecord machine = record as paMachineRecord;
                if (machine.IsLinuxMachine)
                {
                    _HasLinux = true;
                    if (_IsSingleSelection)
                    {
                        // A single Linux machine preselects its own collector in the combo; a
                        // multi-selection builds the combo without a preselection.
                        InitLinuxPanel(machine);
                    }
                    else
                    {
                        InitLinuxPanel(null);
                    }

                    ProcessLinuxMachine(machine, ref linuxDCGuid, ref allsameLinuxDC, ref description, ref allsameAutoConnect, ref eAutoConnect, ref eExcludeFromMonitor);
                }
                else
                {
                    PrecessWindowsMachine(machine, ref description, ref port, ref allsameAutoConnect, ref eAutoConnect, ref eExcludeFromMonitor);
                    _HasWindows = true;
                }

                if (description != record.Description)
                {
                    allsameDescription = false;
                }               
            }
        }        

        /// <summary>
        /// Selects the shared collector when all machines agree or only one is selected. Otherwise
        /// it clears the selection so no collector appears chosen.
        /// </summary>
        private void SetLDCValues(string linuxDCGuid, bool allLDCSame)
        {
            if (allLDCSame || _IsSingleSelection)
            {
                InitLDCComboText(linuxDCGuid);
            }
            else
            {
                this.comboBoxLDCs.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Finds the tree entry whose key matches the guid, ignoring case, then selects the combo
        /// item with exactly that entry's name. If nothing matches, the current selection is left
        /// as it is.
        /// </summary>
        private void InitLDCComboText(string linuxDcGuid)
        {
            if (_LinuxConnectionsTree == null)
            {
                return;
            }

            KeyValuePair<string, cuLinuxDCConnectionTreeItem> obj =
                _LinuxConnectionsTree.FirstOrDefault(kvp => kvp.Key.Equals(linuxDcGuid, StringComparison.InvariantCultureIgnoreCase));

            if (obj.Value != null)
            {
                comboBoxLDCs.SelectedIndex = comboBoxLDCs.FindStringExact(obj.Value.sName);
            }
        }

        /// <summary>
        /// Text is written only when allsame is true, so differing descriptions leave the box with
        /// its current text.
        /// </summary>
        private void SetDiscription(TextBoxX desControl, string description, bool allsame)
        {
            // the description is editable only for a single selected machine
            // and shown only when all selected machines have the same description
            desControl.Enabled = _IsSingleSelection;
            if (allsame)
            {
                desControl.Text = description;
            }
        }

        /// <summary>
        /// Maps the folded state onto one of the three designer combo items. The combo is editable
        /// only for a single machine; in multi-selection the checkbox handler enables it.
        /// </summary>
        private void setAutoConnectComboText(DevComponents.DotNetBar.Controls.ComboBoxEx autoConnectCombo, AutoConnectState eAutoConnect)
        {
            autoConnectCombo.Enabled = _IsSingleSelection;
            if (eAutoConnect == AutoConnectState.False)
            {
                autoConnectCombo.SelectedItem = this.comboAutoConnectNo;
            }
            else if (eAutoConnect == AutoConnectState.Inherit)
            {
                autoConnectCombo.SelectedItem = this.comboAutoConnectInherit;
            }
            else if (eAutoConnect == AutoConnectState.True)
            {
                autoConnectCombo.SelectedItem = this.comboAutoConnectYes;
            }
        }

        /// <summary>
        /// Same mapping as setAutoConnectComboText, applied to the exclude-from-monitor combo and
        /// its three items.
        /// </summary>
        private void SetExcludeFromMonitorComboText(DevComponents.DotNetBar.Controls.ComboBoxEx excludeFromMonitorCombo, AutoConnectState excludeFromMonitor)
        {
            excludeFromMonitorCombo.Enabled = _IsSingleSelection;
            if (excludeFromMonitor == AutoConnectState.False)
            {
                excludeFromMonitorCombo.SelectedItem = this.comboExcludeFromMonitorNo;
            }
            else if (excludeFromMonitor == AutoConnectState.Inherit)
            {
                excludeFromMonitorCombo.SelectedItem = this.comboExcludeFromMonitorInherit;
            }
            else if (excludeFromMonitor == AutoConnectState.True)
            {
                excludeFromMonitorCombo.SelectedItem = this.comboExcludeFromMonitorYes;
            }
        }

        /// <summary>
        /// To check whether selected machines are different types among Windows/ Linux
        /// </summary>
        /// <returns></returns>
        private bool IsMixedType()
        {
            /// Execute this method only when multiple machines are selected
            if (_IsSingleSelection)
            {
                return false;
            }

            // selected machine containes both Window and Linux
            bool noLinuxExist = false;
            bool noWindowsExist = false;
            // Stops at the first point where both a Linux and a non-Linux record have been seen.
            // The result is true only when both kinds are present.
            foreach (paRepositoryRecord machine in _Machines)
            {
                paMachineRecord pamachineRecord = machine as paMachineRecord;
                noLinuxExist = noLinuxExist || pamachineRecord.IsLinuxMachine;
                noWindowsExist = noWindowsExist || !pamachineRecord.IsLinuxMachine;                
                if (noLinuxExist && noWindowsExist)
                {
                    break;
                }
            }

            return noWindowsExist && noLinuxExist;
        }
        

        /// <summary>
        /// The null check means the collector list and combo are built only on the first call. The
        /// machine passed then decides which collector is preselected. If no UI manager is stored,
        /// the field remains an empty collection and the combo is not filled.
        /// </summary>
        private void InitLinuxPanel(paMachineRecord machine = null)
        {
            if (_LinuxConnectionsTree == null)
            {
                _LinuxConnectionsTree = new KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem>();
                if (uiManager == null)
                {
                    uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;
                }
                if (uiManager != null)
                {
                    _LinuxConnectionsTree = uiManager.Engine.FolderTree.GetLinuxConnections();
                    InitLinuxComboBox(machine);
                }
            }
        }

        /// <summary>
        /// The first call with a blank description seeds it with the machine's extension guid. The
        /// same call copies the auto-connect and exclude states and stores the machine's
        /// Description into linuxDC. Later calls clear allsameDescription when their extension guid
        /// differs, ignoring case.
        /// </summary>
        private void ProcessLinuxMachine(paMachineRecord machine, ref string description, ref bool allsameDescription, ref string linuxDC, 
            ref bool allsameAutoConnect, ref AutoConnectState eAutoConnect, ref AutoConnectState eExcludeFromMonitor)
        {
            string string_ExtentionGuid = this.CheckNull(machine);
            if (string.IsNullOrWhiteSpace(description))
            {
                description = string_ExtentionGuid;
                eAutoConnect = machine.eAutoConnect;
                linuxDC = machine.Description;
                eExcludeFromMonitor = machine.eExcludeFromMonitor;
            }
            else
            {
                if (!description.Equals(string_ExtentionGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    allsameDescription = false;
                }
            }            
        }

        /// <summary>
        /// The first call seeds port, auto-connect, description and exclude state from the machine.
        /// For example, ports 40705, 40705 and 40800 leave the flag true until the third machine
        /// clears it.
        /// </summary>
        private void PrecessWindowsMachine(paMachineRecord machine, ref string description, ref int port, ref bool allsameAutoConnect, 
            ref AutoConnectState eAutoConnect, ref AutoConnectState eExcludeFromMonitor)
        {
            // reset the port for first time selection
            if (port == -1)
            {
                port = machine.iPort;
                eAutoConnect = machine.eAutoConnect;
                description = machine.Description;
                eExcludeFromMonitor = machine.eExcludeFromMonitor;
            }
            else
            {
                if (port != machine.iPort)
                {
                    allsameAutoConnect = false;
                }
            }
        }
        /// <summary>
        /// Switches the port row to the collector row. The split container's port panel is
        /// collapsed and the LDC combo panel shown. The domain row is hidden, and the Windows
        /// connections panel stays visible only when Windows machines are selected.
        /// </summary>
        private void ExpandMachines()
        {
            if (_ExpandedMachines)
            {
                return;
            }

            this.labelXDomain.Visible = false;
            this.txtDomain.Visible = false;
            this.pictureBoxLDCInfo.Visible = true;

            this.lblListeningPortOrLDC.Enabled = true;
            this.lblListeningPortOrLDC.Text = "Linux Data Collector";
            this.cbListeningPortOrLDC.Enabled = true;
            this.comboBoxLDCs.Enabled = this._IsSingleSelection ? true : false;

            this.splitContainer1.Panel1Collapsed = true;
            this.splitContainer1.Panel2Collapsed = false;
            this.panelWindowsConnections.Visible = _HasWindows;

            // A mixed selection has no single value for this row, so the checkbox, label, combo
            // and info icon are all hidden.
            if (_HasWindows && _HasLinux)
            {
                this.cbListeningPortOrLDC.Visible = false;
                this.comboBoxLDCs.Visible = false;
                this.lblListeningPortOrLDC.Visible = false;
                this.pictureBoxLDCInfo.Visible = false;
            }
            this._ExpandedMachines = true;
        }

        /// <summary>
        /// Fills the collector combo through LinuxDCManager, passing the given machine's collector
        /// name when a machine is supplied and an empty name otherwise.
        /// </summary>
        private void InitLinuxComboBox(paMachineRecord machine)
        {
            if (_LinuxConnectionsTree == null)
            {
                return;
            }

            String ldcName = string.Empty;
            if (machine != null)
            {
                ldcName = GetLinuxDCName(machine);
            }

            LinuxDCManager.InitLinuxCombobox(this.comboBoxLDCs, this.uiManager.Engine, ldcName, false);

            this.comboBoxLDCs.Items.IndexOf(ldcName);
        }

        /// <summary>
        /// Reports isSiteChanged as true whenever any site is selected, without comparing it to the
        /// current site. Without a selection it returns an empty string.
        /// </summary>
        internal string GetSiteId(out bool isSiteChanged)
        {
            isSiteChanged = false;
            if (cmbSite.SelectedItem != null)
            {
                isSiteChanged = true;
                var model = (ClusterSiteModel)cmbSite.SelectedItem;
                return model.SiteId;
            }
            return string.Empty;
        }

        /// <summary>
        /// Resolves the machine's extension guid to a collector name through the loaded tree. It
        /// returns null when the tree or entry is missing.
        /// </summary>
        private string GetLinuxDCName(paMachineRecord machine)
        {
            string ldcGuid = CheckNull(machine);
            return GetLinuxDCTreeItem(ldcGuid)?.sName;
        }

        /// <summary>
        /// Returns the record's extension guid, with null turned into an empty string, so callers
        /// always compare and store a non-null value.
        /// </summary>
        private string CheckNull(paMachineRecord machine)
        {
            // make sure any none-linux machine does not empty ExtentionGuid filed and crash program
            string string_ExtentionGuid = machine.oComputerItem.ExtensionGuid;

            if (string_ExtentionGuid == null)
            {
                string_ExtentionGuid = string.Empty;
            }

            return string_ExtentionGuid;
        }

        private List<string> GetLinuxMachinesGuids(paLinuxComputerRecord paLinuxComputerRecord)
        {
            return new List<string> { paLinuxComputerRecord.ObjectGuid };
        }

        /// <summary>
        /// Looks up a collector by key, ignoring case. An unmatched guid yields the default pair,
        /// whose Value is null.
        /// </summary>
        private cuLinuxDCConnectionTreeItem GetLinuxDCTreeItem(string ldcGuid)
        {
            if (_LinuxConnectionsTree == null)
            {
                return null;
            }

            KeyValuePair<string, cuLinuxDCConnectionTreeItem> obj = _LinuxConnectionsTree
                .FirstOrDefault(kvp => kvp.Key.Equals(ldcGuid, StringComparison.InvariantCultureIgnoreCase));

            return obj.Value;
        }

        /// <summary>
        /// Queues a site change for the machine's tree item into the batch, but only when a site is
        /// selected. The callback reads the combo again when the batch applies it.
        /// </summary>
        private void UpdateMachineLocation(paMachineRecord machine, BatchFolderUpdate folderUpdate)
        {

            if (cmbSite.SelectedItem != null)
            {
                folderUpdate.UpdateItem<cuTreeItem>(machine.TreeItemConfiguration, UpdateSiteForItem);
            }
        }

        /// <summary>
        /// Any exception from the lookup is logged and treated as "not in repository", so Save
        /// skips that machine.
        /// </summary>
        private bool MachineInRepository(string machineGuid)
        {
            try
            {
                if (this._RepositoryTree.FindRecordByGuid(machineGuid) != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during check if record exist.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                return false;
            }
        }

        // check if user have required permissions to edit machine connect properties
        private bool CheckPropertyPermission(paMachineRecord machine)
        {
            try
            {
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(machine.SecurableRecord, PropertyPermissionGuid, null, null);
            }
            catch (EvaluationFailedException)
            {
                throw;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Evaluates every selected machine; the first exception of any kind makes the result
        /// false. An empty selection yields true.
        /// </summary>
        private bool CheckPropertyPermission()
        {
            try
            {
                foreach (paMachineRecord machine in this._Machines)
                {
                    SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(machine.SecurableRecord, PropertyPermissionGuid, null, null);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An EvaluationFailedException from the check propagates before ChangeAgentPort runs.
        /// </summary>
        private void ChangePortWithPermissionCheck(paMachineRecord machine)
        {
            CheckPropertyPermission(machine);
            this._InformationSourceEngine.ChangeAgentPort(machine, this.numPort.Value);
        }

        /// <summary>
        /// A single Linux machine goes through the collector path and a Windows machine through the
        /// port path. Both also write the description.
        /// </summary>
        private async Task SaveSingleMachine(paMachineRecord machine, BatchFolderUpdate folderUpdate)
        {
            if (machine.IsLinuxMachine)
            {
                await changeLDCForLinuxMachine(machine, folderUpdate);
            }
            else
            {
                SavePort(machine, folderUpdate);
            }
        }

        /// <summary>
        /// The Windows branch of a multi-selection save. The port and description are applied only
        /// when their checkboxes are ticked, and any failure records the machine for the summary
        /// dialog.
        /// </summary>
        private void AddMachines(List<paRepositoryRecord> failedMachines, paMachineRecord machine, BatchFolderUpdate folderUpdate)
        {
            try
            {
                if (this.cbListeningPortOrLDC.Checked)
                {
                    ChangePortWithPermissionCheck(machine);
                }
                if (this.cbDescription.Checked)
                {
                    machine.SetDescription(this.txtDescription.Text, folderUpdate);
                }
            }
            catch (Exception)
            {
                failedMachines.Add(machine);
            }

        }

        /// <summary>
        /// The Linux branch of a multi-selection save. changeLDCForLinuxMachine reports its own
        /// errors in message boxes, so only a failure of SetDescription here adds the machine to
        /// failedMachines.
        /// </summary>
        private async Task SaveLDCProperties(List<paRepositoryRecord> failedMachines, paMachineRecord machine, BatchFolderUpdate folderUpdate)
        {
            paLinuxComputerRecord linuxMachine = machine as paLinuxComputerRecord;
            try
            {
                if (this.cbDescription.Checked)
                {
                    linuxMachine.SetDescription(this.txtDescription.Text, folderUpdate);
                }

                if (this.cbListeningPortOrLDC.Checked)
                {
                    await changeLDCForLinuxMachine(linuxMachine, folderUpdate);
                }
            }
            catch (Exception)
            {
                failedMachines.Add(linuxMachine);
            }
        }

        /// <summary>
        /// Builds one message with a line per failed machine name. Nothing is shown when the list
        /// is empty.
        /// </summary>
        private static void handleMultipleAddsFailures(List<paRepositoryRecord> failedMachines)
        {
            if (failedMachines.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Failed to apply changes on the following computers:");
                foreach (paRepositoryRecord item in failedMachines)
                {
                    sb.AppendLine(item.sName);
                }

                DevComponents.DotNetBar.MessageBoxEx.Show(sb.ToString(), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Non-Linux records return without changes. The description is always written. The move
        /// runs only when a collector is selected and its ObjectGuid differs from the current
        /// extension guid, ignoring case, so "ABC" against "abc" means no move. Errors are shown to
        /// the user, not thrown.
        /// </summary>
        private async Task changeLDCForLinuxMachine(paMachineRecord machine, BatchFolderUpdate folderUpdate)
        {
            paLinuxComputerRecord linuxMachine = machine as paLinuxComputerRecord;
            if (linuxMachine == null)
            {
                return;
            }

            string origLinuxDcGuid = CheckNull(linuxMachine);

            cuLinuxDCConnectionTreeItem origLinuxDc = GetLinuxDCTreeItem(origLinuxDcGuid);

            object selectedItem = this.comboBoxLDCs?.SelectedItem;
            cuLinuxDCConnectionTreeItem newLinuxDc = selectedItem as cuLinuxDCConnectionTreeItem;
            try
            {
                // Change the linux machine description
                linuxMachine.SetDescription(this.txtDescription.Text, folderUpdate);

                // change machine LDC assignment only if new LDC differes from old 
                if (newLinuxDc == null || newLinuxDc.ObjectGuid.Equals(origLinuxDcGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                LinuxDCManager linuxDCManager = new LinuxDCManager(this.uiManager.Engine, origLinuxDc, false);
                List<string> machinesToMove = GetLinuxMachinesGuids(linuxMachine);
                await linuxDCManager.MoveToLDC(machinesToMove, newLinuxDc);
            }
            catch (EvaluationFailedException ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(ex.Message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to move machine " + linuxMachine.sName
                    + " to target LDC " + newLinuxDc?.sName + ". "
                    + ex.Message);
            }
        }

        /// <summary>
        /// Port and description are applied in that order inside one try. A permission failure from
        /// the port change therefore also skips the description.
        /// </summary>
        private void SavePort(paMachineRecord machine, BatchFolderUpdate folderUpdate)
        {
            try
            {
                ChangePortWithPermissionCheck(machine);
                machine.SetDescription(this.txtDescription.Text, folderUpdate);
            }
            catch (EvaluationFailedException ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(ex.Message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void UpdateSiteForItem(cuTreeItem item)
        {
            item.SiteId = ((ClusterSiteModel)cmbSite.SelectedItem).SiteId;
        }

        /// <summary>
        /// Creates one batch update, fills it, then submits it once. A single selection saves only
        /// if the machine is found by oGuid. A multi-selection checks each machine by ObjectGuid,
        /// collects failures, submits, and then lists the failures. Any other exception is shown
        /// with its full recursive message.
        /// </summary>
        public async Task Save()
        {
            try
            {
                var folderUpdate = TreeItemUpdateDispatcher.Instance.InitializeUpdate();

                if (this._IsSingleSelection)
                {
                    paMachineRecord machine = this._Machines[0] as paMachineRecord;

                    if (MachineInRepository(machine.oGuid.ToString()))
                    {
                        await SaveSingleMachine(machine, folderUpdate);
                        UpdateMachineLocation(machine, folderUpdate);
                        await TreeItemUpdateDispatcher.Instance.SubmitChanges(folderUpdate, false, null, false);
                    }
                }
                else
                {
                    List<paRepositoryRecord> failedMachines = new List<paRepositoryRecord>();
                    foreach (paMachineRecord machine in this._Machines)
                    {
                        if (MachineInRepository(machine.ObjectGuid))
                        {
                            if (machine.IsLinuxMachine)
                            {
                                await SaveLDCProperties(failedMachines, machine, folderUpdate);
                            }
                            else
                            {
                                AddMachines(failedMachines, machine, folderUpdate);
                            }
                        }
                    }
                    await TreeItemUpdateDispatcher.Instance.SubmitChanges(folderUpdate, false, null, false);
                    handleMultipleAddsFailures(failedMachines);
                    folderUpdate = null;
                }
            }
            catch (Exception ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show("Error during save machines properties. Error: " + sxDebug.GetRecursiveException(ex), "Multiple Selected Machines Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region new implementation

        /// <summary>
        /// toSet tells the caller whether to apply the value: always for one machine, and only when
        /// the checkbox is ticked for several. Any selection other than Inherit or No, including
        /// none, returns True.
        /// </summary>
        public AutoConnectState GetAutoConnectState(out bool toSet)
        {
            // if multiple machines selected , this value can be got only if keepconnected checkbox is set
            if (this._IsSingleSelection)
            {
                toSet = true;
            }
            else
            {
                toSet = this.cbKeepConnected.Checked;
            }

            if (this.comboKeepConnected.SelectedItem == this.comboAutoConnectInherit)
            {
                return AutoConnectState.Inherit;
            }
            else if (this.comboKeepConnected.SelectedItem == this.comboAutoConnectNo)
            {
                return AutoConnectState.False;
            }
            else
            {
                return AutoConnectState.True;
            }
        }

        /// <summary>
        /// Same rules as GetAutoConnectState, applied to the exclude-from-monitor checkbox and
        /// combo.
        /// </summary>
        public AutoConnectState GetExcludeFromMonitorState(out bool toSet)
        {
            // if multiple machines selected , this value can be got only if excludefrommonitor checkbox is set
            if (this._IsSingleSelection)
            {
                toSet = true;
            }
            else
            {
                toSet = this.cbExcludeFromMonitor.Checked;
            }

            if (this.comboExcludeFromMonitor.SelectedItem == this.comboExcludeFromMonitorInherit)
            {
                return AutoConnectState.Inherit;
            }
            else if (this.comboExcludeFromMonitor.SelectedItem == this.comboExcludeFromMonitorNo)
            {
                return AutoConnectState.False;
            }
            else
            {
                return AutoConnectState.True;
            }
        }

        #endregion
        #region event handling

        /// <summary>
        /// The label click toggles the checkbox only when it is visible, which happens only in
        /// multi-selection.
        /// </summary>
        private void lblListeningPortOrLDC_Click(object sender, EventArgs e)
        {
            if (this.cbListeningPortOrLDC.Visible)
            {
                this.cbListeningPortOrLDC.Checked = !this.cbListeningPortOrLDC.Checked;
            }
        }

        private void lblKeepConnected_Click(object sender, EventArgs e)
        {
            if (this.cbKeepConnected.Visible)
            {
                this.cbKeepConnected.Checked = !this.cbKeepConnected.Checked;
            }
        }

        private void lblDescription_Click(object sender, EventArgs e)
        {
            if (this.cbDescription.Visible)
            {
                this.cbDescription.Checked = !this.cbDescription.Checked;
            }
        }

        private void lblExcludeFromMonitor_Click(object sender, EventArgs e)
        {
            if (this.cbExcludeFromMonitor.Visible)
            {
                this.cbExcludeFromMonitor.Checked = !this.cbExcludeFromMonitor.Checked;
            }
        }

        /// <summary>
        /// One checkbox governs the shared port and collector row, so both editors follow it
        /// together.
        /// </summary>
        private void cbCheckedChange(object sender, EventArgs e)
        {
            this.numPort.Enabled = this.cbListeningPortOrLDC.Checked;
            this.comboBoxLDCs.Enabled = this.cbListeningPortOrLDC.Checked;
        }

        private void cbKeepConnectedNoChanged(object sender, EventArgs e)
        {
            this.comboKeepConnected.Enabled = this.cbKeepConnected.Checked;
        }

        private void cbDescriptionCheckedChange(object sender, EventArgs e)
        {
            this.txtDescription.Enabled = this.cbDescription.Checked;
        }
        private void cbExcludeFromMonitorCheckedChange(object sender, EventArgs e)
        {
            this.comboExcludeFromMonitor.Enabled = this.cbExcludeFromMonitor.Checked;
        }

        private void btnRefreshNow_Click(object sender, EventArgs e)
        {
            this.showMachinesConnections(this._Machines);
        }

        /// <summary>
        /// Clears the grid and the pending set and starts the wait indicator. It then queues a
        /// thread-pool worker for each non-Linux machine. Each machine is added to the pending
        /// dictionary before its worker is queued, so the reply always finds an entry to remove.
        /// </summary>
        private void showMachinesConnections(IEnumerable<paRepositoryRecord> machines)
        {
            this._ComputersRefreshedNow.Clear();
            this._Connections.Clear();
            this.ShowAgentRefreshProgress();
            foreach (paRepositoryRecord record in machines)
            {
                paMachineRecord machine = record as paMachineRecord;

                if (machine != null && !machine.IsLinuxMachine)
                {
                    this._ComputersRefreshedNow[machine.ObjectId] = machine;

                    System.Threading.ThreadPool.QueueUserWorkItem(
                        new System.Threading.WaitCallback(this.DoAgentRefresh),
                        machine);
                }
            }
        }

        private void ShowAgentRefreshProgress()
        {
            this.waitControl.Visible = true;
            this.waitControl.Visible = true;
            this.waitControl.IsRunning = true;
            this.btnRefreshNow.Enabled = false;
        }

        private void HideAgentRefreshProgress()
        {
            this.waitControl.Visible = false;
            this.waitControl.Visible = false;
            this.waitControl.IsRunning = false;
            this.btnRefreshNow.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool worker. A failed connectivity lookup is swallowed and reported as
        /// an empty console list, so the machine still leaves the pending set.
        /// </summary>
        private void DoAgentRefresh(object state)
        {
            try
            {
                paMachineRecord machine = state as paMachineRecord;
                cuAgentInfoEx agentInfo = null;
                try
                {
                    this._AgentChannelFactory.TryGetExistingConnectivity(machine.FQDN, machine.iPort, out agentInfo);
                }
                catch (Exception)
                {
                }

                if ((agentInfo != null) && (agentInfo.ConnectedConsoles != null))
                {
                    this.ReportAgentRefreshSucceeded(machine, agentInfo.ConnectedConsoles);
                }
                else
                {
                    this.ReportAgentRefreshSucceeded(machine, new List<ConnectedConsoleInfo>());
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Error during retrieving agent information. Error details: {0}",
                    sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// When sxGeneralHelper.QueueSafeInvoke reports true, the method returns at once. The body
        /// below runs only on a call where it reports false, and that is where the bound list and
        /// pending dictionary are changed. When the last pending machine is removed, the wait
        /// indicator is hidden.
        /// </summary>
        private void ReportAgentRefreshSucceeded(paMachineRecord machine, List<ConnectedConsoleInfo> connections)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] {machine, connections}))
            {
                return;
            }

            foreach (ConnectedConsoleInfo con in connections)
            {
                this._Connections.Add(con);
            }

            this._ComputersRefreshedNow.Remove(machine.ObjectId);
            if (this._ComputersRefreshedNow.Count == 0)
            {
                this.HideAgentRefreshProgress();
            }
        }
        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the tooltips and other components created with it, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.LabelX labelX1;
        private TextBoxX txtFullName;
        private DevComponents.DotNetBar.LabelX labelX2;
        private TextBoxX txtNetBIOSName;
        private DevComponents.DotNetBar.LabelX labelXDomain;
        private TextBoxX txtDomain;
        private CheckBoxX cbListeningPortOrLDC;
        private CheckBoxX cbKeepConnected;
        private CheckBoxX cbDescription;
        private ComboBoxEx comboKeepConnected;
        private DevComponents.Editors.ComboItem comboAutoConnectYes;
        private DevComponents.Editors.ComboItem comboAutoConnectNo;
        private TextBoxX txtDescription;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.ButtonX btnRefreshNow;
        private DataGridViewX dgvConnections;
        private DevComponents.DotNetBar.LabelX lblListeningPortOrLDC;
        private DevComponents.DotNetBar.LabelX lblKeepConnected;
        private DevComponents.DotNetBar.LabelX lblDescription;
        private DevComponents.Editors.ComboItem comboAutoConnectInherit;
        private CircularProgress waitControl;
        private PictureBox pictureBoxKeepConnected;
        private ToolTip toolTipKeepConnected;
        private PictureBox pictureBoxExcludeFromBelmeZo;
        private ToolTip toolTipExcludeFromMonitor;
        private ComboBoxEx comboExcludeFromMonitor;
        private DevComponents.Editors.ComboItem comboExcludeFromMonitorYes;
        private DevComponents.Editors.ComboItem comboExcludeFromMonitorNo;
        private DevComponents.Editors.ComboItem comboExcludeFromMonitorInherit;
        private CheckBoxX cbExcludeFromMonitor;
        private DevComponents.DotNetBar.LabelX lblExcludeFromMonitor;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel tblProperties;
        private Panel panel1;
        private Panel panelWindowsConnections;
        private DataGridViewTextBoxColumn Agent;
        private DataGridViewTextBoxColumn User;
        private DataGridViewTextBoxColumn ConnectedFrom;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private ComboBox cmbSite;
        private Label label1;
        private SplitContainer splitContainer1;
        /// <summary>
        /// InitializeComponent limits it to 1025–65535 with a default of 40705.
        /// </summary>
        private DevComponents.Editors.IntegerInput numPort;
        /// <summary>
        /// Shares the split container with numPort. Its designer items are replaced when
        /// InitLinuxComboBox fills it with collectors.
        /// </summary>
        private ComboBoxEx comboBoxLDCs;
        private DevComponents.Editors.ComboItem comboItemLDCYes;
        private DevComponents.Editors.ComboItem comboItemLDCNo;
        private DevComponents.Editors.ComboItem comboItemLDCInherit;
        private PictureBox pictureBoxLDCInfo;
        private ToolTip toolTipLDCInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. tblProperties rows hold, in order: port or collector, keep connected,
        /// description label, description text, and exclude from monitor. Column 1 of the table
        /// holds the per-field checkboxes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.txtFullName = new TextBoxX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.txtNetBIOSName = new TextBoxX();
            this.labelXDomain = new DevComponents.DotNetBar.LabelX();
            this.txtDomain = new TextBoxX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.btnRefreshNow = new DevComponents.DotNetBar.ButtonX();
            this.dgvConnections = new DataGridViewX();
            this.Agent = new DataGridViewTextBoxColumn();
            this.User = new DataGridViewTextBoxColumn();
            this.ConnectedFrom = new DataGridViewTextBoxColumn();
            this.waitControl = new CircularProgress();
            this.toolTipKeepConnected = new ToolTip(this.components);
            this.toolTipExcludeFromMonitor = new ToolTip(this.components);
            this.panel1 = new Panel();
            this.cmbSite = new ComboBox();
            this.label1 = new Label();
            this.tblProperties = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.pictureBoxLDCInfo = new PictureBox();
            this.splitContainer1 = new SplitContainer();
            this.numPort = new DevComponents.Editors.IntegerInput();
            this.comboBoxLDCs = new ComboBoxEx();
            this.comboItemLDCYes = new DevComponents.Editors.ComboItem();
            this.comboItemLDCNo = new DevComponents.Editors.ComboItem();
            this.comboItemLDCInherit = new DevComponents.Editors.ComboItem();
            this.cbListeningPortOrLDC = new CheckBoxX();
            this.lblListeningPortOrLDC = new DevComponents.DotNetBar.LabelX();
            this.pictureBoxExcludeFromBelmeZo = new PictureBox();
            this.comboExcludeFromMonitor = new ComboBoxEx();
            this.comboExcludeFromMonitorYes = new DevComponents.Editors.ComboItem();
            this.comboExcludeFromMonitorNo = new DevComponents.Editors.ComboItem();
            this.comboExcludeFromMonitorInherit = new DevComponents.Editors.ComboItem();
            this.lblExcludeFromMonitor = new DevComponents.DotNetBar.LabelX();
            this.cbExcludeFromMonitor = new CheckBoxX();
            this.cbKeepConnected = new CheckBoxX();
            this.lblKeepConnected = new DevComponents.DotNetBar.LabelX();
            this.comboKeepConnected = new ComboBoxEx();
            this.comboAutoConnectYes = new DevComponents.Editors.ComboItem();
            this.comboAutoConnectNo = new DevComponents.Editors.ComboItem();
            this.comboAutoConnectInherit = new DevComponents.Editors.ComboItem();
            this.pictureBoxKeepConnected = new PictureBox();
            this.lblDescription = new DevComponents.DotNetBar.LabelX();
            this.cbDescription = new CheckBoxX();
            this.txtDescription = new TextBoxX();
            this.panelWindowsConnections = new Panel();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.toolTipLDCInfo = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvConnections)).BeginInit();
            this.panel1.SuspendLayout();
            this.tblProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLDCInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludeFromBelmeZo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxKeepConnected)).BeginInit();
            this.panelWindowsConnections.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(16, 11);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(92, 23);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Full Name:";
            // 
            // txtFullName
            // 
            this.txtFullName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtFullName.BackColor = System.Drawing.Color.White;
            this.txtFullName.Border.Class = "TextBoxBorder";
            this.txtFullName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFullName.DisabledBackColor = System.Drawing.Color.White;
            this.txtFullName.Enabled = false;
            this.txtFullName.ForeColor = System.Drawing.Color.Black;
            this.txtFullName.Location = new System.Drawing.Point(143, 14);
            this.txtFullName.Name = "txtFullName";
            this.txtFullName.ReadOnly = true;
            this.txtFullName.Size = new System.Drawing.Size(838, 20);
            this.txtFullName.TabIndex = 0;
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(16, 43);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(92, 23);
            this.labelX2.TabIndex = 0;
            this.labelX2.Text = "NetBIOS Name:";
            // 
            // txtNetBIOSName
            // 
            this.txtNetBIOSName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtNetBIOSName.BackColor = System.Drawing.Color.White;
            this.txtNetBIOSName.Border.Class = "TextBoxBorder";
            this.txtNetBIOSName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNetBIOSName.DisabledBackColor = System.Drawing.Color.White;
            this.txtNetBIOSName.Enabled = false;
            this.txtNetBIOSName.ForeColor = System.Drawing.Color.Black;
            this.txtNetBIOSName.Location = new System.Drawing.Point(143, 43);
            this.txtNetBIOSName.Name = "txtNetBIOSName";
            this.txtNetBIOSName.ReadOnly = true;
            this.txtNetBIOSName.Size = new System.Drawing.Size(838, 20);
            this.txtNetBIOSName.TabIndex = 1;
            // 
            // labelXDomain
            // 
            this.labelXDomain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelXDomain.Location = new System.Drawing.Point(16, 73);
            this.labelXDomain.Margin = new Padding(2);
            this.labelXDomain.Name = "labelXDomain";
            this.labelXDomain.Size = new System.Drawing.Size(69, 23);
            this.labelXDomain.TabIndex = 0;
            this.labelXDomain.Text = "Domain:";
            // 
            // txtDomain
            // 
            this.txtDomain.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtDomain.BackColor = System.Drawing.Color.White;
            this.txtDomain.Border.Class = "TextBoxBorder";
            this.txtDomain.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtDomain.DisabledBackColor = System.Drawing.Color.White;
            this.txtDomain.Enabled = false;
            this.txtDomain.ForeColor = System.Drawing.Color.Black;
            this.txtDomain.Location = new System.Drawing.Point(143, 73);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.ReadOnly = true;
            this.txtDomain.Size = new System.Drawing.Size(838, 20);
            this.txtDomain.TabIndex = 2;
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(16, 13);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(117, 23);
            this.labelX4.TabIndex = 6;
            this.labelX4.Text = "Connected Consoles:";
            // 
            // btnRefreshNow
            // 
            this.btnRefreshNow.AccessibleRole = AccessibleRole.PushButton;
            this.btnRefreshNow.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRefreshNow.Location = new System.Drawing.Point(154, 13);
            this.btnRefreshNow.Name = "btnRefreshNow";
            this.btnRefreshNow.Size = new System.Drawing.Size(94, 23);
            this.btnRefreshNow.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRefreshNow.TabIndex = 9;
            this.btnRefreshNow.Text = "&Refresh Now";
            this.btnRefreshNow.Click += new EventHandler(this.btnRefreshNow_Click);
            // 
            // dgvConnections
            // 
            this.dgvConnections.AllowUserToAddRows = false;
            this.dgvConnections.AllowUserToDeleteRows = false;
            this.dgvConnections.AllowUserToOrderColumns = true;
            this.dgvConnections.AllowUserToResizeRows = false;
            this.dgvConnections.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.dgvConnections.BackgroundColor = System.Drawing.Color.White;
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            columnHeadersStyle.ForeColor = System.Drawing.Color.Black;
            columnHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = System.Drawing.Color.Black;
            columnHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.dgvConnections.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this.dgvConnections.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvConnections.Columns.AddRange(new DataGridViewColumn[] {
            this.Agent,
            this.User,
            this.ConnectedFrom});
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.Color.White;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = System.Drawing.Color.Black;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.dgvConnections.DefaultCellStyle = defaultCellStyle;
            this.dgvConnections.EnableHeadersVisualStyles = false;
            this.dgvConnections.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.dgvConnections.Location = new System.Drawing.Point(16, 42);
            this.dgvConnections.Name = "dgvConnections";
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            rowHeadersStyle.ForeColor = System.Drawing.Color.Black;
            rowHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = System.Drawing.Color.Black;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.dgvConnections.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.dgvConnections.RowHeadersVisible = false;
            this.dgvConnections.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvConnections.Size = new System.Drawing.Size(965, 279);
            this.dgvConnections.TabIndex = 10;
            // 
            // Agent
            // 
            this.Agent.DataPropertyName = "Agent";
            this.Agent.HeaderText = "Agent";
            this.Agent.Name = "Agent";
            this.Agent.ReadOnly = true;
            this.Agent.Width = 150;
            // 
            // User
            // 
            this.User.DataPropertyName = "User";
            this.User.HeaderText = "User";
            this.User.Name = "User";
            this.User.ReadOnly = true;
            this.User.Width = 150;
            // 
            // ConnectedFrom
            // 
            this.ConnectedFrom.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ConnectedFrom.DataPropertyName = "ConnectedFrom";
            this.ConnectedFrom.HeaderText = "Connected From";
            this.ConnectedFrom.Name = "ConnectedFrom";
            this.ConnectedFrom.ReadOnly = true;
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(280, 9);
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(62, 28);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.waitControl.TabIndex = 49;
            this.waitControl.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.cmbSite);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.labelX1);
            this.panel1.Controls.Add(this.txtFullName);
            this.panel1.Controls.Add(this.tblProperties);
            this.panel1.Controls.Add(this.labelX2);
            this.panel1.Controls.Add(this.txtNetBIOSName);
            this.panel1.Controls.Add(this.labelXDomain);
            this.panel1.Controls.Add(this.txtDomain);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1000, 275);
            this.panel1.TabIndex = 93;
            // 
            // cmbSite
            // 
            this.cmbSite.FormattingEnabled = true;
            this.cmbSite.Location = new System.Drawing.Point(217, 277);
            this.cmbSite.Margin = new Padding(2);
            this.cmbSite.Name = "cmbSite";
            this.cmbSite.Size = new System.Drawing.Size(251, 21);
            this.cmbSite.TabIndex = 94;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 284);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 93;
            this.label1.Text = "Site";
            // 
            // tblProperties
            // 
            this.tblProperties.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tblProperties.BackColor = System.Drawing.Color.Transparent;
            this.tblProperties.ColumnCount = 6;
            this.tblProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
            this.tblProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tblProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 176F));
            this.tblProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 256F));
            this.tblProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tblProperties.Controls.Add(this.pictureBoxLDCInfo, 4, 0);
            this.tblProperties.Controls.Add(this.splitContainer1, 3, 0);
            this.tblProperties.Controls.Add(this.cbListeningPortOrLDC, 1, 0);
            this.tblProperties.Controls.Add(this.lblListeningPortOrLDC, 2, 0);
            this.tblProperties.Controls.Add(this.pictureBoxExcludeFromBelmeZo, 4, 4);
            this.tblProperties.Controls.Add(this.comboExcludeFromMonitor, 3, 4);
            this.tblProperties.Controls.Add(this.lblExcludeFromMonitor, 2, 4);
            this.tblProperties.Controls.Add(this.cbExcludeFromMonitor, 1, 4);
            this.tblProperties.Controls.Add(this.cbKeepConnected, 1, 1);
            this.tblProperties.Controls.Add(this.lblKeepConnected, 2, 1);
            this.tblProperties.Controls.Add(this.comboKeepConnected, 3, 1);
            this.tblProperties.Controls.Add(this.pictureBoxKeepConnected, 4, 1);
            this.tblProperties.Controls.Add(this.lblDescription, 2, 2);
            this.tblProperties.Controls.Add(this.cbDescription, 1, 2);
            this.tblProperties.Controls.Add(this.txtDescription, 2, 3);
            this.tblProperties.Location = new System.Drawing.Point(2, 101);
            this.tblProperties.Margin = new Padding(2);
            this.tblProperties.Name = "tblProperties";
            this.tblProperties.RowCount = 5;
            this.tblProperties.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tblProperties.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tblProperties.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tblProperties.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblProperties.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tblProperties.Size = new System.Drawing.Size(1000, 163);
            this.tblProperties.TabIndex = 92;
            // 
            // pictureBoxLDCInfo
            // 
            this.pictureBoxLDCInfo.Dock = DockStyle.Left;
            this.pictureBoxLDCInfo.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBoxLDCInfo.Location = new System.Drawing.Point(469, 2);
            this.pictureBoxLDCInfo.Margin = new Padding(2);
            this.pictureBoxLDCInfo.Name = "pictureBoxLDCInfo";
            this.pictureBoxLDCInfo.Size = new System.Drawing.Size(17, 21);
            this.pictureBoxLDCInfo.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxLDCInfo.TabIndex = 78;
            this.pictureBoxLDCInfo.TabStop = false;
            this.pictureBoxLDCInfo.Visible = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(213, 2);
            this.splitContainer1.Margin = new Padding(2);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.numPort);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.comboBoxLDCs);
            this.splitContainer1.Size = new System.Drawing.Size(250, 21);
            this.splitContainer1.SplitterDistance = 25;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 50;
            // 
            // numPort
            // 
            this.numPort.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numPort.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numPort.Dock = DockStyle.Top;
            this.numPort.Location = new System.Drawing.Point(0, 0);
            this.numPort.Margin = new Padding(2);
            this.numPort.MaxValue = 65535;
            this.numPort.MinValue = 1025;
            this.numPort.Name = "numPort";
            this.numPort.ShowUpDown = true;
            this.numPort.Size = new System.Drawing.Size(250, 20);
            this.numPort.TabIndex = 4;
            this.numPort.Value = 40705;
            // 
            // comboBoxLDCs
            // 
            this.comboBoxLDCs.DisplayMember = "Text";
            this.comboBoxLDCs.Dock = DockStyle.Fill;
            this.comboBoxLDCs.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBoxLDCs.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxLDCs.ForeColor = System.Drawing.Color.Black;
            this.comboBoxLDCs.FormattingEnabled = true;
            this.comboBoxLDCs.ItemHeight = 14;
            this.comboBoxLDCs.Items.AddRange(new object[] {
            this.comboItemLDCYes,
            this.comboItemLDCNo,
            this.comboItemLDCInherit});
            this.comboBoxLDCs.Location = new System.Drawing.Point(0, 0);
            this.comboBoxLDCs.Margin = new Padding(2);
            this.comboBoxLDCs.Name = "comboBoxLDCs";
            this.comboBoxLDCs.Size = new System.Drawing.Size(250, 20);
            this.comboBoxLDCs.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboBoxLDCs.TabIndex = 7;
            // 
            // comboItemLDCYes
            // 
            this.comboItemLDCYes.Text = "Yes";
            // 
            // comboItemLDCNo
            // 
            this.comboItemLDCNo.Text = "No";
            // 
            // comboItemLDCInherit
            // 
            this.comboItemLDCInherit.Text = "Inherit";
            // 
            // cbListeningPortOrLDC
            // 
            this.cbListeningPortOrLDC.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbListeningPortOrLDC.Dock = DockStyle.Fill;
            this.cbListeningPortOrLDC.FocusCuesEnabled = false;
            this.cbListeningPortOrLDC.Location = new System.Drawing.Point(17, 2);
            this.cbListeningPortOrLDC.Margin = new Padding(2);
            this.cbListeningPortOrLDC.Name = "cbListeningPortOrLDC";
            this.cbListeningPortOrLDC.Size = new System.Drawing.Size(16, 21);
            this.cbListeningPortOrLDC.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbListeningPortOrLDC.TabIndex = 2;
            this.cbListeningPortOrLDC.CheckedChanged += new EventHandler(this.cbCheckedChange);
            // 
            // lblListeningPortOrLDC
            // 
            this.lblListeningPortOrLDC.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblListeningPortOrLDC.Dock = DockStyle.Fill;
            this.lblListeningPortOrLDC.Location = new System.Drawing.Point(37, 2);
            this.lblListeningPortOrLDC.Margin = new Padding(2);
            this.lblListeningPortOrLDC.Name = "lblListeningPortOrLDC";
            this.lblListeningPortOrLDC.Size = new System.Drawing.Size(172, 21);
            this.lblListeningPortOrLDC.TabIndex = 3;
            this.lblListeningPortOrLDC.Text = "Listening Port";
            this.lblListeningPortOrLDC.Click += new EventHandler(this.lblListeningPortOrLDC_Click);
            // 
            // pictureBoxExcludeFromBelmeZo
            // 
            this.pictureBoxExcludeFromBelmeZo.Dock = DockStyle.Left;
            this.pictureBoxExcludeFromBelmeZo.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBoxExcludeFromBelmeZo.Location = new System.Drawing.Point(470, 141);
            this.pictureBoxExcludeFromBelmeZo.Name = "pictureBoxExcludeFromBelmeZo";
            this.pictureBoxExcludeFromBelmeZo.Size = new System.Drawing.Size(17, 19);
            this.pictureBoxExcludeFromBelmeZo.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxExcludeFromBelmeZo.TabIndex = 79;
            this.pictureBoxExcludeFromBelmeZo.TabStop = false;
            // 
            // comboExcludeFromMonitor
            // 
            this.comboExcludeFromMonitor.DisplayMember = "Text";
            this.comboExcludeFromMonitor.Dock = DockStyle.Fill;
            this.comboExcludeFromMonitor.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboExcludeFromMonitor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboExcludeFromMonitor.ForeColor = System.Drawing.Color.Black;
            this.comboExcludeFromMonitor.FormattingEnabled = true;
            this.comboExcludeFromMonitor.ItemHeight = 14;
            this.comboExcludeFromMonitor.Items.AddRange(new object[] {
            this.comboExcludeFromMonitorYes,
            this.comboExcludeFromMonitorNo,
            this.comboExcludeFromMonitorInherit});
            this.comboExcludeFromMonitor.Location = new System.Drawing.Point(214, 141);
            this.comboExcludeFromMonitor.Name = "comboExcludeFromMonitor";
            this.comboExcludeFromMonitor.Size = new System.Drawing.Size(250, 20);
            this.comboExcludeFromMonitor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboExcludeFromMonitor.TabIndex = 89;
            // 
            // comboExcludeFromMonitorYes
            // 
            this.comboExcludeFromMonitorYes.Text = "Yes";
            // 
            // comboExcludeFromMonitorNo
            // 
            this.comboExcludeFromMonitorNo.Text = "No";
            // 
            // comboExcludeFromMonitorInherit
            // 
            this.comboExcludeFromMonitorInherit.Text = "Inherit";
            // 
            // lblExcludeFromMonitor
            // 
            this.lblExcludeFromMonitor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblExcludeFromMonitor.Dock = DockStyle.Fill;
            this.lblExcludeFromMonitor.Location = new System.Drawing.Point(38, 141);
            this.lblExcludeFromMonitor.Name = "lblExcludeFromMonitor";
            this.lblExcludeFromMonitor.Size = new System.Drawing.Size(170, 19);
            this.lblExcludeFromMonitor.TabIndex = 90;
            this.lblExcludeFromMonitor.Text = "Exclude from ZalriVio Monitor";
            this.lblExcludeFromMonitor.Click += new EventHandler(this.lblExcludeFromMonitor_Click);
            // 
            // cbExcludeFromMonitor
            // 
            this.cbExcludeFromMonitor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbExcludeFromMonitor.Dock = DockStyle.Fill;
            this.cbExcludeFromMonitor.FocusCuesEnabled = false;
            this.cbExcludeFromMonitor.Location = new System.Drawing.Point(18, 141);
            this.cbExcludeFromMonitor.Name = "cbExcludeFromMonitor";
            this.cbExcludeFromMonitor.Size = new System.Drawing.Size(14, 19);
            this.cbExcludeFromMonitor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbExcludeFromMonitor.TabIndex = 91;
            this.cbExcludeFromMonitor.CheckedChanged += new EventHandler(this.cbExcludeFromMonitorCheckedChange);
            // 
            // cbKeepConnected
            // 
            this.cbKeepConnected.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbKeepConnected.Dock = DockStyle.Fill;
            this.cbKeepConnected.FocusCuesEnabled = false;
            this.cbKeepConnected.Location = new System.Drawing.Point(17, 27);
            this.cbKeepConnected.Margin = new Padding(2);
            this.cbKeepConnected.Name = "cbKeepConnected";
            this.cbKeepConnected.Size = new System.Drawing.Size(16, 21);
            this.cbKeepConnected.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbKeepConnected.TabIndex = 2;
            this.cbKeepConnected.CheckedChanged += new EventHandler(this.cbKeepConnectedNoChanged);
            // 
            // lblKeepConnected
            // 
            this.lblKeepConnected.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblKeepConnected.Dock = DockStyle.Fill;
            this.lblKeepConnected.Location = new System.Drawing.Point(37, 27);
            this.lblKeepConnected.Margin = new Padding(2);
            this.lblKeepConnected.Name = "lblKeepConnected";
            this.lblKeepConnected.Size = new System.Drawing.Size(172, 21);
            this.lblKeepConnected.TabIndex = 5;
            this.lblKeepConnected.Text = "Keep Connected";
            this.lblKeepConnected.Click += new EventHandler(this.lblKeepConnected_Click);
            // 
            // comboKeepConnected
            // 
            this.comboKeepConnected.DisplayMember = "Text";
            this.comboKeepConnected.Dock = DockStyle.Fill;
            this.comboKeepConnected.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboKeepConnected.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboKeepConnected.ForeColor = System.Drawing.Color.Black;
            this.comboKeepConnected.FormattingEnabled = true;
            this.comboKeepConnected.ItemHeight = 14;
            this.comboKeepConnected.Items.AddRange(new object[] {
            this.comboAutoConnectYes,
            this.comboAutoConnectNo,
            this.comboAutoConnectInherit});
            this.comboKeepConnected.Location = new System.Drawing.Point(213, 27);
            this.comboKeepConnected.Margin = new Padding(2);
            this.comboKeepConnected.Name = "comboKeepConnected";
            this.comboKeepConnected.Size = new System.Drawing.Size(252, 20);
            this.comboKeepConnected.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboKeepConnected.TabIndex = 6;
            // 
            // comboAutoConnectYes
            // 
            this.comboAutoConnectYes.Text = "Yes";
            // 
            // comboAutoConnectNo
            // 
            this.comboAutoConnectNo.Text = "No";
            // 
            // comboAutoConnectInherit
            // 
            this.comboAutoConnectInherit.Text = "Inherit";
            // 
            // pictureBoxKeepConnected
            // 
            this.pictureBoxKeepConnected.Dock = DockStyle.Left;
            this.pictureBoxKeepConnected.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBoxKeepConnected.Location = new System.Drawing.Point(469, 27);
            this.pictureBoxKeepConnected.Margin = new Padding(2);
            this.pictureBoxKeepConnected.Name = "pictureBoxKeepConnected";
            this.pictureBoxKeepConnected.Size = new System.Drawing.Size(17, 21);
            this.pictureBoxKeepConnected.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxKeepConnected.TabIndex = 77;
            this.pictureBoxKeepConnected.TabStop = false;
            // 
            // lblDescription
            // 
            this.lblDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDescription.Dock = DockStyle.Fill;
            this.lblDescription.Location = new System.Drawing.Point(37, 52);
            this.lblDescription.Margin = new Padding(2);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(172, 21);
            this.lblDescription.TabIndex = 7;
            this.lblDescription.Text = "Description";
            this.lblDescription.Click += new EventHandler(this.lblDescription_Click);
            // 
            // cbDescription
            // 
            this.cbDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbDescription.Dock = DockStyle.Fill;
            this.cbDescription.FocusCuesEnabled = false;
            this.cbDescription.Location = new System.Drawing.Point(18, 53);
            this.cbDescription.Name = "cbDescription";
            this.cbDescription.Size = new System.Drawing.Size(14, 19);
            this.cbDescription.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbDescription.TabIndex = 2;
            this.cbDescription.CheckedChanged += new EventHandler(this.cbDescriptionCheckedChange);
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = System.Drawing.Color.White;
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tblProperties.SetColumnSpan(this.txtDescription, 3);
            this.txtDescription.DisabledBackColor = System.Drawing.Color.White;
            this.txtDescription.Dock = DockStyle.Fill;
            this.txtDescription.ForeColor = System.Drawing.Color.Black;
            this.txtDescription.Location = new System.Drawing.Point(38, 78);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ScrollBars = ScrollBars.Both;
            this.txtDescription.Size = new System.Drawing.Size(939, 57);
            this.txtDescription.TabIndex = 8;
            // 
            // panelWindowsConnections
            // 
            this.panelWindowsConnections.BackColor = System.Drawing.Color.Transparent;
            this.panelWindowsConnections.Controls.Add(this.labelX4);
            this.panelWindowsConnections.Controls.Add(this.btnRefreshNow);
            this.panelWindowsConnections.Controls.Add(this.dgvConnections);
            this.panelWindowsConnections.Controls.Add(this.waitControl);
            this.panelWindowsConnections.Dock = DockStyle.Fill;
            this.panelWindowsConnections.Location = new System.Drawing.Point(0, 275);
            this.panelWindowsConnections.Name = "panel2";
            this.panelWindowsConnections.Size = new System.Drawing.Size(1000, 350);
            this.panelWindowsConnections.TabIndex = 94;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Agent";
            this.dataGridViewTextBoxColumn1.HeaderText = "Agent";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "User";
            this.dataGridViewTextBoxColumn2.HeaderText = "User";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 150;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "ConnectedFrom";
            this.dataGridViewTextBoxColumn3.HeaderText = "Connected From";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // ucComputersProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelWindowsConnections);
            this.Controls.Add(this.panel1);
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Name = "ucComputersProperties";
            this.Size = new System.Drawing.Size(1000, 625);
            ((System.ComponentModel.ISupportInitialize)(this.dgvConnections)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tblProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLDCInfo)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludeFromBelmeZo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxKeepConnected)).EndInit();
            this.panelWindowsConnections.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
