/*
 * A settings panel that shows a client's cluster template, node capacity and public DNS name,
 * checks the DNS name as it is typed, and writes the values back only when they differ from what
 * was loaded. Init must run before Save. Init records the original values from the client config
 * and fills the controls. Save compares the current control values with those originals and, if
 * any differ, awaits the monitor manager's ChangeClusterSettings. Each DNS edit raises
 * _invalidDNSName with a DNSNameArgs saying whether the text passed the check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System.Text.RegularExpressions;


namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    public class ucNewClusterMonitorSettings : UserControl
    {
        private Regex dnsRegex;
        private WcfDorveTiaClientManager _client;
        private BelmeZoManager _monitorManager;

        private bool _hasChanges;
        private string _orgTemplate = null;
        private float _orgCapacity = 0;
        private string _orgPublicDnsName = null;

        private IContainer components;
        private LabelX labelX2;
        private ComboBox _cmbTemplate;
        private LabelX labelX5;
        private NumericUpDown _numCapcity;
        private LabelX labelX1;
        private TextBoxX _dnsNameTextBox;
        private ToolTip toolTip;

        public event EventHandler _invalidDNSName;

        public ucNewClusterMonitorSettings()
        {
            InitializeComponent();
            this.HasChanges = false;
            // Accepts letters, digits, comma, underscore, dot and hyphen, from 0 to 253
            // characters, so an empty name matches. "my host" fails because of the space.
            dnsRegex = new Regex(@"^[A-Za-z0-9,_.-]{0,253}$");
        }

        public string Template
        {
            get
            {
                return (string)_cmbTemplate.SelectedItem;
            }
        }

        public float Capacity
        {
            get
            {
                return (float)_numCapcity.Value;
            }
        }

        public string PublicDnsName
        {
            get
            {
                return _dnsNameTextBox.Text;
            }
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set { _hasChanges = value; }
        }

        /// <summary>
        /// Any exception is swallowed. If an early step throws, the later controls keep their
        /// designer values while the originals read before the failure stay recorded. For example,
        /// a stored capacity outside 1..5000 makes the NumericUpDown throw.
        /// </summary>
        public void Init(WcfDorveTiaClientManager client, BelmeZoManager monitorManager)
        {
            this._client = client;
            this._monitorManager = monitorManager;

            //Load the current template
            try
            {
                _orgTemplate = _client.ClientConfig.ClusterTemplate;
                _orgCapacity = _client.ClientConfig.ClusterNodeCapacity;
                _orgPublicDnsName = _client.ClientConfig.PublicDNSName;

                this._numCapcity.Value = (decimal)_client.ClientConfig.ClusterNodeCapacity;
                this._cmbTemplate.SelectedItem = _client.ClientConfig.ClusterTemplate;
                // Assigning Text raises TextChanged, so the DNS check and its event already fire
                // during Init.
                _dnsNameTextBox.Text = _client.ClientConfig.PublicDNSName;
            }
            catch { }
        }

        private void dnsNameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Both branches raise the event, and IsValid carries the result. Listeners must read
            // it rather than treat any call as a failure.
            if (!this.dnsRegex.IsMatch(_dnsNameTextBox.Text))
            {
                this.toolTip.SetToolTip(_dnsNameTextBox, "Public DNS name can only contain letters, numbers and the following charachters {./-/_}. The length of the name can contain a maximum of 253 characters");
                toolTip.Active = true;
                this._invalidDNSName?.Invoke(this, new DNSNameArgs() { IsValid = false });
            }
            else
            {
                this.toolTip.SetToolTip(_dnsNameTextBox, "Assigns a public DNS name to the selected monitor machine. By setting a public DNS name, you can use a cloud-based VM as a monitor machine.");
                toolTip.Active = true;
                this._invalidDNSName?.Invoke(this, new DNSNameArgs() { IsValid = true });
            }
        }

        /// <summary>
        /// Always returns true. An exception from ChangeClusterSettings propagates to the awaiting
        /// caller.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> Save()
        { 
            string template = this.Template;
            float capacity = this.Capacity;
            // Recomputed on every call. The template compare is case-sensitive. Example: capacity
            // loaded as 5000 and changed to 4000 makes HasChanges true even if the other fields
            // are untouched.
            this.HasChanges = String.Compare(template, this._orgTemplate) != 0 || capacity != this._orgCapacity || PublicDnsName != this._orgPublicDnsName;

            if (this.HasChanges)
            {
                await this._monitorManager.ChangeClusterSettings(this._client.ClientId, Capacity, Template, this.PublicDnsName);
            }

            return true;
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
        /// The capacity box allows 1 to 5000 and starts at 5000. The text box allows 255
        /// characters, but the regex caps at 253, so a 254-character name is typed and then flagged
        /// invalid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.labelX2 = new LabelX();
            this._cmbTemplate = new ComboBox();
            this.labelX5 = new LabelX();
            this._numCapcity = new NumericUpDown();
            this.labelX1 = new LabelX();
            this._dnsNameTextBox = new TextBoxX();
            this.toolTip = new ToolTip(this.components);
            ((ISupportInitialize)this._numCapcity).BeginInit();
            this.SuspendLayout();
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX2.Location = new Point(22, 20);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new Size(110, 23);
            this.labelX2.TabIndex = 17;
            this.labelX2.Text = "Monitor Template:";
            // 
            // _cmbTemplate
            // 
            this._cmbTemplate.FormattingEnabled = true;
            this._cmbTemplate.Items.AddRange(new object[] {
                "all",
                "coordinator",
                "datanode",
                "folderagg",
                "monitoring",
                "management",
                "viewnode",
                "monitoring_only",
                "indexing_only",
                "broker_only"});
            this._cmbTemplate.Location = new Point(160, 21);
            this._cmbTemplate.Name = "cmbTemplate";
            this._cmbTemplate.Size = new Size(203, 21);
            this._cmbTemplate.TabIndex = 18;
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX5.Location = new Point(22, 49);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new Size(110, 23);
            this.labelX5.TabIndex = 19;
            this.labelX5.Text = "Monitor Capacity";
            // 
            // _numCapcity
            // 
            this._numCapcity.Location = new Point(160, 52);
            this._numCapcity.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this._numCapcity.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCapcity.Name = "numCapcity";
            this._numCapcity.Size = new Size(203, 20);
            this._numCapcity.TabIndex = 20;
            this._numCapcity.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX1.Location = new Point(22, 78);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(110, 23);
            this.labelX1.TabIndex = 21;
            this.labelX1.Text = "Public DNS Name:";
            // 
            // _dnsNameTextBox
            // 
            this._dnsNameTextBox.BackColor = Color.White;
            this._dnsNameTextBox.Border.Class = "TextBoxBorder";
            this._dnsNameTextBox.Border.CornerType = eCornerType.Square;
            this._dnsNameTextBox.DisabledBackColor = Color.White;
            this._dnsNameTextBox.ForeColor = Color.Black;
            this._dnsNameTextBox.Location = new Point(160, 81);
            this._dnsNameTextBox.MaxLength = 255;
            this._dnsNameTextBox.Name = "dnsNameTextBox";
            this._dnsNameTextBox.PreventEnterBeep = true;
            this._dnsNameTextBox.Size = new Size(203, 20);
            this._dnsNameTextBox.TabIndex = 22;
            this.toolTip.SetToolTip(this._dnsNameTextBox, "Assigns a public DNS name to the selected monitor machine. By setting a public DNS name, you can use a cloud-based VM as a monitor machine. ");
            this._dnsNameTextBox.TextChanged += new EventHandler(this.dnsNameTextBox_TextChanged);
            // 
            // toolTip
            // 
            this.toolTip.ToolTipIcon = ToolTipIcon.Info;
            this.toolTip.ToolTipTitle = "Public DNS Name";
            // 
            // ucNewClusterMonitorSettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this._dnsNameTextBox);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this._numCapcity);
            this.Controls.Add(this.labelX5);
            this.Controls.Add(this._cmbTemplate);
            this.Controls.Add(this.labelX2);
            this.Name = "ucNewClusterMonitorSettings";
            this.Size = new Size(388, 118);
            ((ISupportInitialize)this._numCapcity).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Carries the result of one DNS name check to _invalidDNSName listeners.
    /// </summary>
    public class DNSNameArgs : EventArgs
    {
        private bool _isValid;

        public DNSNameArgs() : base()
        {

        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }

            set
            {
                _isValid = value;
            }
        }
    }
}
