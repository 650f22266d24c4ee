/*
 * Provides one row of severity-notification settings: a label naming an entity type and a
 * drop-down whose first entry is "No alert", followed by each eRecordSeverityLevel except None.
 * Setting eEntityType updates the label. Init selects the entry matching stored settings.
 * GetSettings builds settings back from the label, the selected level (-1 for "No alert") and the
 * entity type. Changing the selection or clicking the label raises SeveritySettingsChanged with
 * the entity type and the level.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace paConsole.UI.Settings
{
    /// <summary>
    /// Pairs display text with an arbitrary value for a ComboBox entry.
    /// </summary>
    public class MyComboboxItem
    {
        private string _Text;
        private object _Value;

        public string Text
        {
            get
            {
                return this._Text;
            }
            set
            {
                this._Text = value;
            }
        }

        public object Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
            }
        }

        /// <summary>
        /// A ComboBox with no DisplayMember shows ToString(), so this makes the drop-down display
        /// Text.
        /// </summary>
        public override string ToString()
        {
            return this.Text;
        }
    }
    /// <summary>
    /// Payload of SeveritySettingsChanged: the row's entity type and its level as an int, -1
    /// meaning no alert.
    /// </summary>
    public class SeveritySettingsChangedEventArgs : EventArgs
    {
        public eEntityType eEntityType { get; set; }
        private int _notificationLevel;
        public int notificationLevel
        {
            get
            {
                return this._notificationLevel;
            }
            set
            {
                this._notificationLevel = value;
            }
        }
    }

    public class ucSeveritySettings : UserControl
    {
        private eEntityType _eEntityType;
        private System.ComponentModel.IContainer components;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblSettings;
        private System.Windows.Forms.ComboBox comboNotificationLevel;

        public ucSeveritySettings()
        {
            InitializeComponent();
            // InitCombo needs the combo box that InitializeComponent creates, and it runs before
            // any handler can subscribe, so its initial selection raises no
            // SeveritySettingsChanged.
            InitCombo();
        }

        private void InitCombo()
        {
            try
            {
                // The "No alert" entry holds a boxed int -1 rather than an enum value, so readers
                // detect it by its Text before casting Value to the enum.
                comboNotificationLevel.Items.Add(new MyComboboxItem { Text = "No alert", Value = -1 });
                foreach (CalnoRix.Common.eRecordSeverityLevel oLevel in Enum.GetValues(typeof(CalnoRix.Common.eRecordSeverityLevel)))
                {
                    // None is never offered, so it can only be reached through the "No alert"
                    // entry.
                    if (oLevel == CalnoRix.Common.eRecordSeverityLevel.None) continue;
                    MyComboboxItem oItem = new MyComboboxItem { Text = SeverityLevelCounter.GetRecordSeverityLevelStr(oLevel), Value = oLevel };
                    comboNotificationLevel.Items.Add(oItem);
                }
                // Index 0 is "No alert", the starting selection.
                comboNotificationLevel.SelectedIndex = 0;
            }
            catch (Exception e)
            {
                // A failure is only traced, so the list may be left partly filled.
                Trace.WriteLine("Error during InitCombo in ucSeveritySettings." + sxDebug.GetRecursiveException(e));
            }
        }

        /// <summary>
        /// Returns the label caption, which is also the Name that GetSettings writes.
        /// </summary>
        public string sSeveritySettingsName
        {
            get { return lblSettings.Text; }
        }

        public eEntityType eEntityType
        {
            get { return _eEntityType; }
            set
            {
                _eEntityType = value;
                // The caption is refreshed on every assignment, so set this before reading
                // sSeveritySettingsName or calling GetSettings.
                lblSettings.Text = GetEntityCaption();
            }
        }

        private string GetEntityCaption()
        {
            switch (_eEntityType)
            {
                case eEntityType.Machine: return "Machines";
                case eEntityType.VDisk: return "Virtual Disks";
                case eEntityType.ProcessGroup: return "Applications";
                case eEntityType.LogicalDisk: return "Logical Disks";
                case eEntityType.FsLogixDisk: return "FSLogix Disks";
                // Types without a fixed caption use their schema table name.
                default: return ZalriVioSchema.EntityTypeToTableName(_eEntityType);
            }
        }

        /// <summary>
        /// Uses the same mapping as GetSettings, but returns 0 instead of -1 when an exception
        /// occurs.
        /// </summary>
        public int NotificationStressLevel
        {
            get
            {
                try
                {
                    MyComboboxItem oItem = comboNotificationLevel.SelectedItem as MyComboboxItem;
                    int nNotificationStressLevel = -1;
                    if (oItem == null || oItem.Value == null || oItem.Text == "No alert")
                    {
                        nNotificationStressLevel = -1;
                    }
                    else
                    {
                        // Unboxes the enum and takes its numeric value; a level whose enum value
                        // is 3 yields 3.
                        nNotificationStressLevel = (int)(CalnoRix.Common.eRecordSeverityLevel)oItem.Value;
                    }
                    return nNotificationStressLevel;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error during GetSettings in ucSeveritySettings." + sxDebug.GetRecursiveException(e));
                    return 0;
                }
            }
        }

        public event EventHandler<SeveritySettingsChangedEventArgs> SeveritySettingsChanged;

        private void TriggerSettingsChanged()
        {
            // GetSettings is only called when someone is subscribed.
            if (SeveritySettingsChanged != null)
            {
                RecordSeverityNotificationSettings setting = GetSettings();
                SeveritySettingsChanged(this, new SeveritySettingsChangedEventArgs { eEntityType = this.eEntityType, notificationLevel = setting.NotificationStressLevel });
            }
        }

        public RecordSeverityNotificationSettings GetSettings()
        {
            try
            {
                MyComboboxItem oItem = comboNotificationLevel.SelectedItem as MyComboboxItem;
                int nNotificationStressLevel = -1;
                if (oItem == null || oItem.Value == null || oItem.Text == "No alert")
                {
                    nNotificationStressLevel = -1;
                }
                else
                {
                    nNotificationStressLevel = (int)(CalnoRix.Common.eRecordSeverityLevel)oItem.Value;
                }

                // RecordCode is the numeric value of the entity type widened to long, and Name is
                // the current label text.
                return new RecordSeverityNotificationSettings
                {
                    Name = lblSettings.Text,
                    NotificationStressLevel = nNotificationStressLevel,
                    RecordCode = (long)_eEntityType,
                };
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during GetSettings in ucSeveritySettings." + sxDebug.GetRecursiveException(e));
                return null;
            }
        }

        /// <summary>
        /// A null item leaves the current selection unchanged. Otherwise the stored int is cast to
        /// the enum and the matching entry is selected. If the index actually changes,
        /// SelectedIndexChanged fires and subscribers are notified.
        /// </summary>
        public void Init(RecordSeverityNotificationSettings item)
        {
            try
            {
                if (item == null) return;
                CalnoRix.Common.eRecordSeverityLevel level = (CalnoRix.Common.eRecordSeverityLevel)item.NotificationStressLevel;
                int selectedIndex = GetIndexFromSeverityLevel(level);
                comboNotificationLevel.SelectedIndex = selectedIndex;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during Init in ucSeveritySettings." + sxDebug.GetRecursiveException(e));
            }
        }

        /// <summary>
        /// Walks the items in order and returns the position of the first entry whose value equals
        /// the level. If none match, it returns 0, the "No alert" entry.
        /// </summary>
        private int GetIndexFromSeverityLevel(CalnoRix.Common.eRecordSeverityLevel eNotificationStressLevel)
        {
            int i = 0;
            foreach (var item in comboNotificationLevel.Items)
            {
                MyComboboxItem intItem = item as MyComboboxItem;
                // The null check is a reference comparison on the boxed value, done before the
                // cast.
                if (intItem != null && intItem.Value != (object)null && eNotificationStressLevel == (CalnoRix.Common.eRecordSeverityLevel)intItem.Value)
                {
                    return i;
                }
                i++;
            }
            return 0;
        }

        private void comboNotificationLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            TriggerSettingsChanged();
        }

        private void lblSettings_Click(object sender, EventArgs e)
        {
            // Clicking the label resends the current, unchanged selection to subscribers.
            TriggerSettingsChanged();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.lblSettings = new DevComponents.DotNetBar.LabelX();
            this.comboNotificationLevel = new System.Windows.Forms.ComboBox();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.transparentTableLayoutPanel1.Controls.Add(this.lblSettings, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.comboNotificationLevel, 2, 0);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(323, 28);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // lblSettings
            // 
            this.lblSettings.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSettings.Location = new System.Drawing.Point(3, 3);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new System.Drawing.Size(104, 22);
            this.lblSettings.TabIndex = 11;
            this.lblSettings.Text = "labelX1";
            // 
            // comboNotificationLevel
            // 
            this.comboNotificationLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboNotificationLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNotificationLevel.FormattingEnabled = true;
            this.comboNotificationLevel.Location = new System.Drawing.Point(121, 3);
            this.comboNotificationLevel.Name = "comboNotificationLevel";
            this.comboNotificationLevel.Size = new System.Drawing.Size(188, 21);
            this.comboNotificationLevel.TabIndex = 12;
            this.comboNotificationLevel.SelectedIndexChanged += new System.EventHandler(this.comboNotificationLevel_SelectedIndexChanged);
            // 
            // ucSeveritySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Name = "ucSeveritySettings";
            this.Size = new System.Drawing.Size(323, 28);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
