/*
 * Lets the user pick an incident trigger type from an icon list and writes the choice into a
 * shared trigger item. Init stores the item and resets two of its flags, then InitListOfIncidents
 * fills the list view. Each list entry's Tag holds an IncidentComboItem with the type and its
 * description. The builder then selects the entry that matches the item's current type and shows
 * that entry's description. Later selection changes write the chosen type back to the item and
 * retarget its config element's table. Double-clicking an entry raises ItemClicked. Init must run
 * before the list is used, because the selection handler reads _triggerItem without a null check.
 */
using System;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.Controls.Transparent;
using UserControl = System.Windows.Forms.UserControl;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public class ucSelectTriggerType : UserControl
    {
        /// <summary>
        /// Trigger item supplied by Init and changed in place, both by Init and by the selection
        /// handler, so the caller sees the user's choice without a return value.
        /// </summary>
        private IncidentTriggerManageItem _triggerItem;
        /// <summary>
        /// Raised only when the user double-clicks on an actual entry, not on empty space in the
        /// list.
        /// </summary>
        public event EventHandler ItemClicked;

        /// <summary>
        /// Holds the image list, layout panel and style manager created in InitializeComponent so
        /// that Dispose can release them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PanelEx panelEx1;
        private ListView listView1;
        private ImageList imageList1;
        private PanelEx pnlDescription;
        private LabelX lblDescription;
        private TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private StyleManagerAmbient styleManagerAmbient1;

        public ucSelectTriggerType()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises ItemClicked only when a handler is attached; with no subscribers the double-click
        /// does nothing.
        /// </summary>
        private void OnListItemClicked()
        {
            if (ItemClicked != null)
                ItemClicked(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Clears IsAdvanced and IsService before the list is built, so these flags are false
        /// whichever entry ends up selected.
        /// </summary>
        public void Init(IncidentTriggerManageItem triggerItem, bool isConsoleInCuForVirtualServersMode)
        {
            _triggerItem = triggerItem;
            _triggerItem.IsAdvanced = false;
            _triggerItem.IsService = false;

            InitListOfIncidents(isConsoleInCuForVirtualServersMode);
        }

        /// <summary>
        /// Items are rebuilt from scratch on every call. Each item's Name is set to the enum's
        /// string form, which lets the selection step below find the entry with Items[key]. Image
        /// indices come from eTriggerImageIndex and are converted to positions in imageList1.
        /// </summary>
        private void InitListOfIncidents(bool isConsoleInCuForVirtualServersMode)
        {
            listView1.Items.Clear();
            string stressLevelDescription = GetStressLevelDescription(isConsoleInCuForVirtualServersMode);

            // A single entry keyed FolderStress stands for every stress incident type; its
            // description depends on the mode.
            IncidentComboItem incidentType = new IncidentComboItem(eIncidentType.FolderStress, stressLevelDescription);
            ListViewItem listItem = new ListViewItem("Stress Level", 0);
            listItem.Name = eIncidentType.FolderStress.ToString();
            listItem.Tag = incidentType;
            listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.RecordStress);
            listView1.Items.Add(listItem);

            incidentType = new IncidentComboItem(eIncidentType.EventEntryRecieved, 
               "Captures entries recorded in the operating system event logs of your managed machines. Select this trigger in order to record Windows event log entries for later analysis or troubleshooting.");
            listItem = new ListViewItem("Windows Event", 0);
            listItem.Name = eIncidentType.EventEntryRecieved.ToString();
            listItem.Tag = incidentType;
            listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.EventEntryRecieved);
            listView1.Items.Add(listItem);

            incidentType = new IncidentComboItem(eIncidentType.ComputerDown, 
                "This trigger is activated when a machine monitored by ZalriVio becomes unavailable, for any reason. Note: incidents of this type are only recorded by ZalriVio Monitor, because continuous monitoring is required in order to detect a “Machine Down” event and ZalriVio Console is not intended for continuous monitoring.");
            listItem = new ListViewItem("Machine Down", 0);
            listItem.Name = eIncidentType.ComputerDown.ToString();
            listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.ComputerDown);
            listItem.Tag = incidentType;
            listView1.Items.Add(listItem);

            incidentType = new IncidentComboItem(eIncidentType.ProcessStarted, 
                "This trigger is activated when a process matching a defined set of criteria is started on any of the managed machines.");
            listItem = new ListViewItem("Process Started", 0);
            listItem.Name = eIncidentType.ProcessStarted.ToString();
            listItem.Tag = incidentType;
            listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.ProcessStarted);
            listView1.Items.Add(listItem);
                

            incidentType = new IncidentComboItem(eIncidentType.ProcessExited, 
                "This trigger is activated when a process matching a defined set of criteria is terminated on any of the managed machines.");
            listItem = new ListViewItem("Process Ended", 0);
            listItem.Name = eIncidentType.ProcessExited.ToString();
            listItem.Tag = incidentType;
            listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.ProcessExited);
            listView1.Items.Add(listItem);

            // The three user and session entries are added only outside virtual-servers mode. In
            // that mode a trigger of those types finds no matching entry below.
            if (!isConsoleInCuForVirtualServersMode)
            {
                incidentType = new IncidentComboItem(eIncidentType.UserLoggedOn, 
                    "This trigger is activated when a user logs on to one of your managed machines.");
                listItem = new ListViewItem("User Logged On", 0);
                listItem.Name = eIncidentType.UserLoggedOn.ToString();
                listItem.Tag = incidentType;
                listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.UserLoggedOn);
                listView1.Items.Add(listItem);
                    

                incidentType = new IncidentComboItem(eIncidentType.UserLoggedOff, 
                    "This trigger is activated when a user logs off from one of your managed machines, or when an established user session is terminated.");
                listItem = new ListViewItem("User Logged Off", 0);
                listItem.Name = eIncidentType.UserLoggedOff.ToString();
                listItem.Tag = incidentType;
                listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.UserLoggedOff);
                listView1.Items.Add(listItem);

                incidentType = new IncidentComboItem(eIncidentType.SessionStateChanged, 
                    "This trigger is activated when a user session’s state changes on one of your managed machines.\t");
                listItem = new ListViewItem("Session State Changed", 0);
                listItem.Name = eIncidentType.SessionStateChanged.ToString();
                listItem.Tag = incidentType;
                listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.SessionStateChanged);
                listView1.Items.Add(listItem);
            }

            incidentType = new IncidentComboItem(eIncidentType.Advanced, 
                "This trigger is activated when a custom set of conditions applies to a row in ZalriVio's information grid. Use this trigger type to capture a scenario which is not covered by any other trigger type.");
            listItem = new ListViewItem("Advanced", 0);
            listItem.Name = eIncidentType.Advanced.ToString();
            listItem.Tag = incidentType;
            listItem.ImageIndex = Convert.ToInt32(eTriggerImageIndex.Advanced);
            listView1.Items.Add(listItem);

            incidentType = new IncidentComboItem(eIncidentType.Scheduled, 
                "This trigger is activated by scheduled time.");
            listItem = new ListViewItem("Scheduled", 0)
            {
                Name = eIncidentType.Scheduled.ToString(),
                Tag = incidentType,
                ImageIndex = Convert.ToInt32(eTriggerImageIndex.Scheduled)
            };
            listView1.Items.Add(listItem);


            // Any type whose bits include those of Advanced is shown as the Advanced entry. So a
            // value combining Advanced with another flag still selects "Advanced".
            eIncidentType incidentTriggerType = _triggerItem.Type.HasFlag(eIncidentType.Advanced) ?
                eIncidentType.Advanced : _triggerItem.Type;

            String key = incidentTriggerType.ToString();

            // Stress types such as ComputerStress or ProcessStress are folded onto the
            // FolderStress key, because only that stress entry exists in the list.
            if (IncidentsSchema.IsStressIncident(_triggerItem.Type))
            {
                key = eIncidentType.FolderStress.ToString();
            }

            // ListView.Items[key] returns null when no item has that Name. The current type must
            // therefore map to one of the entries added above, or the next line fails.
            listItem = listView1.Items[key];
            // The icon is recomputed from the unfolded type rather than the key. For every stress
            // type the result is still RecordStress, the same icon set when the entry was built.
            listItem.ImageIndex = Convert.ToInt32(GetTriggerImageIndex(incidentTriggerType));
            // Selecting the entry can raise SelectedIndexChanged, whose handler writes this
            // entry's IncidentType into _triggerItem.Type.
            listItem.Selected = true;

            // show alert description
            incidentType = listItem.Tag as IncidentComboItem;

            // Falls back to null text only if the Tag is not an IncidentComboItem; every entry
            // built above carries one.
            lblDescription.Text = incidentType != null ? incidentType.Description : null;
        }

        /// <summary>
        /// The two returned texts differ only in whether "Sessions" appears in the list of record
        /// types, matching the entries hidden in virtual-servers mode.
        /// </summary>
        private string GetStressLevelDescription(bool isConsoleInCuForVirtualServersMode)
        {
            string descriptionResources = string.Empty;

            if (isConsoleInCuForVirtualServersMode)
            {
                descriptionResources = "(Folders, Machines, Processes and Applications).";
            }
            else
            {
                descriptionResources = "(Folders, Machines, Sessions, Processes and Applications).";
            }
            return "Captures an increase in a record’s Stress Level value. This type of trigger applies to all record types in ZalriVio " + descriptionResources + " Choose this trigger to capture all types of performance issues, such as excessive resource consumption.";
        }

        /// <summary>
        /// Maps an incident type to the icon shown for it. Only the named non-stress types get
        /// their own icon. Every stress type, ScheduledSnapshot, any unlisted value, and each case
        /// ending in break all reach RecordStress, the last through the return after the switch.
        /// </summary>
        private eTriggerImageIndex GetTriggerImageIndex(eIncidentType incidentType)
        {
            switch (incidentType)
            {
                case eIncidentType.FolderStress:
                case eIncidentType.ComputerStress:
                case eIncidentType.SessionStress:
                case eIncidentType.ProcessStress:
                case eIncidentType.AccountStress:
                case eIncidentType.ExecutableStress:
                    return eTriggerImageIndex.RecordStress;
                case eIncidentType.EventEntryRecieved:
                    return eTriggerImageIndex.EventEntryRecieved;
                case eIncidentType.ProcessStarted:
                    return eTriggerImageIndex.ProcessStarted;
                case eIncidentType.ProcessExited:
                    return eTriggerImageIndex.ProcessExited;
                case eIncidentType.UserLoggedOn:
                    return eTriggerImageIndex.UserLoggedOn;
                case eIncidentType.UserLoggedOff:
                    return eTriggerImageIndex.UserLoggedOff;
                case eIncidentType.SessionStateChanged:
                    return eTriggerImageIndex.SessionStateChanged;
                case eIncidentType.ComputerDown:
                    return eTriggerImageIndex.ComputerDown;
                case eIncidentType.Advanced:
                    return eTriggerImageIndex.Advanced;
                case eIncidentType.ScheduledSnapshot:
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
                    return eTriggerImageIndex.RecordStress;
                case eIncidentType.Scheduled:
                    return eTriggerImageIndex.Scheduled;
                case eIncidentType.AvdHostPoolStress:
                    break;
                case eIncidentType.AvdWorkspaceStress:
                    break;
                case eIncidentType.AvdApplicationGroupStress:
                    break;
                case eIncidentType.FsLogixDiskStress:
                    break;
                case eIncidentType.NetScalerSTAStress:
                    break;
                case eIncidentType.CitrixLicensingStress:
                    break;
                case eIncidentType.CitrixConnectionFailureLogStress:
                    break;
                case eIncidentType.RegistrationFailureEvent:
                    break;
                case eIncidentType.RegistrationFailureIncident:
                    break;
                case eIncidentType.Uag:
                    break;
                default:
                    return eTriggerImageIndex.RecordStress;
            }

            return eTriggerImageIndex.RecordStress;
        }

       
        /// <summary>
        /// The list also raises this event when the old item is deselected, leaving SelectedItems
        /// empty. That case returns early without changing the trigger item. MultiSelect is off, so
        /// index 0 is the only selected entry.
        /// </summary>
        private void ListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count <= 0)
                return;

            var incidentType = listView1.SelectedItems[0].Tag as IncidentComboItem;

            if (incidentType == null)
                return;

            lblDescription.Text = incidentType.Description;

            // The type is stored before the switch, so the table change below always agrees with
            // the newly stored type.
            _triggerItem.Type = incidentType.IncidentType;

            // Points the config element at the data table each type works on. FolderStress,
            // Advanced and Scheduled match no case and leave the current table name unchanged.
            switch (_triggerItem.Type)
            {
                case eIncidentType.EventEntryRecieved:
                    _triggerItem.ConfigElement.ChangeTableName("Events");
                    break;
                case eIncidentType.ProcessStarted:
                case eIncidentType.ProcessExited:
                    _triggerItem.ConfigElement.ChangeTableName("Processes");
                    break;
                case eIncidentType.UserLoggedOn:
                case eIncidentType.UserLoggedOff:
                case eIncidentType.SessionStateChanged:
                    _triggerItem.ConfigElement.ChangeTableName("Sessions");
                    break;
                case eIncidentType.ComputerDown:
                    _triggerItem.ConfigElement.ChangeTableName("Computers");
                    break;
            }
        }

        /// <summary>
        /// GetItemAt returns null for points outside any entry, so double-clicks on blank space are
        /// ignored.
        /// </summary>
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var hit = listView1.GetItemAt(e.X, e.Y);

            if (hit == null)
                return;

            OnListItemClicked();
        }

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the list view in a fixed 969-pixel middle column between two 50% columns, which
        /// centres it horizontally. The description panel is docked below it. HideSelection is off,
        /// so the chosen entry stays highlighted after focus moves elsewhere. The ten image keys
        /// fix the order of images that eTriggerImageIndex values index into.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSelectTriggerType));
            this.panelEx1 = new PanelEx();
            this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(this.components);
            this.listView1 = new ListView();
            this.imageList1 = new ImageList(this.components);
            this.pnlDescription = new PanelEx();
            this.lblDescription = new LabelX();
            this.styleManagerAmbient1 = new StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.pnlDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new Padding(10, 9, 10, 9);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(1045, 350);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 969F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Controls.Add(this.listView1, 1, 0);
            this.transparentTableLayoutPanel1.Dock = DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.transparentTableLayoutPanel1, eAmbientSettings.None);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Margin = new Padding(10, 9, 10, 9);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(1045, 350);
            this.transparentTableLayoutPanel1.TabIndex = 1;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = BorderStyle.None;
            this.listView1.Dock = DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.listView1, eAmbientSettings.None);
            this.listView1.HideSelection = false;
            this.listView1.LargeImageList = this.imageList1;
            this.listView1.Location = new System.Drawing.Point(48, 9);
            this.listView1.Margin = new Padding(10, 9, 10, 9);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(949, 332);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new EventHandler(this.ListView1_SelectedIndexChanged);
            this.listView1.MouseDoubleClick += new MouseEventHandler(this.listView1_MouseDoubleClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "stress_level_32x32.png");
            this.imageList1.Images.SetKeyName(1, "windows_event_32x32.png");
            this.imageList1.Images.SetKeyName(2, "process_started_32x32.png");
            this.imageList1.Images.SetKeyName(3, "process_ended_32x32.png");
            this.imageList1.Images.SetKeyName(4, "user_loged_on_32x32.png");
            this.imageList1.Images.SetKeyName(5, "user_loged_off_32x32.png");
            this.imageList1.Images.SetKeyName(6, "session_state_32x32.png");
            this.imageList1.Images.SetKeyName(7, "comp_down_32x32.png");
            this.imageList1.Images.SetKeyName(8, "advanced_32x32.png");
            this.imageList1.Images.SetKeyName(9, "scheduled_32x32.png");
            // 
            // pnlDescription
            // 
            this.pnlDescription.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlDescription.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.pnlDescription.Controls.Add(this.lblDescription);
            this.pnlDescription.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlDescription.Dock = DockStyle.Bottom;
            this.pnlDescription.Location = new System.Drawing.Point(0, 350);
            this.pnlDescription.Margin = new Padding(10, 9, 10, 9);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Size = new System.Drawing.Size(1045, 242);
            this.pnlDescription.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlDescription.Style.BackColor1.Color = System.Drawing.Color.White;
            this.pnlDescription.Style.Border = eBorderType.SingleLine;
            this.pnlDescription.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.pnlDescription.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.pnlDescription.Style.GradientAngle = 90;
            this.pnlDescription.TabIndex = 1;
            // 
            // lblDescription
            // 
            this.lblDescription.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblDescription.Dock = DockStyle.Bottom;
            this.lblDescription.Location = new System.Drawing.Point(0, 0);
            this.lblDescription.Margin = new Padding(10, 9, 10, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.PaddingBottom = 3;
            this.lblDescription.PaddingLeft = 3;
            this.lblDescription.PaddingRight = 3;
            this.lblDescription.PaddingTop = 3;
            this.lblDescription.Size = new System.Drawing.Size(1045, 242);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "labelX1";
            this.lblDescription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblDescription.WordWrap = true;
            // 
            // ucSelectTriggerType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(19F, 37F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.pnlDescription);
            this.Margin = new Padding(10, 9, 10, 9);
            this.MinimumSize = new System.Drawing.Size(1045, 592);
            this.Name = "ucSelectTriggerType";
            this.Size = new System.Drawing.Size(1045, 592);
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.pnlDescription.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Pairs an incident type with its description so both travel with a list entry through its
        /// Tag. This lets the selection handler read the type and the text from the entry itself.
        /// </summary>
        private class IncidentComboItem
        {
            private string _description;

            public IncidentComboItem(eIncidentType incidentType, string description)
            {
                IncidentType = incidentType;
                Description = description;
            }

            public eIncidentType IncidentType { get; set; }

            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }
        }
    }
}
