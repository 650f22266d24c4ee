/*
 * Shows the agent deployment settings in a WinForms user control, tracks whether the user changed
 * them, and submits the changes. Init stores the console engine and UI manager, then
 * LoadAgentSettings copies the stored settings model and the engine's auto-connect interval into
 * the controls. Most editable controls raise settings_ValueChanged, which sets bIsDirty; the
 * setter compares a model rebuilt by GetCurrentAgentSettings with the stored one before it accepts
 * the flag. Save rebuilds the model, writes the interval back to the engine, submits the model
 * asynchronously and clears the flag. Init has to run before any control event, because the dirty
 * setter reads consoleEngine and uiManager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;

using DevComponents.DotNetBar;
using CalnoRix.Core.ADM;
using CalnoRix.ZalriVio.Client;
using ResourcesStrings = paConsole.UI.Properties.Resources;
using _DevComponents = DevComponents.Editors;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;

namespace paConsole.UI.Dialogs.GalriRa
{
    /// <summary>
    /// Agent deployment settings control.
    /// </summary>
    public partial class ucAgentSettings : UserControl
    {
        #region member variables

        /// <summary>
        /// Required width and height of the chat icon in pixels; btnIcon_Click accepts a 32x32
        /// image and rejects anything else, such as 64x64 or 32x16.
        /// </summary>
        private const int ICON_LINE_LENGTH = 32;
        private const string Invalid_Icon_File_Message = "The selected file is not supported.";
        private bool _bDirty = false;
        /// <summary>
        /// Stays null until the end of Init, so the ?. call in the bIsDirty setter sends nothing
        /// while the controls are being loaded.
        /// </summary>
        private DirtyManager _dirtyManager;
        private paConsoleEngine consoleEngine;
        private ZalriVioUIManager uiManager;

        /// <summary>
        /// Read once in Init; it decides whether ckbForceEncryption can be edited and whether its
        /// checked state reaches the model.
        /// </summary>
        private bool isRolesManager;
        // The chat icon the user picked, kept until the settings are applied.
        private Image useIconImage;

        #endregion member variables

        #region ctor
        /// <summary>
        /// Constructor 
        /// </summary>
        public ucAgentSettings()
        {
            InitializeComponent();
        }

        #endregion ctor
        #region 'public' interface

        #region 'Dirty' control

        // Dirty flag for the dialog
        public bool bIsDirty
        {
            get => _bDirty;
            private set
            {
                // && binds tighter than ||, so this is value && (model differs || interval
                // differs). Assigning false always clears the flag. Assigning true keeps it only
                // on a real difference: with equal models, a stored interval of 5 and a control
                // showing 10, the flag becomes true, and with 5 and 5 it becomes false.
                _bDirty = value && !consoleEngine.AgentSettingsComponent.AgentSettings.Equals(GetCurrentAgentSettings()) ||
                          value && !(uiManager.Engine.iAutoConnectInterval == iKeepConnectedInterval.Value);
                _dirtyManager?.SetIsDirty(_bDirty); // notify Client dialog manager
            }
        }

        #endregion 'Dirty' control

        #region Lifecycle event handlers

        /// <summary>
        /// Set all internal variables.
        /// </summary>
        /// <param name="consoleEngine"></param>
        /// <param name="oDirtyManager"></param>
        public void Init(paConsoleEngine consoleEngine, DirtyManager oDirtyManager)
        {
            this.consoleEngine = consoleEngine;
            uiManager = consoleEngine.UIManager as ZalriVioUIManager;
            this.isRolesManager = CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsRolesManager;

            // Setting control values here fires settings_ValueChanged, which runs the dirty
            // setter, so consoleEngine and uiManager must already be assigned above.
            LoadAgentSettings();

            // Only a roles manager can change this box; for anyone else GetCurrentAgentSettings
            // sends false whatever the box shows.
            ckbForceEncryption.Enabled = isRolesManager;

            // once initialized
            bIsDirty = false;

            // Assigned only after the flag is reset, so the load-time changes above never reach
            // the dirty manager.
            _dirtyManager = oDirtyManager;
        }

        /// <summary>
        /// Setting all agent deployment settings
        /// </summary>
        private void LoadAgentSettings()
        {
            var agentSettings = consoleEngine.AgentSettingsComponent.AgentSettings;

            // With no stored settings, the controls keep their designer values (port 40705,
            // interval 5) and the outbound layout adjustment below is skipped.
            if (agentSettings is null)
            {
                return;
            }

            numPort.Value = agentSettings.DefaultPort;

            // A disabled checkbox keeps its current state instead of taking the stored value.
            if (cbAutoDeploy.Enabled)
            {
                cbAutoDeploy.Checked = agentSettings.IsAutoDeploy;
            }

            cbAutoDeployFromMonitor.Checked = agentSettings.IsAutoDeployFromMonitor;

            cbCheckPing.Checked = agentSettings.CheckPing;

            cbCheckPreRequisites.Checked = agentSettings.CheckPreRequisites;

            // A zero or negative interval is replaced with 5 in the engine itself before it is
            // shown, which also keeps it within the control's minimum of 1.
            if (uiManager.Engine.iAutoConnectInterval <= 0)
            {
                uiManager.Engine.iAutoConnectInterval = 5;
            }

            iKeepConnectedInterval.Value = uiManager.Engine.iAutoConnectInterval;

            cbInstalledAgentMode.Checked = agentSettings.IsTemporaryMode;

            // The model stores the inverse; GetCurrentAgentSettings negates it back when
            // rebuilding.
            cbInstallRPMs.Checked = !agentSettings.NotInstallRPMs;

            cbIcon.Checked = agentSettings.IsUseChatIcon;

            // A missing icon descriptor leaves the name box empty.
            txtIconName.Text = agentSettings.ChatIcon?.IconName;

            cbAllowUnsupported.Checked = agentSettings.IsAllowUnsupportedLinux;

            ckbForceEncryption.Checked = agentSettings.ForceEncryption;

            cbxEnableAgentManager.Checked = agentSettings.EnableAgentManager;

            cbxEnableOutboundCommunication.Checked = agentSettings.EnableOutboundCommunication;

            // When outbound communication is unsupported, its checkbox and info icon are hidden
            // and the controls below are moved up to fixed positions to close the gap.
            if (!consoleEngine.PublicConfiguration.OutboundCommunicationFeatureIsSupported())
            {
                cbxEnableOutboundCommunication.Visible = false;
                pictureBox6.Visible = false;
                linkLabelMSIAgent.Location = new Point(9, 349);
                paneAuth.Location = new Point(9, 373);
                paneRegistrationKey.Location = new Point(9, 508);
            }
        }

        /// <summary>
        /// Saving current agent settings
        /// </summary>
        public async Task Save(AsyncCallback configCallback)
        {
            try
            {
                // Nothing is submitted unless the setter confirmed a real difference.
                if (!bIsDirty)
                {
                    return; // the dialog is not dirty
                }

                // Built from the controls before the interval is copied to the engine; the
                // interval is kept in the engine, not in the model.
                var newAgentSettings = GetCurrentAgentSettings();

                // update temp var.
                uiManager.Engine.iAutoConnectInterval = iKeepConnectedInterval.Value;

                // The flag is cleared only after the submission completes; if it throws, the
                // dialog stays dirty.
                await consoleEngine.AgentSettingsComponent.SubmitChanges(newAgentSettings, configCallback);

                bIsDirty = false;
            }
            catch (Exception exc) when (!(exc is CalnoRix.Configuration.Exceptions.ConfigurationServiceRequestException))
            {
                // Every failure except ConfigurationServiceRequestException is wrapped with a
                // context message; that type passes to the caller unchanged.
                throw new Exception("Error during save agent settings changes.", exc);
            }
        }

        #endregion Lifecycle event handlers

        #endregion 'public' interface

        #region 'private' implementation

        private ZalriVio.ConfigurationModels.Models.AgentSettings.AgentSettingsModel GetCurrentAgentSettings()
        {
            // Fields this control does not edit (ExtractLocal, AuthenticationKey, RegistrationKey
            // and the Chromium configuration) are copied from the stored model.
            var agentSettings = consoleEngine.AgentSettingsComponent.AgentSettings;

            var defaultPort = numPort.Value;

            var checkPing = cbCheckPing.Checked;

            var checkPreRequisites = cbCheckPreRequisites.Checked;

            var isTemporaryMode = cbInstalledAgentMode.Checked;

            var isAutoDeploy = cbAutoDeploy.Checked;

            // True only when the user is a roles manager and the box is checked.
            var authKey = isRolesManager && ckbForceEncryption.Checked;

            var isDisableRPMs = !cbInstallRPMs.Checked;

            // Null unless a valid file was picked in this control; the checkbox value is sent
            // separately.
            var chatIcon = useIconImage is Image useChatIcon? CreateChatIconDescriptor(useChatIcon, txtIconName.Text) : null;
            var isUseChatIcon = cbIcon.Checked;

            var isAllowUnsupported = cbAllowUnsupported.Checked;

            var isExtractLocal = agentSettings.ExtractLocal;

            var authenticationKey = agentSettings.AuthenticationKey;

            bool? isAgentManagerEnabled = cbxEnableAgentManager.Checked;

            var isAutoDeployFromMonitor = cbAutoDeployFromMonitor.Checked;

            bool? isOutboundCommunicationEnabled = cbxEnableOutboundCommunication.Checked;
            // Keeps the stored sequence when the outbound checkbox matches the stored value;
            // otherwise it is stamped with the current UTC ticks, so each rebuild after a toggle
            // carries a new value.
            var lastChangeSqnTicks = cbxEnableOutboundCommunication.Checked == agentSettings.EnableOutboundCommunication
            ? agentSettings.EnableOutboundLastChangeSqn
            : DateTime.UtcNow.Ticks;

            // Arguments are positional and must stay in the order of the model's constructor
            // parameters.
            return new ZalriVio.ConfigurationModels.Models.AgentSettings.AgentSettingsModel(
                defaultPort,
                checkPing,
                checkPreRequisites,
                isTemporaryMode,
                isAutoDeploy,
                authKey,
                isDisableRPMs,
                chatIcon,
                isUseChatIcon,
                isAllowUnsupported,
                isExtractLocal,
                authenticationKey,
                agentSettings.RegistrationKey,
                agentSettings.ChromiumDataCollectionAgentConfiguration,
                isAutoDeployFromMonitor,
                isAgentManagerEnabled,
                isOutboundCommunicationEnabled,
                lastChangeSqnTicks);
        }

        /// <summary>
        /// Creating chat icon descriptor from image
        /// </summary>
        /// <param name="iconImage">Image to create from it</param>
        /// <param name="iconName">Icon name</param>
        /// <returns>Chat icon descriptor</returns>
        private static ZalriVio.ConfigurationModels.Models.AgentSettings.ChatIconDescriptorModel CreateChatIconDescriptor(Image iconImage, string iconName)
        {
            using (var imageStream = new MemoryStream())
            {
                // Re-encodes the image in its own loaded format before Base64 encoding; for the
                // .png files the dialog filter allows, this stays PNG.
                iconImage.Save(imageStream, iconImage.RawFormat);

                var encodedImage = Convert.ToBase64String(imageStream.ToArray());

                return new ZalriVio.ConfigurationModels.Models.AgentSettings.ChatIconDescriptorModel(
                    iconName,
                    (ushort)2,
                    encodedImage);
            }
        }

        /// <summary>
        /// Event handler invoked when configuration has been changed
        /// </summary>
        private void settings_ValueChanged(object sender, EventArgs e)
        {
            // Any change is only a candidate; the bIsDirty setter decides whether the settings
            // really differ.
            bIsDirty = true; // something has changed - we are dirty
        }
        /// <summary>
        /// Disposes the designer's component container along with the base control.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        /// <summary>
        /// Start downloading ZalriVio Agent MSI file
        /// </summary>
        private void linkLabelMSIAgent_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.DownloadMSIAgent);
        }

        /// <summary>
        /// Select image file for Agent's icon
        /// </summary>
        private void btnIcon_Click(object sender, EventArgs e)
        {
            // Cancelling keeps the previously chosen icon and name.
            if (this.openFileDialog1.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            try
            {
                // The loaded image is disposed at the end of this block, and a clone is kept, so
                // the file is not held open. An unreadable or non-image file throws and goes to
                // the catch below.
                using var image = Image.FromFile(this.openFileDialog1.FileName);
                if (image is not null && image.Size.Height == ICON_LINE_LENGTH && image.Size.Width == ICON_LINE_LENGTH)
                {
                    // Replaces any earlier pick; setting the name text raises TextChanged, which
                    // marks the dialog dirty.
                    useIconImage = image.Clone() as Image;
                    txtIconName.Text = this.openFileDialog1.SafeFileName;
                }
                else
                {
                    MessageBoxEx.Show(Invalid_Icon_File_Message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
                MessageBoxEx.Show(Invalid_Icon_File_Message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCopyAuthPublicKeyToClipboard_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the organization's public key from the connection provider; any failure
                // is shown with its message instead of being thrown.
                Clipboard.SetText(consoleEngine.GetProvider<IAgentConnectionProvider>().OrgKeyPairProvider.GetPublicKey());

                MessageBoxEx.Show(
                    "Authentication Key was copied to the clipboard.",
                    "ZalriVio",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show(
                    $"Failed to copy the Authentication Key to the clipboard.\r\n{exc.Message}",
                    "ZalriVio",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }


        private void btnCopyRegistrationKeyToClipboard_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the registration key from the stored settings, not from anything edited
                // in this control.
                Clipboard.SetText(consoleEngine.AgentSettingsComponent.AgentSettings.RegistrationKey);

                MessageBoxEx.Show(
                    "Registration Key was copied to the clipboard.",
                    "ZalriVio",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show(
                    $"Failed to copy the Registration Key to the clipboard.\r\n{exc.Message}",
                    "ZalriVio",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles markup link clicks for both labelX7 and labelX9.
        /// </summary>
        private void labelX7_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            LinksManager.OpenLink(e.HRef);
        }

        #endregion 'private' implementation

        #region designer-generated code
        /// <summary>
        /// Sets the port range to 1025–65535 and the interval minimum to 1. cbInstallRPMs and
        /// cbAllowUnsupported are zero-sized and have no change handler, so their values are loaded
        /// and saved but never mark the dialog dirty.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAgentSettings));
            this.cbCheckPing = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.cbCheckPreRequisites = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.iKeepConnectedInterval = new DevComponents.Editors.IntegerInput();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.numPort = new DevComponents.Editors.IntegerInput();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new ucLabelHeader();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.linkLabelMSIAgent = new System.Windows.Forms.LinkLabel();
            this.cbAutoDeploy = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.cbInstalledAgentMode = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.cbInstallRPMs = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbIcon = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtIconName = new System.Windows.Forms.TextBox();
            this.btnIcon = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this._admControlsComponent = new CalnoRix.Core.ADM.ADMControlsComponent(this.components);
            this.cbAutoDeployFromMonitor = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbAllowUnsupported = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.btnCopyAuthPublicKeyToClipboard = new DevComponents.DotNetBar.ButtonX();
            this.btnCopyRegistrationKeyToClipboard = new DevComponents.DotNetBar.ButtonX();
            this.paneAuth = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.paneRegistrationKey = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.ckbForceEncryption = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbxEnableAgentManager = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cbxEnableOutboundCommunication = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlDoc = new DevComponents.DotNetBar.PanelEx();
            ((System.ComponentModel.ISupportInitialize)(this.iKeepConnectedInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._admControlsComponent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.paneAuth.SuspendLayout();
            this.paneRegistrationKey.SuspendLayout();
            this.pnlDoc.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbCheckPing
            // 
            this.cbCheckPing.BackColor = System.Drawing.Color.Transparent;
            this.cbCheckPing.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbCheckPing.Location = new System.Drawing.Point(16, 34);
            this.cbCheckPing.Margin = new System.Windows.Forms.Padding(4);
            this.cbCheckPing.Name = "cbCheckPing";
            this.cbCheckPing.Size = new System.Drawing.Size(409, 28);
            this.cbCheckPing.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbCheckPing.TabIndex = 0;
            this.cbCheckPing.Text = "Check if machine answers a ping before deploying agent";
            this.cbCheckPing.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // labelX1
            // 
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(16, 108);
            this.labelX1.Margin = new System.Windows.Forms.Padding(4);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(244, 28);
            this.labelX1.TabIndex = 1;
            this.labelX1.Text = "Agents will listen on this TCP port:";
            // 
            // cbCheckPreRequisites
            // 
            this.cbCheckPreRequisites.BackColor = System.Drawing.Color.Transparent;
            this.cbCheckPreRequisites.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbCheckPreRequisites.Location = new System.Drawing.Point(16, 74);
            this.cbCheckPreRequisites.Margin = new System.Windows.Forms.Padding(4);
            this.cbCheckPreRequisites.Name = "cbCheckPreRequisites";
            this.cbCheckPreRequisites.Size = new System.Drawing.Size(562, 28);
            this.cbCheckPreRequisites.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbCheckPreRequisites.TabIndex = 3;
            this.cbCheckPreRequisites.Text = "Check if machine has all necessary components installed before deploying agent";
            this.cbCheckPreRequisites.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // labelX2
            // 
            this.labelX2.BackColor = System.Drawing.Color.Transparent;
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(16, 142);
            this.labelX2.Margin = new System.Windows.Forms.Padding(4);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(295, 28);
            this.labelX2.TabIndex = 0;
            this.labelX2.Text = "Reconnect to machines automatically every";
            // 
            // iKeepConnectedInterval
            // 
            this.iKeepConnectedInterval.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iKeepConnectedInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.iKeepConnectedInterval.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.iKeepConnectedInterval.Location = new System.Drawing.Point(318, 146);
            this.iKeepConnectedInterval.Margin = new System.Windows.Forms.Padding(4);
            this.iKeepConnectedInterval.MinValue = 1;
            this.iKeepConnectedInterval.Name = "iKeepConnectedInterval";
            this.iKeepConnectedInterval.ShowUpDown = true;
            this.iKeepConnectedInterval.Size = new System.Drawing.Size(59, 22);
            this.iKeepConnectedInterval.TabIndex = 4;
            this.iKeepConnectedInterval.Value = 5;
            this.iKeepConnectedInterval.ValueChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // labelX3
            // 
            this.labelX3.BackColor = System.Drawing.Color.Transparent;
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Location = new System.Drawing.Point(386, 142);
            this.labelX3.Margin = new System.Windows.Forms.Padding(4);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(116, 28);
            this.labelX3.TabIndex = 7;
            this.labelX3.Text = "minutes";
            // 
            // numPort
            // 
            this.numPort.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numPort.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numPort.Location = new System.Drawing.Point(254, 112);
            this.numPort.Margin = new System.Windows.Forms.Padding(4);
            this.numPort.MaxValue = 65535;
            this.numPort.MinValue = 1025;
            this.numPort.Name = "numPort";
            this.numPort.ShowUpDown = true;
            this.numPort.Size = new System.Drawing.Size(72, 22);
            this.numPort.TabIndex = 8;
            this.numPort.Value = 40705;
            this.numPort.ValueChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.pnlTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(4);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1088, 107);
            this.pnlTop.TabIndex = 18;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.ucLabelHeader1.Description = "Configure the settings to be used during the installation of ZalriVio Agent on machines in your organization.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Agent Deployment Settings";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(1086, 105);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // linkLabelMSIAgent
            // 
            this.linkLabelMSIAgent.AutoSize = true;
            this.linkLabelMSIAgent.LinkColor = System.Drawing.Color.RoyalBlue;
            this.linkLabelMSIAgent.Location = new System.Drawing.Point(12, 383);
            this.linkLabelMSIAgent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabelMSIAgent.Name = "linkLabelMSIAgent";
            this.linkLabelMSIAgent.Size = new System.Drawing.Size(331, 16);
            this.linkLabelMSIAgent.TabIndex = 19;
            this.linkLabelMSIAgent.TabStop = true;
            this.linkLabelMSIAgent.Text = "Download ZalriVio Agent MSI and Remote DX Agent";
            this.linkLabelMSIAgent.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMSIAgent_LinkClicked);
            // 
            // cbAutoDeploy
            // 
            this._admControlsComponent.SetADMKeyComponent(this.cbAutoDeploy, "DeployAgentsAutomatically");
            this.cbAutoDeploy.BackColor = System.Drawing.Color.Transparent;
            this.cbAutoDeploy.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbAutoDeploy.Location = new System.Drawing.Point(16, 2);
            this.cbAutoDeploy.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoDeploy.Name = "cbAutoDeploy";
            this.cbAutoDeploy.Size = new System.Drawing.Size(362, 18);
            this.cbAutoDeploy.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbAutoDeploy.TabIndex = 20;
            this.cbAutoDeploy.Text = "Deploy agents automatically (from console only)";
            this.cbAutoDeploy.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // labelX4
            // 
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(104, 178);
            this.labelX4.Margin = new System.Windows.Forms.Padding(4);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(637, 28);
            this.labelX4.TabIndex = 21;
            this.labelX4.Text = "You can configure auto-connect settings for each monitored resource using the organization tree";
            // 
            // cbInstalledAgentMode
            // 
            this.cbInstalledAgentMode.BackColor = System.Drawing.Color.Transparent;
            this.cbInstalledAgentMode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbInstalledAgentMode.Location = new System.Drawing.Point(16, 214);
            this.cbInstalledAgentMode.Margin = new System.Windows.Forms.Padding(4);
            this.cbInstalledAgentMode.Name = "cbInstalledAgentMode";
            this.cbInstalledAgentMode.Size = new System.Drawing.Size(620, 28);
            this.cbInstalledAgentMode.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbInstalledAgentMode.TabIndex = 22;
            this.cbInstalledAgentMode.Text = "Agents will be uninstalled automatically when not used";
            this.cbInstalledAgentMode.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // labelX5
            // 
            this.labelX5.BackColor = System.Drawing.Color.Transparent;
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX5.Location = new System.Drawing.Point(59, 178);
            this.labelX5.Margin = new System.Windows.Forms.Padding(4);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(46, 28);
            this.labelX5.TabIndex = 23;
            this.labelX5.Text = "Note: ";
            // 
            // cbInstallRPMs
            // 
            this.cbInstallRPMs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbInstallRPMs.Location = new System.Drawing.Point(0, 0);
            this.cbInstallRPMs.Margin = new System.Windows.Forms.Padding(4);
            this.cbInstallRPMs.Name = "cbInstallRPMs";
            this.cbInstallRPMs.Size = new System.Drawing.Size(0, 0);
            this.cbInstallRPMs.TabIndex = 44;
            // 
            // cbIcon
            // 
            this.cbIcon.BackColor = System.Drawing.Color.Transparent;
            this.cbIcon.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbIcon.Location = new System.Drawing.Point(15, 246);
            this.cbIcon.Margin = new System.Windows.Forms.Padding(4);
            this.cbIcon.Name = "cbIcon";
            this.cbIcon.Size = new System.Drawing.Size(311, 28);
            this.cbIcon.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbIcon.TabIndex = 25;
            this.cbIcon.Text = "Customized icon for chat window (32 x 32):";
            this.cbIcon.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // txtIconName
            // 
            this.txtIconName.BackColor = System.Drawing.Color.White;
            this.txtIconName.Location = new System.Drawing.Point(339, 248);
            this.txtIconName.Margin = new System.Windows.Forms.Padding(4);
            this.txtIconName.Name = "txtIconName";
            this.txtIconName.ReadOnly = true;
            this.txtIconName.Size = new System.Drawing.Size(201, 22);
            this.txtIconName.TabIndex = 26;
            this.txtIconName.TextChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // btnIcon
            // 
            this.btnIcon.Location = new System.Drawing.Point(557, 246);
            this.btnIcon.Margin = new System.Windows.Forms.Padding(4);
            this.btnIcon.Name = "btnIcon";
            this.btnIcon.Size = new System.Drawing.Size(32, 28);
            this.btnIcon.TabIndex = 27;
            this.btnIcon.Text = "...";
            this.btnIcon.UseVisualStyleBackColor = true;
            this.btnIcon.Click += new System.EventHandler(this.btnIcon_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Image Files|*.png";
            // 
            // cbAutoDeployFromMonitor
            // 
            this._admControlsComponent.SetADMKeyComponent(this.cbAutoDeployFromMonitor, "DeployAgentsAutomatically");
            this.cbAutoDeployFromMonitor.BackColor = System.Drawing.Color.Transparent;
            this.cbAutoDeployFromMonitor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbAutoDeployFromMonitor.Location = new System.Drawing.Point(386, 2);
            this.cbAutoDeployFromMonitor.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoDeployFromMonitor.Name = "cbAutoDeployFromMonitor";
            this.cbAutoDeployFromMonitor.Size = new System.Drawing.Size(367, 18);
            this.cbAutoDeployFromMonitor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbAutoDeployFromMonitor.TabIndex = 45;
            this.cbAutoDeployFromMonitor.Text = "Deploy agents automatically (from monitor only)";
            this.cbAutoDeployFromMonitor.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // cbAllowUnsupported
            // 
            this.cbAllowUnsupported.BackColor = System.Drawing.Color.Transparent;
            this.cbAllowUnsupported.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbAllowUnsupported.Location = new System.Drawing.Point(0, 0);
            this.cbAllowUnsupported.Margin = new System.Windows.Forms.Padding(4);
            this.cbAllowUnsupported.Name = "cbAllowUnsupported";
            this.cbAllowUnsupported.Size = new System.Drawing.Size(0, 0);
            this.cbAllowUnsupported.TabIndex = 43;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox2.Location = new System.Drawing.Point(355, 9);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(27, 25);
            this.pictureBox2.TabIndex = 34;
            this.pictureBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox2, "This authentication key is required for agents to allow inbound connections.");
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox3.Location = new System.Drawing.Point(277, 281);
            this.pictureBox3.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(27, 25);
            this.pictureBox3.TabIndex = 37;
            this.pictureBox3.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox3, resources.GetString("pictureBox3.ToolTip"));
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox4.Location = new System.Drawing.Point(445, 146);
            this.pictureBox4.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(27, 25);
            this.pictureBox4.TabIndex = 39;
            this.pictureBox4.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox4, "This setting is local to this console, other consoles are not affected when setting it.");
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox5.Location = new System.Drawing.Point(334, 9);
            this.pictureBox5.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(25, 25);
            this.pictureBox5.TabIndex = 34;
            this.pictureBox5.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox5, "Agents running version 9.0 or higher must be configured with this registration key for outbound communication.");
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox6.Location = new System.Drawing.Point(311, 347);
            this.pictureBox6.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(27, 25);
            this.pictureBox6.TabIndex = 42;
            this.pictureBox6.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox6, "Disabling agent outbound communication requires a restart of your monitor cluster");
            // 
            // btnCopyAuthPublicKeyToClipboard
            // 
            this.btnCopyAuthPublicKeyToClipboard.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCopyAuthPublicKeyToClipboard.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCopyAuthPublicKeyToClipboard.Location = new System.Drawing.Point(389, 6);
            this.btnCopyAuthPublicKeyToClipboard.Margin = new System.Windows.Forms.Padding(4);
            this.btnCopyAuthPublicKeyToClipboard.Name = "btnCopyAuthPublicKeyToClipboard";
            this.btnCopyAuthPublicKeyToClipboard.Size = new System.Drawing.Size(132, 28);
            this.btnCopyAuthPublicKeyToClipboard.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCopyAuthPublicKeyToClipboard.TabIndex = 4;
            this.btnCopyAuthPublicKeyToClipboard.Text = "&Copy";
            this.btnCopyAuthPublicKeyToClipboard.Click += new System.EventHandler(this.btnCopyAuthPublicKeyToClipboard_Click);
            // 
            // btnCopyRegistrationKeyToClipboard
            // 
            this.btnCopyRegistrationKeyToClipboard.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCopyRegistrationKeyToClipboard.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCopyRegistrationKeyToClipboard.Location = new System.Drawing.Point(368, 6);
            this.btnCopyRegistrationKeyToClipboard.Margin = new System.Windows.Forms.Padding(4);
            this.btnCopyRegistrationKeyToClipboard.Name = "btnCopyRegistrationKeyToClipboard";
            this.btnCopyRegistrationKeyToClipboard.Size = new System.Drawing.Size(132, 28);
            this.btnCopyRegistrationKeyToClipboard.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCopyRegistrationKeyToClipboard.TabIndex = 4;
            this.btnCopyRegistrationKeyToClipboard.Text = "&Copy";
            this.btnCopyRegistrationKeyToClipboard.Click += new System.EventHandler(this.btnCopyRegistrationKeyToClipboard_Click);
            // 
            // paneAuth
            // 
            this.paneAuth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.paneAuth.BackColor = System.Drawing.Color.White;
            this.paneAuth.CanvasColor = System.Drawing.SystemColors.Control;
            this.paneAuth.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.paneAuth.Controls.Add(this.labelX7);
            this.paneAuth.Controls.Add(this.pictureBox2);
            this.paneAuth.Controls.Add(this.labelX6);
            this.paneAuth.Controls.Add(this.btnCopyAuthPublicKeyToClipboard);
            this.paneAuth.DisabledBackColor = System.Drawing.Color.Empty;
            this.paneAuth.Location = new System.Drawing.Point(16, 420);
            this.paneAuth.Margin = new System.Windows.Forms.Padding(4);
            this.paneAuth.Name = "paneAuth";
            this.paneAuth.Size = new System.Drawing.Size(1054, 124);
            this.paneAuth.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.paneAuth.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.paneAuth.Style.BackColorGradientAngle = 90;
            this.paneAuth.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneAuth.Style.BorderBottomWidth = 1;
            this.paneAuth.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.paneAuth.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneAuth.Style.BorderLeftWidth = 1;
            this.paneAuth.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneAuth.Style.BorderRightWidth = 1;
            this.paneAuth.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneAuth.Style.BorderTopWidth = 1;
            this.paneAuth.Style.CornerDiameter = 4;
            this.paneAuth.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.paneAuth.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.paneAuth.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.paneAuth.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.paneAuth.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.paneAuth.TabIndex = 35;
            this.paneAuth.Text = "Agents Authentication Key";
            // 
            // labelX7
            // 
            this.labelX7.AutoSize = true;
            this.labelX7.BackColor = System.Drawing.Color.Transparent;
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Location = new System.Drawing.Point(18, 43);
            this.labelX7.Margin = new System.Windows.Forms.Padding(4);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(716, 32);
            this.labelX7.TabIndex = 35;
            this.labelX7.Text = resources.GetString("labelX7.Text");
            this.labelX7.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.labelX7_MarkupLinkClick);
            // 
            // labelX6
            // 
            this.labelX6.AutoSize = true;
            this.labelX6.BackColor = System.Drawing.Color.Transparent;
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Location = new System.Drawing.Point(18, 11);
            this.labelX6.Margin = new System.Windows.Forms.Padding(4);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(294, 17);
            this.labelX6.TabIndex = 2;
            this.labelX6.Text = "Copy the agent authentication key to the clipboard.";
            // 
            // paneRegistrationKey
            // 
            this.paneRegistrationKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.paneRegistrationKey.BackColor = System.Drawing.Color.White;
            this.paneRegistrationKey.CanvasColor = System.Drawing.SystemColors.Control;
            this.paneRegistrationKey.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.paneRegistrationKey.Controls.Add(this.labelX9);
            this.paneRegistrationKey.Controls.Add(this.pictureBox5);
            this.paneRegistrationKey.Controls.Add(this.labelX8);
            this.paneRegistrationKey.Controls.Add(this.btnCopyRegistrationKeyToClipboard);
            this.paneRegistrationKey.DisabledBackColor = System.Drawing.Color.Empty;
            this.paneRegistrationKey.Location = new System.Drawing.Point(16, 550);
            this.paneRegistrationKey.Margin = new System.Windows.Forms.Padding(4);
            this.paneRegistrationKey.Name = "paneRegistrationKey";
            this.paneRegistrationKey.Size = new System.Drawing.Size(1054, 124);
            this.paneRegistrationKey.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.paneRegistrationKey.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.paneRegistrationKey.Style.BackColorGradientAngle = 90;
            this.paneRegistrationKey.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneRegistrationKey.Style.BorderBottomWidth = 1;
            this.paneRegistrationKey.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.paneRegistrationKey.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneRegistrationKey.Style.BorderLeftWidth = 1;
            this.paneRegistrationKey.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneRegistrationKey.Style.BorderRightWidth = 1;
            this.paneRegistrationKey.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.paneRegistrationKey.Style.BorderTopWidth = 1;
            this.paneRegistrationKey.Style.CornerDiameter = 4;
            this.paneRegistrationKey.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.paneRegistrationKey.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.paneRegistrationKey.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.paneRegistrationKey.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.paneRegistrationKey.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.paneRegistrationKey.TabIndex = 35;
            this.paneRegistrationKey.Text = "Agent Registration Key";
            // 
            // labelX9
            // 
            this.labelX9.AutoSize = true;
            this.labelX9.BackColor = System.Drawing.Color.Transparent;
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Location = new System.Drawing.Point(18, 43);
            this.labelX9.Margin = new System.Windows.Forms.Padding(4);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(716, 32);
            this.labelX9.TabIndex = 35;
            this.labelX9.Text = resources.GetString("labelX9.Text");
            this.labelX9.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.labelX7_MarkupLinkClick);
            // 
            // labelX8
            // 
            this.labelX8.AutoSize = true;
            this.labelX8.BackColor = System.Drawing.Color.Transparent;
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Location = new System.Drawing.Point(18, 11);
            this.labelX8.Margin = new System.Windows.Forms.Padding(4);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(278, 17);
            this.labelX8.TabIndex = 2;
            this.labelX8.Text = "Copy the agent registration key to the clipboard.";
            // 
            // ckbForceEncryption
            // 
            this.ckbForceEncryption.BackColor = System.Drawing.Color.Transparent;
            this.ckbForceEncryption.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbForceEncryption.Location = new System.Drawing.Point(16, 278);
            this.ckbForceEncryption.Margin = new System.Windows.Forms.Padding(4);
            this.ckbForceEncryption.Name = "ckbForceEncryption";
            this.ckbForceEncryption.Size = new System.Drawing.Size(286, 28);
            this.ckbForceEncryption.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbForceEncryption.TabIndex = 36;
            this.ckbForceEncryption.Text = "Use only encrypted communication";
            this.ckbForceEncryption.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // cbxEnableAgentManager
            // 
            this.cbxEnableAgentManager.BackColor = System.Drawing.Color.Transparent;
            this.cbxEnableAgentManager.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxEnableAgentManager.Location = new System.Drawing.Point(16, 313);
            this.cbxEnableAgentManager.Margin = new System.Windows.Forms.Padding(4);
            this.cbxEnableAgentManager.Name = "cbxEnableAgentManager";
            this.cbxEnableAgentManager.Size = new System.Drawing.Size(277, 28);
            this.cbxEnableAgentManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxEnableAgentManager.TabIndex = 40;
            this.cbxEnableAgentManager.Text = "Enable Agent Manager";
            this.cbxEnableAgentManager.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // cbxEnableOutboundCommunication
            // 
            this.cbxEnableOutboundCommunication.BackColor = System.Drawing.Color.Transparent;
            this.cbxEnableOutboundCommunication.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxEnableOutboundCommunication.Location = new System.Drawing.Point(16, 344);
            this.cbxEnableOutboundCommunication.Margin = new System.Windows.Forms.Padding(4);
            this.cbxEnableOutboundCommunication.Name = "cbxEnableOutboundCommunication";
            this.cbxEnableOutboundCommunication.Size = new System.Drawing.Size(293, 28);
            this.cbxEnableOutboundCommunication.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxEnableOutboundCommunication.TabIndex = 41;
            this.cbxEnableOutboundCommunication.Text = "Enable Agent Outbound Communication";
            this.cbxEnableOutboundCommunication.CheckedChanged += new System.EventHandler(this.settings_ValueChanged);
            // 
            // pnlDoc
            // 
            this.pnlDoc.AutoScroll = true;
            this.pnlDoc.AutoScrollMinSize = new System.Drawing.Size(0, 640);
            this.pnlDoc.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlDoc.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlDoc.Controls.Add(this.cbAutoDeployFromMonitor);
            this.pnlDoc.Controls.Add(this.cbxEnableAgentManager);
            this.pnlDoc.Controls.Add(this.cbxEnableOutboundCommunication);
            this.pnlDoc.Controls.Add(this.pictureBox4);
            this.pnlDoc.Controls.Add(this.pictureBox3);
            this.pnlDoc.Controls.Add(this.pictureBox6);
            this.pnlDoc.Controls.Add(this.ckbForceEncryption);
            this.pnlDoc.Controls.Add(this.paneAuth);
            this.pnlDoc.Controls.Add(this.paneRegistrationKey);
            this.pnlDoc.Controls.Add(this.cbAllowUnsupported);
            this.pnlDoc.Controls.Add(this.btnIcon);
            this.pnlDoc.Controls.Add(this.txtIconName);
            this.pnlDoc.Controls.Add(this.cbIcon);
            this.pnlDoc.Controls.Add(this.cbInstallRPMs);
            this.pnlDoc.Controls.Add(this.labelX5);
            this.pnlDoc.Controls.Add(this.cbInstalledAgentMode);
            this.pnlDoc.Controls.Add(this.labelX4);
            this.pnlDoc.Controls.Add(this.cbAutoDeploy);
            this.pnlDoc.Controls.Add(this.linkLabelMSIAgent);
            this.pnlDoc.Controls.Add(this.numPort);
            this.pnlDoc.Controls.Add(this.labelX3);
            this.pnlDoc.Controls.Add(this.iKeepConnectedInterval);
            this.pnlDoc.Controls.Add(this.labelX2);
            this.pnlDoc.Controls.Add(this.labelX1);
            this.pnlDoc.Controls.Add(this.cbCheckPreRequisites);
            this.pnlDoc.Controls.Add(this.cbCheckPing);
            this.pnlDoc.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlDoc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDoc.Location = new System.Drawing.Point(0, 107);
            this.pnlDoc.Margin = new System.Windows.Forms.Padding(4);
            this.pnlDoc.Name = "pnlDoc";
            this.pnlDoc.Size = new System.Drawing.Size(1088, 681);
            this.pnlDoc.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlDoc.Style.BackColor1.Color = System.Drawing.Color.White;
            this.pnlDoc.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlDoc.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlDoc.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlDoc.Style.GradientAngle = 90;
            this.pnlDoc.TabIndex = 5;
            // 
            // ucAgentSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlDoc);
            this.Controls.Add(this.pnlTop);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(1088, 331);
            this.Name = "ucAgentSettings";
            this.Size = new System.Drawing.Size(1088, 788);
            ((System.ComponentModel.ISupportInitialize)(this.iKeepConnectedInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._admControlsComponent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.paneAuth.ResumeLayout(false);
            this.paneAuth.PerformLayout();
            this.paneRegistrationKey.ResumeLayout(false);
            this.paneRegistrationKey.PerformLayout();
            this.pnlDoc.ResumeLayout(false);
            this.pnlDoc.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose; it owns the style manager, the
        /// ADM component and the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbCheckPing;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbCheckPreRequisites;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.Editors.IntegerInput iKeepConnectedInterval;
		private DevComponents.DotNetBar.LabelX labelX3;
		private DevComponents.Editors.IntegerInput numPort;
		private System.Windows.Forms.Panel pnlTop;
		private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private LinkLabel linkLabelMSIAgent;
        private ucLabelHeader ucLabelHeader1;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbAutoDeploy;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbInstalledAgentMode;
        private DevComponents.DotNetBar.LabelX labelX5;
        private ADMControlsComponent _admControlsComponent;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbInstallRPMs;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbIcon;
        private TextBox txtIconName;
        private Button btnIcon;
        private OpenFileDialog openFileDialog1;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbAllowUnsupported;
        private ToolTip toolTip1;
        private DevComponents.DotNetBar.ButtonX btnCopyAuthPublicKeyToClipboard;
        private DevComponents.DotNetBar.ButtonX btnCopyRegistrationKeyToClipboard;
        private DevComponents.DotNetBar.Controls.GroupPanel paneAuth;
        private DevComponents.DotNetBar.Controls.GroupPanel paneRegistrationKey;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.LabelX labelX8;
        private DevComponents.DotNetBar.LabelX labelX9;
        private PictureBox pictureBox2;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbForceEncryption;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxEnableAgentManager;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxEnableOutboundCommunication;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbAutoDeployFromMonitor;
        private DevComponents.DotNetBar.PanelEx pnlDoc;

        #endregion designer-generated code
    }
}
