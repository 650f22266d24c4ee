/*
 * Shows a shared script action's name, image, description and credits, and returns the user's
 * choice as a DialogResult. Init must be called before the dialog is shown; it stores the
 * descriptor and repository that the license link uses later. The OK button stays disabled until
 * the license checkbox is ticked. The button's text also tracks the step: at the "Next" text, a
 * click swaps the details page for the permissions page, and at the "Add Action" text, a click
 * closes the dialog with OK. The caller can then read GetSelectedPermissions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using paConsole.UI.SBA;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public class AddSBAActionDialog : MetroForm
    {
        #region fields

        /// <summary>
        /// The button text also records the step, so btnOK_Click compares against these exact
        /// strings; '&amp;' marks the access key.
        /// </summary>
        private const string ADD_ACTION_TEXT = "A&dd Action";
        private const string NEXT_TEXT = "&Next";
        private RepositoryBase _repository;
        private SBADescriptor _sbaDescriptor;

        #endregion fields

        #region Ctor

        public AddSBAActionDialog()
        {
            InitializeComponent();

            // Tab headers are hidden, so the page shown is whichever tab remains; permissions
            // stays out until the Next click.
            tabControl2.Tabs.Remove(tabPermissions);
        }

        #endregion Ctor

        #region UI event

        /// <summary>
        /// Forwards to the permissions control, so the result reflects what the user chose on the
        /// permissions page.
        /// </summary>
        public SelectedPermissions GetSelectedPermissions()
        {
            return ucSBAPermissions1.GetSelectedPermissions();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A text of Next means the permissions page has not been shown yet; any other text
            // ends the dialog.
            if (btnOK.Text.CompareTo(NEXT_TEXT) == 0)
            {
                btnOK.Text = ADD_ACTION_TEXT;
                // The details tab is removed before permissions is added, so permissions is left
                // as the only and visible tab.
                tabControl2.Tabs.Remove(tabAddShared);
                tabControl2.Tabs.Add(tabPermissions);
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion UI event

        #region Public Methods

        /// <summary>
        /// sba is dereferenced without a check, so a null descriptor throws here.
        /// </summary>
        public void Init(SBADescriptor sba, RepositoryBase repository, bool isAutomatedByDefault, bool isFirstDownload)
        {
            _sbaDescriptor = sba;

            _repository = repository;

            // Basic
            lblActionName.Text = sba.Name;
            txtDescription.Text = Utils.LF2CRLF(sba.Description);
            sbaImage.Image = sba.GetImage();

            // With no image, the picture box is hidden and the flow panel moves the name to the
            // left.
            if (sbaImage.Image == null)
            {
                sbaImage.Visible = false;
            }

            if (sba.ShareDescriptor != null && !string.IsNullOrEmpty(sba.ShareDescriptor.Credits))
            {
                txtCredits.Text = Utils.LF2CRLF(sba.ShareDescriptor.Credits);
            }

            // Only owners or users allowed to change root permissions get the permissions step;
            // others get the final text now, so one click closes the dialog.
            if (SecurityPolicyFactory.Instance.IsOwner || SecurityPolicyFactory.Instance.IsAllowedChangeRootPermissions())
            {
                ucSBAPermissions1.Init(sba, isAutomatedByDefault, isFirstDownload);
            }
            else
            {
                btnOK.Text = ADD_ACTION_TEXT;
            }
        }

        #endregion Public Methods

        #region UI events

        private void ckbAcceptLicenseAgreement_CheckedChanged(object sender, EventArgs e)
        {
            // Unticking disables OK on either page, including Enter through AcceptButton.
            this.btnOK.Enabled = ckbAcceptLicenseAgreement.Checked;
        }

        private void lblLicenseAgreement_Click(object sender, EventArgs e)
        {
            try
            {
                // A repository of another type or a null field fails in this block and lands in
                // the catch below as a message.
                var repo = (SBACloudRepository)_repository;
                string eulaVersion = _sbaDescriptor.EULAVersion;
                string eula = repo.GetEULA(eulaVersion);
                // A null or empty agreement gets a notice instead of an empty viewer.
                if (string.IsNullOrEmpty(eula))
                {
                    MessageBoxEx.Show("License Agreement is not available.");
                    return;
                }

                using (var form = new SBAEula())
                {
                    form.Init(eula);
                    form.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                // Any failure is shown with the nested exception text, and the dialog stays open.
                MessageBoxEx.Show("Error during get license agreement.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }
        #endregion UI events

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private ButtonX btnOK;
        private ButtonX btnCancel;
        private TextBoxX txtDescription;
        private TextBoxX txtCredits;
        private LabelX labelX2;
        private LabelX labelX1;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBoxX ckbAcceptLicenseAgreement;
        private PictureBox sbaImage;
        private LabelX lblActionName;
        private StyleManagerAmbient styleManagerAmbient1;
        private LabelX lblLicenseAgreement;
        private Panel panel1;
        private ucSBAPermissions ucSBAPermissions1;
        private FlowLayoutPanel flowLayoutPanel1;
        private DevComponents.DotNetBar.TabControl tabControl2;
        private TabControlPanel tabControlPanel2;
        private TabItem tabPermissions;
        private TabControlPanel tabControlPanel1;
        private TabItem tabAddShared;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSBAActionDialog));
            this.btnOK = new ButtonX();
            this.btnCancel = new ButtonX();
            this.txtDescription = new TextBoxX();
            this.txtCredits = new TextBoxX();
            this.labelX2 = new LabelX();
            this.labelX1 = new LabelX();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.ckbAcceptLicenseAgreement = new CheckBoxX();
            this.lblLicenseAgreement = new LabelX();
            this.sbaImage = new PictureBox();
            this.lblActionName = new LabelX();
            this.styleManagerAmbient1 = new StyleManagerAmbient(this.components);
            this.ucSBAPermissions1 = new ucSBAPermissions();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tabControl2 = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel1 = new TabControlPanel();
            this.tabAddShared = new TabItem(this.components);
            this.tabControlPanel2 = new TabControlPanel();
            this.tabPermissions = new TabItem(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sbaImage)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl2)).BeginInit();
            this.tabControl2.SuspendLayout();
            this.tabControlPanel1.SuspendLayout();
            this.tabControlPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibilityRole = AccessibleRole.PushButton;
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new Point(426, 549);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = NEXT_TEXT;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(507, 549);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = Color.White;
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Border.CornerType = eCornerType.Square;
            this.txtDescription.DisabledBackColor = Color.White;
            this.txtDescription.Dock = DockStyle.Fill;
            this.txtDescription.ForeColor = Color.Black;
            this.txtDescription.Location = new Point(103, 3);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.PreventEnterBeep = true;
            this.txtDescription.ReadOnly = true;
            this.txtDescription.Size = new Size(482, 210);
            this.txtDescription.TabIndex = 17;
            this.txtDescription.Text = " ";
            // 
            // txtCredits
            // 
            this.txtCredits.BackColor = Color.White;
            this.txtCredits.Border.Class = "TextBoxBorder";
            this.txtCredits.Border.CornerType = eCornerType.Square;
            this.txtCredits.DisabledBackColor = Color.White;
            this.txtCredits.Dock = DockStyle.Fill;
            this.txtCredits.ForeColor = Color.Black;
            this.txtCredits.Location = new Point(103, 219);
            this.txtCredits.Multiline = true;
            this.txtCredits.Name = "txtCredits";
            this.txtCredits.PreventEnterBeep = true;
            this.txtCredits.ReadOnly = true;
            this.txtCredits.Size = new Size(482, 210);
            this.txtCredits.TabIndex = 16;
            this.txtCredits.Text = " ";
            // 
            // labelX2
            // 
            this.labelX2.BackColor = Color.White;
            this.labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX2.Dock = DockStyle.Top;
            this.labelX2.ForeColor = Color.Black;
            this.labelX2.Location = new Point(3, 3);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new Size(94, 23);
            this.labelX2.TabIndex = 15;
            this.labelX2.Text = "Description :";
            // 
            // labelX1
            // 
            this.labelX1.BackColor = Color.White;
            this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX1.Dock = DockStyle.Top;
            this.labelX1.ForeColor = Color.Black;
            this.labelX1.Location = new Point(3, 219);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(94, 23);
            this.labelX1.TabIndex = 14;
            this.labelX1.Text = "Credits :";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.White;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelX2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtCredits, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtDescription, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelX1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ForeColor = Color.Black;
            this.tableLayoutPanel1.Location = new Point(1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(588, 453);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ckbAcceptLicenseAgreement);
            this.panel1.Controls.Add(this.lblLicenseAgreement);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(103, 435);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(482, 15);
            this.panel1.TabIndex = 18;
            // 
            // ckbAcceptLicenseAgreement
            // 
            this.ckbAcceptLicenseAgreement.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.ckbAcceptLicenseAgreement.AutoSize = true;
            this.ckbAcceptLicenseAgreement.BackColor = Color.White;
            this.ckbAcceptLicenseAgreement.BackgroundStyle.CornerType = eCornerType.Square;
            this.ckbAcceptLicenseAgreement.Cursor = Cursors.Hand;
            this.ckbAcceptLicenseAgreement.ForeColor = Color.Black;
            this.ckbAcceptLicenseAgreement.Location = new Point(3, 0);
            this.ckbAcceptLicenseAgreement.Name = "ckbAcceptLicenseAgreement";
            this.ckbAcceptLicenseAgreement.Size = new Size(141, 17);
            this.ckbAcceptLicenseAgreement.Style = eDotNetBarStyle.StyleManagerControlled;
            this.ckbAcceptLicenseAgreement.TabIndex = 19;
            this.ckbAcceptLicenseAgreement.Text = "I &accept the terms of the ";
            this.ckbAcceptLicenseAgreement.CheckedChanged += new EventHandler(this.ckbAcceptLicenseAgreement_CheckedChanged);
            // 
            // lblLicenseAgreement
            // 
            this.lblLicenseAgreement.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblLicenseAgreement.Cursor = Cursors.Hand;
            this.lblLicenseAgreement.Font = new Font("Segoe UI", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.lblLicenseAgreement.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lblLicenseAgreement.Location = new Point(150, -3);
            this.lblLicenseAgreement.Name = "lblLicenseAgreement";
            this.lblLicenseAgreement.Size = new Size(108, 23);
            this.lblLicenseAgreement.TabIndex = 22;
            this.lblLicenseAgreement.Text = "License Agreement";
            this.lblLicenseAgreement.Click += new EventHandler(this.lblLicenseAgreement_Click);
            // 
            // sbaImage
            // 
            this.sbaImage.BackColor = Color.White;
            this.sbaImage.ForeColor = Color.Black;
            this.sbaImage.Location = new Point(3, 3);
            this.sbaImage.Name = "sbaImage";
            this.sbaImage.Size = new Size(59, 48);
            this.sbaImage.SizeMode = PictureBoxSizeMode.CenterImage;
            this.sbaImage.TabIndex = 20;
            this.sbaImage.TabStop = false;
            // 
            // lblActionName
            // 
            this.lblActionName.AutoSize = true;
            this.lblActionName.BackColor = Color.White;
            this.lblActionName.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblActionName.Font = new Font("Segoe UI", 13F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblActionName.ForeColor = Color.SteelBlue;
            this.lblActionName.Location = new Point(75, 15);
            this.lblActionName.Margin = new Padding(10, 15, 3, 3);
            this.lblActionName.Name = "lblActionName";
            this.lblActionName.Size = new Size(109, 26);
            this.lblActionName.TabIndex = 21;
            this.lblActionName.Text = "Action Name";
            // 
            // ucSBAPermissions1
            // 
            this.ucSBAPermissions1.BackColor = Color.White;
            this.ucSBAPermissions1.Dock = DockStyle.Fill;
            this.ucSBAPermissions1.Location = new Point(1, 1);
            this.ucSBAPermissions1.MinimumSize = new Size(588, 453);
            this.ucSBAPermissions1.Name = "ucSBAPermissions1";
            this.ucSBAPermissions1.Padding = new Padding(10, 0, 10, 10);
            this.ucSBAPermissions1.Size = new Size(588, 453);
            this.ucSBAPermissions1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.sbaImage);
            this.flowLayoutPanel1.Controls.Add(this.lblActionName);
            this.flowLayoutPanel1.Location = new Point(10, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(592, 54);
            this.flowLayoutPanel1.TabIndex = 25;
            // 
            // tabControl2
            // 
            this.tabControl2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabControl2.BackColor = Color.White;
            this.tabControl2.CanReorderTabs = true;
            this.tabControl2.ColorScheme.TabBackground = Color.White;
            this.tabControl2.ColorScheme.TabBackground2 = Color.White;
            this.tabControl2.ColorScheme.TabBackgroundGradientAngle = 0;
            this.tabControl2.ColorScheme.TabBorder = Color.White;
            this.tabControl2.ColorScheme.TabItemBackground = Color.White;
            this.tabControl2.ColorScheme.TabItemBackground2 = Color.White;
            this.tabControl2.ColorScheme.TabItemBackgroundGradientAngle = 0;
            this.tabControl2.ColorScheme.TabItemBorder = Color.White;
            this.tabControl2.ColorScheme.TabItemBorderDark = Color.White;
            this.tabControl2.ColorScheme.TabItemHotBackground = Color.White;
            this.tabControl2.ColorScheme.TabItemHotBackground2 = Color.White;
            this.tabControl2.ColorScheme.TabItemHotBackgroundGradientAngle = 0;
            this.tabControl2.ColorScheme.TabItemHotBorder = Color.White;
            this.tabControl2.ColorScheme.TabItemHotBorderDark = Color.White;
            this.tabControl2.ColorScheme.TabItemHotBorderLight = Color.White;
            this.tabControl2.ColorScheme.TabItemSelectedBackground = Color.White;
            this.tabControl2.ColorScheme.TabItemSelectedBackground2 = Color.White;
            this.tabControl2.ColorScheme.TabItemSelectedBackgroundGradientAngle = 0;
            this.tabControl2.ColorScheme.TabItemSelectedBorder = Color.White;
            this.tabControl2.ColorScheme.TabItemSeparator = Color.White;
            this.tabControl2.ColorScheme.TabItemSeparatorShade = Color.White;
            this.tabControl2.ColorScheme.TabPanelBackground = Color.White;
            this.tabControl2.ColorScheme.TabPanelBackground2 = Color.White;
            this.tabControl2.ColorScheme.TabPanelBackgroundGradientAngle = 0;
            this.tabControl2.ColorScheme.TabPanelBorder = Color.White;
            this.tabControl2.Controls.Add(this.tabControlPanel1);
            this.tabControl2.Controls.Add(this.tabControlPanel2);
            this.tabControl2.ForeColor = Color.Black;
            this.tabControl2.Location = new Point(12, 63);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedTabFont = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.tabControl2.SelectedTabIndex = 0;
            this.tabControl2.ShowFocusRectangle = false;
            this.tabControl2.Size = new Size(590, 481);
            this.tabControl2.TabIndex = 26;
            this.tabControl2.TabLayoutType = eTabLayoutType.FixedWithNavigationBox;
            this.tabControl2.Tabs.Add(this.tabAddShared);
            this.tabControl2.Tabs.Add(this.tabPermissions);
            this.tabControl2.TabsVisible = false;
            this.tabControl2.Text = "tabControl2";
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.Controls.Add(this.tableLayoutPanel1);
            this.tabControlPanel1.DisabledBackColor = Color.Empty;
            this.tabControlPanel1.Dock = DockStyle.Fill;
            this.tabControlPanel1.Location = new Point(0, 26);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new Padding(1);
            this.tabControlPanel1.Size = new Size(590, 455);
            this.tabControlPanel1.Style.BackColor1.Color = Color.White;
            this.tabControlPanel1.Style.BackColor2.Color = Color.White;
            this.tabControlPanel1.Style.Border = eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = Color.White;
            this.tabControlPanel1.Style.BorderSide = ((eBorderSide)(((eBorderSide.Left | eBorderSide.Right) | eBorderSide.Bottom)));
            this.tabControlPanel1.TabIndex = 1;
            this.tabControlPanel1.TabItem = this.tabAddShared;
            // 
            // tabAddShared
            // 
            this.tabAddShared.AttachedControl = this.tabControlPanel1;
            this.tabAddShared.BorderColor = Color.White;
            this.tabAddShared.DarkBorderColor = Color.White;
            this.tabAddShared.LightBorderColor = Color.White;
            this.tabAddShared.Name = "tabAddShared";
            this.tabAddShared.Text = "tabItem1";
            // 
            // tabControlPanel2
            // 
            this.tabControlPanel2.Controls.Add(this.ucSBAPermissions1);
            this.tabControlPanel2.DisabledBackColor = Color.Empty;
            this.tabControlPanel2.Dock = DockStyle.Fill;
            this.tabControlPanel2.Location = new Point(0, 26);
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Padding = new Padding(1);
            this.tabControlPanel2.Size = new Size(590, 455);
            this.tabControlPanel2.Style.BackColor1.Color = Color.White;
            this.tabControlPanel2.Style.BackColor2.Color = Color.White;
            this.tabControlPanel2.Style.Border = eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = Color.White;
            this.tabControlPanel2.Style.BorderSide = ((eBorderSide)(((eBorderSide.Left | eBorderSide.Right) | eBorderSide.Bottom)));
            this.tabControlPanel2.TabIndex = 5;
            this.tabControlPanel2.TabItem = this.tabPermissions;
            // 
            // tabPermissions
            // 
            this.tabPermissions.AttachedControl = this.tabControlPanel2;
            this.tabPermissions.BorderColor = Color.White;
            this.tabPermissions.DarkBorderColor = Color.White;
            this.tabPermissions.LightBorderColor = Color.White;
            this.tabPermissions.Name = "tabPermissions";
            this.tabPermissions.Text = "tabItem2";
            // 
            // AddSBAActionDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(606, 578);
            this.Controls.Add(this.tabControl2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.DoubleBuffered = true;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, eAmbientSettings.None);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(622, 617);
            this.Name = "AddSBAActionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add a shared Script Action";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sbaImage)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl2)).EndInit();
            this.tabControl2.ResumeLayout(false);
            this.tabControlPanel1.ResumeLayout(false);
            this.tabControlPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
