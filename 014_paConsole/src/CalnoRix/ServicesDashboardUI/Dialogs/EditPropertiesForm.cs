/*
 * A dialog for choosing new settings for one Windows service: its startup type and the account it
 * logs on as. The caller passes the service name to Init and shows the form. Two "Edit" check
 * boxes switch their groups of controls on and off, and the radio buttons switch the account and
 * password boxes. OK (or Ctrl+O) checks that the two password boxes match, builds a
 * ServiceProperties into Properties and closes with DialogResult.OK. Cancel (or Ctrl+C) closes
 * with DialogResult.Cancel, and this form sets Properties only on the OK path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.Editors;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace CalnoRix.ServicesDashboardUI.Dialogs
{
    public class EditPropertiesForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        // Fields
        private bool useLocalAccount;
        private bool allowDeskInteract;
        private string name;
        private string password;
        private string startUpType;
        private IContainer components;
        private PanelEx panelEx1;
        private GroupBox groupBox2;
        private CheckBox editStartupTypeCheck;
        private ComboBoxEx startupTypeCombo;
        private ComboItem AutomaticBox;
        private ComboItem Automatic;
        private ComboItem manualItem;
        private ComboItem disabledItem;
        private LabelX serviceNameLabel;
        private LabelX labelX4;
        private ButtonX cancelBtn;
        private ButtonX executeBtn;
        private GroupBox groupBox1;
        private CheckBox editLogOnAsCheck;
        private TextBoxX confirmText;
        private TextBoxX passwordText;
        private LabelX confirmLabel;
        private LabelX passwordLabel;
        private TextBoxX accountText;
        private CheckBox interactWithDesktopCheck;
        private RadioButton thisAccountRadio;
        private RadioButton localSysAccountRadio;
        private BalloonTip balloonTip1;
        private StyleManagerAmbient styleManagerAmbient1;

        // Methods
        public EditPropertiesForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets only the name label; it does not reset the other controls to their defaults.
        /// </summary>
        public void Init(string serviceName)
        {
            this.serviceNameLabel.Text = serviceName;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// Enables the radios, labels and desktop check box to match the check box. The
        /// local-system radio starts checked, so setting it true the first time raises no event,
        /// and the text boxes stay disabled as the designer left them. When unchecking, the text
        /// boxes are disabled directly because the radios keep their state.
        /// </summary>
        private void editLogOnAsCheck_CheckedChanged(object sender, EventArgs e)
        {
            this.localSysAccountRadio.Enabled = this.editLogOnAsCheck.Checked;
            this.thisAccountRadio.Enabled = this.editLogOnAsCheck.Checked;
            this.passwordLabel.Enabled = this.editLogOnAsCheck.Checked;
            this.confirmLabel.Enabled = this.editLogOnAsCheck.Checked;
            this.interactWithDesktopCheck.Enabled = this.editLogOnAsCheck.Checked;
            if (this.editLogOnAsCheck.Checked)
            {
                this.localSysAccountRadio.Checked = true;
            }
            else
            {
                this.accountText.Enabled = false;
                this.passwordText.Enabled = false;
                this.confirmText.Enabled = false;
            }
        }

        /// <summary>
        /// Index 0 is "Automatic (Delayed Start)", the first item added in InitializeComponent.
        /// Unchecking disables the combo but keeps its current selection.
        /// </summary>
        private void editStartupTypeCheck_CheckedChanged(object sender, EventArgs e)
        {
            this.startupTypeCombo.Enabled = this.editStartupTypeCheck.Checked;
            if (this.startupTypeCombo.Enabled)
            {
                this.startupTypeCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// If neither Edit box is checked, nothing happens and the dialog stays open. The password
        /// match is checked even when only the startup type is edited; two empty boxes count as
        /// matching.
        /// </summary>
        private void executeBtn_Click(object sender, EventArgs e)
        {
            if (this.editStartupTypeCheck.Checked || this.editLogOnAsCheck.Checked)
            {
                if (this.passwordText.Text != this.confirmText.Text)
                {
                    MessageBoxEx.Show("Passwords mismatch");
                    return;
                }
                else
                {

                    // Uses the selected ComboItem's string form. This is null if nothing was ever
                    // selected, for example when only log-on is being edited.
                    var startupType = this.startupTypeCombo.SelectedItem != null
                        ? this.startupTypeCombo.SelectedItem.ToString()
                        : null;

                    if (!string.IsNullOrEmpty(startupType) && startupType.Equals("Auto"))
                    {
                        startupType = this.Automatic.ToString();
                    }

                    // DelayedAutoStart is true only for the delayed item. IsUseLocalAccount comes
                    // from the local-system radio, and the account text is copied even when that
                    // radio is checked.
                    this.Properties = new CalnoRix.ServicesDashboardShared.ServiceProperties
                    {
                        AccountName = this.accountText.Text,
                        AccountPassword = this.passwordText.Text,
                        DelayedAutoStart = (this.startupTypeCombo.SelectedItem != null && this.startupTypeCombo.SelectedItem == this.AutomaticBox),
                        IsAllowToInteractWithDesktop = this.interactWithDesktopCheck.Checked,
                        IsEditLogonAs = this.editLogOnAsCheck.Checked,
                        IsEditStartupType = this.editStartupTypeCheck.Checked,
                        IsUseLocalAccount = this.localSysAccountRadio.Checked,
                        StartupType = startupType
                    };
                    
                    // The delayed item's string is replaced by the Automatic item's string, so
                    // delayed start is expressed as Automatic plus DelayedAutoStart. For example,
                    // "Automatic (Delayed Start)" gives Automatic's string with true, and "Manual"
                    // gives Manual's string with false.
                    if (this.startupTypeCombo.SelectedItem == this.AutomaticBox)
                    {
                        this.Properties.StartupType = this.Automatic.ToString();
                    }

                    base.DialogResult = DialogResult.OK;
                    base.Close();
                }
            }
        }

        /// <summary>
        /// KeyPreview lets the form see these keys first. The handlers ignore sender and args, so
        /// passing null is harmless. Returning true stops the key from reaching the focused
        /// control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.O | Keys.Control))
            {
                this.executeBtn_Click(null, null);
                return true;
            }
            if (keyData == (Keys.C | Keys.Control))
            {
                this.cancelBtn_Click(null, null);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Wired to thisAccountRadio. It only disables the boxes; enabling them is left to the
        /// handler below.
        /// </summary>
        private void radioBtnThisAccount_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.thisAccountRadio.Checked)
            {
                this.accountText.Enabled = false;
                this.passwordText.Enabled = false;
                this.confirmText.Enabled = false;
            }
        }

        /// <summary>
        /// Wired to the local-system radio's CheckedChanged, but it reads thisAccountRadio. The
        /// desktop check box is enabled only when the custom account is not chosen.
        /// </summary>
        private void radioBtnThisAccount_CheckedChanged_1(object sender, EventArgs e)
        {
            this.interactWithDesktopCheck.Enabled = !this.thisAccountRadio.Checked;
            this.accountText.Enabled = this.thisAccountRadio.Checked;
            this.passwordText.Enabled = this.thisAccountRadio.Checked;
            this.confirmText.Enabled = this.thisAccountRadio.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The text boxes, radios and combo start disabled, with local system
        /// checked and the password boxes masked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditPropertiesForm));
            this.panelEx1 = new PanelEx();
            this.groupBox2 = new GroupBox();
            this.editStartupTypeCheck = new CheckBox();
            this.startupTypeCombo = new ComboBoxEx();
            this.AutomaticBox = new ComboItem();
            this.Automatic = new ComboItem();
            this.manualItem = new ComboItem();
            this.disabledItem = new ComboItem();
            this.serviceNameLabel = new LabelX();
            this.labelX4 = new LabelX();
            this.cancelBtn = new ButtonX();
            this.executeBtn = new ButtonX();
            this.groupBox1 = new GroupBox();
            this.editLogOnAsCheck = new CheckBox();
            this.confirmText = new TextBoxX();
            this.passwordText = new TextBoxX();
            this.confirmLabel = new LabelX();
            this.passwordLabel = new LabelX();
            this.accountText = new TextBoxX();
            this.interactWithDesktopCheck = new CheckBox();
            this.thisAccountRadio = new RadioButton();
            this.localSysAccountRadio = new RadioButton();
            this.balloonTip1 = new BalloonTip();
            this.styleManagerAmbient1 = new StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = Color.Transparent;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.groupBox2);
            this.panelEx1.Controls.Add(this.serviceNameLabel);
            this.panelEx1.Controls.Add(this.labelX4);
            this.panelEx1.Controls.Add(this.cancelBtn);
            this.panelEx1.Controls.Add(this.executeBtn);
            this.panelEx1.Controls.Add(this.groupBox1);
            this.panelEx1.DisabledBackColor = Color.Empty;
            this.panelEx1.Dock = DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.panelEx1, eAmbientSettings.None);
            this.panelEx1.Location = new Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new Size(351, 353);
            this.panelEx1.Style.Alignment = StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = Color.White;
            this.panelEx1.Style.BackColor2.Color = Color.White;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.editStartupTypeCheck);
            this.groupBox2.Controls.Add(this.startupTypeCombo);
            this.groupBox2.Location = new Point(12, 36);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(327, 77);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Startup type";
            // 
            // editStartupTypeCheck
            // 
            this.editStartupTypeCheck.AutoSize = true;
            this.editStartupTypeCheck.Location = new Point(7, 20);
            this.editStartupTypeCheck.Name = "editStartupTypeCheck";
            this.editStartupTypeCheck.Size = new Size(102, 17);
            this.editStartupTypeCheck.TabIndex = 0;
            this.editStartupTypeCheck.Text = "Edit startup type";
            this.editStartupTypeCheck.UseVisualStyleBackColor = true;
            this.editStartupTypeCheck.CheckedChanged += new EventHandler(this.editStartupTypeCheck_CheckedChanged);
            // 
            // startupTypeCombo
            // 
            this.startupTypeCombo.DisplayMember = "Text";
            this.startupTypeCombo.DrawMode = DrawMode.OwnerDrawFixed;
            this.startupTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.startupTypeCombo.Enabled = false;
            this.startupTypeCombo.FormattingEnabled = true;
            this.startupTypeCombo.ItemHeight = 14;
            this.startupTypeCombo.Items.AddRange(new object[] {
                this.AutomaticBox,
                this.Automatic,
                this.manualItem,
                this.disabledItem});
            this.startupTypeCombo.Location = new Point(120, 42);
            this.startupTypeCombo.Name = "startupTypeCombo";
            this.startupTypeCombo.Size = new Size(179, 20);
            this.startupTypeCombo.TabIndex = 1;
            // 
            // AutomaticBox
            // 
            this.AutomaticBox.Text = "Automatic (Delayed Start)";
            // 
            // Automatic
            // 
            this.Automatic.Text = "Automatic";
            // 
            // manualItem
            // 
            this.manualItem.Text = "Manual";
            // 
            // disabledItem
            // 
            this.disabledItem.Text = "Disabled";
            // 
            // serviceNameLabel
            // 
            this.serviceNameLabel.BackgroundStyle.CornerType = eCornerType.Square;
            this.serviceNameLabel.Location = new Point(104, 10);
            this.serviceNameLabel.Name = "serviceNameLabel";
            this.serviceNameLabel.Size = new Size(179, 20);
            this.serviceNameLabel.TabIndex = 12;
            this.serviceNameLabel.Text = ".............";
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX4.Location = new Point(24, 10);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new Size(75, 20);
            this.labelX4.TabIndex = 11;
            this.labelX4.Text = "Service name:";
            // 
            // cancelBtn
            // 
            this.cancelBtn.AccessibleRole = AccessibleRole.PushButton;
            this.cancelBtn.ColorTable = eButtonColor.OrangeWithBackground;
            this.cancelBtn.Location = new Point(264, 320);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 3;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.Click += new EventHandler(this.cancelBtn_Click);
            // 
            // executeBtn
            // 
            this.executeBtn.AccessibleRole = AccessibleRole.PushButton;
            this.executeBtn.ColorTable = eButtonColor.OrangeWithBackground;
            this.executeBtn.Location = new Point(183, 320);
            this.executeBtn.Name = "executeBtn";
            this.executeBtn.Size = new Size(75, 23);
            this.executeBtn.TabIndex = 2;
            this.executeBtn.Text = "&OK";
            this.executeBtn.Click += new EventHandler(this.executeBtn_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.editLogOnAsCheck);
            this.groupBox1.Controls.Add(this.confirmText);
            this.groupBox1.Controls.Add(this.passwordText);
            this.groupBox1.Controls.Add(this.confirmLabel);
            this.groupBox1.Controls.Add(this.passwordLabel);
            this.groupBox1.Controls.Add(this.accountText);
            this.groupBox1.Controls.Add(this.interactWithDesktopCheck);
            this.groupBox1.Controls.Add(this.thisAccountRadio);
            this.groupBox1.Controls.Add(this.localSysAccountRadio);
            this.groupBox1.Location = new Point(12, 119);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(327, 195);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Log on as";
            // 
            // editLogOnAsCheck
            // 
            this.editLogOnAsCheck.AutoSize = true;
            this.editLogOnAsCheck.Location = new Point(9, 19);
            this.editLogOnAsCheck.Name = "editLogOnAsCheck";
            this.editLogOnAsCheck.Size = new Size(90, 17);
            this.editLogOnAsCheck.TabIndex = 0;
            this.editLogOnAsCheck.Text = "Edit log on as";
            this.editLogOnAsCheck.UseVisualStyleBackColor = true;
            this.editLogOnAsCheck.CheckedChanged += new EventHandler(this.editLogOnAsCheck_CheckedChanged);
            // 
            // confirmText
            // 
            this.confirmText.BackColor = Color.White;
            this.confirmText.Border.Class = "TextBoxBorder";
            this.confirmText.Border.CornerType = eCornerType.Square;
            this.confirmText.DisabledBackColor = Color.White;
            this.confirmText.Enabled = false;
            this.confirmText.ForeColor = Color.Black;
            this.confirmText.Location = new Point(168, 160);
            this.confirmText.Name = "confirmText";
            this.confirmText.PasswordChar = '*';
            this.confirmText.Size = new Size(131, 20);
            this.confirmText.TabIndex = 6;
            this.confirmText.UseSystemPasswordChar = true;
            // 
            // passwordText
            // 
            this.passwordText.BackColor = Color.White;
            this.passwordText.Border.Class = "TextBoxBorder";
            this.passwordText.Border.CornerType = eCornerType.Square;
            this.passwordText.DisabledBackColor = Color.White;
            this.passwordText.Enabled = false;
            this.passwordText.ForeColor = Color.Black;
            this.passwordText.Location = new Point(168, 131);
            this.passwordText.Name = "passwordText";
            this.passwordText.PasswordChar = '*';
            this.passwordText.Size = new Size(131, 20);
            this.passwordText.TabIndex = 5;
            this.passwordText.UseSystemPasswordChar = true;
            // 
            // confirmLabel
            // 
            this.confirmLabel.BackgroundStyle.CornerType = eCornerType.Square;
            this.confirmLabel.Enabled = false;
            this.confirmLabel.Location = new Point(64, 157);
            this.confirmLabel.Name = "confirmLabel";
            this.confirmLabel.Size = new Size(101, 23);
            this.confirmLabel.TabIndex = 5;
            this.confirmLabel.Text = "Confirm password:";
            // 
            // passwordLabel
            // 
            this.passwordLabel.BackgroundStyle.CornerType = eCornerType.Square;
            this.passwordLabel.Enabled = false;
            this.passwordLabel.Location = new Point(64, 128);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new Size(75, 23);
            this.passwordLabel.TabIndex = 4;
            this.passwordLabel.Text = "Password:";
            // 
            // accountText
            // 
            this.accountText.BackColor = Color.White;
            this.accountText.Border.Class = "TextBoxBorder";
            this.accountText.Border.CornerType = eCornerType.Square;
            this.accountText.DisabledBackColor = Color.White;
            this.accountText.Enabled = false;
            this.accountText.ForeColor = Color.Black;
            this.accountText.Location = new Point(168, 102);
            this.accountText.Name = "accountText";
            this.accountText.Size = new Size(131, 20);
            this.accountText.TabIndex = 4;
            // 
            // interactWithDesktopCheck
            // 
            this.interactWithDesktopCheck.AutoSize = true;
            this.interactWithDesktopCheck.Enabled = false;
            this.interactWithDesktopCheck.Location = new Point(61, 65);
            this.interactWithDesktopCheck.Name = "interactWithDesktopCheck";
            this.interactWithDesktopCheck.Size = new Size(201, 17);
            this.interactWithDesktopCheck.TabIndex = 2;
            this.interactWithDesktopCheck.Text = "Allow service to interact with desktop";
            this.interactWithDesktopCheck.UseVisualStyleBackColor = true;
            // 
            // thisAccountRadio
            // 
            this.thisAccountRadio.AutoSize = true;
            this.thisAccountRadio.Enabled = false;
            this.thisAccountRadio.Location = new Point(46, 102);
            this.thisAccountRadio.Name = "thisAccountRadio";
            this.thisAccountRadio.Size = new Size(90, 17);
            this.thisAccountRadio.TabIndex = 3;
            this.thisAccountRadio.Text = "This account:";
            this.thisAccountRadio.UseVisualStyleBackColor = true;
            this.thisAccountRadio.CheckedChanged += new EventHandler(this.radioBtnThisAccount_CheckedChanged);
            // 
            // localSysAccountRadio
            // 
            this.localSysAccountRadio.AutoSize = true;
            this.localSysAccountRadio.Checked = true;
            this.localSysAccountRadio.Enabled = false;
            this.localSysAccountRadio.Location = new Point(46, 42);
            this.localSysAccountRadio.Name = "localSysAccountRadio";
            this.localSysAccountRadio.Size = new Size(128, 17);
            this.localSysAccountRadio.TabIndex = 1;
            this.localSysAccountRadio.TabStop = true;
            this.localSysAccountRadio.Text = "Local system account";
            this.localSysAccountRadio.UseVisualStyleBackColor = true;
            this.localSysAccountRadio.CheckedChanged += new EventHandler(this.radioBtnThisAccount_CheckedChanged_1);
            // 
            // EditPropertiesForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(351, 353);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPropertiesForm";
            this.RightToLeftLayout = true;
            this.Text = "Edit Service Properties";
            this.panelEx1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        // Properties
        public string AccountName
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string AccountPassword
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        /// <summary>
        /// Like the other wrappers here, it stores and returns its backing field with no checks.
        /// The OK path writes to Properties rather than to these fields.
        /// </summary>
        public bool IsAllowToInteractWithDesktop
        {
            get
            {
                return this.allowDeskInteract;
            }
            set
            {
                this.allowDeskInteract = value;
            }
        }

        public bool IsUseLocalAccount
        {
            get
            {
                return this.useLocalAccount;
            }
            set
            {
                this.useLocalAccount = value;
            }
        }

        /// <summary>
        /// Holds the result built by the OK handler. It stays null if the dialog was cancelled.
        /// </summary>
        public CalnoRix.ServicesDashboardShared.ServiceProperties Properties { get; set; }

        public string StartupType
        {
            get
            {
                return this.startUpType;
            }
            set
            {
                this.startUpType = value;
            }
        }
    }
}
