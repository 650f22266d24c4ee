/*
 * A WinForms panel that gathers a source account, a target account and options for moving NTFS
 * access entries on one file or folder, and packs them into an NTFSPermissionSet. The host must
 * call CreateAdvancedControl first, because the instance panel it builds is used by
 * InitFilesDashbordUC, Validate and GetFilesDashbordUCResponse. InitFilesDashbordUC then takes the
 * path and its file or folder map, Validate checks the inputs, and GetFilesDashbordUCResponse
 * reads the form. The browse buttons open an object picker whose first pick fills an account box
 * and saves that account's SID in a field. Editing a box clears its error icon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dashboards.Shared;
using System.DirectoryServices;
using CalnoRix.Common;
using CalnoRix.FileMasterUI.UC;
using CalnoRix.NTFSPermissions;
using CalnoRix.FileMasterEngine;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucMigrationSingle : UserControl, IFilesDashboardUC
    {
        private NTFSPermissionSet m_permissions;
        /// <summary>
        /// Set only by the picker, so a name typed by hand leaves this null or holding the SID of
        /// an earlier pick.
        /// </summary>
        private string m_sourceAccountSid; 
        private string m_targetAccountSid;
        private FileSystemObjectType m_type;
        /// <summary>
        /// Only one of these two maps is filled, chosen by the object type; the other stays null
        /// and is passed on as null to advinstance.Init.
        /// </summary>
        protected Dictionary<string, EngineFileInfo> _files;
        protected Dictionary<string, EngineFolderInfo> _folders;
        protected int _originalHeight;
        /// <summary>
        /// Created by CreateAdvancedControl. Until then it is null, and Init, Validate and the
        /// response call would throw.
        /// </summary>
        private ucAdvInstances advinstance;

        private IContainer components;
        private ErrorProvider m_errorProvider;
        protected DevComponents.DotNetBar.LabelX labelX2;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtTargetAccount;
        private RadioButton rbReplace;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtSourceAccount;
        protected DevComponents.DotNetBar.LabelX label2;
        private RadioButton rbAdd;
        protected DevComponents.DotNetBar.LabelX label4;
        private CheckBox ckbRecoursive;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtPath;
        protected DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.ButtonX btnBrowseUserTarget;
        private DevComponents.DotNetBar.ButtonX btnBrowseUserSource;
        private ObjectPicker.ObjectPickerComponent ObjectPickerComponent1;

        public ucMigrationSingle()
        {
            InitializeComponent();
            // Records the 150-pixel height that InitializeComponent sets.
            _originalHeight = this.Size.Height;
        }

        #region IFilesDashboardUC Members

        public NTFSPermissionSet Permissions
        {
            get { return m_permissions; }
            set { m_permissions = value; }
        }

        private ProviderDescriptor[] m_selectedInstances;
        public ProviderDescriptor[] SelectedInstances
        {
            get { return m_selectedInstances; }
            protected set { m_selectedInstances = value; }
        }

        private string m_fullPath;
        public string FullPath
        {
            get { return m_fullPath; }
            protected set { m_fullPath = value; }
        }

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            // A user domain equal to the machine name means a local, non-domain logon. The domain
            // picker is then turned off, and account names must be typed.
            if (Environment.UserDomainName == Environment.MachineName)
            {
                this.btnBrowseUserTarget.Enabled = false;
                this.btnBrowseUserSource.Enabled = false;
            }


            // Tag must hold a FileSystemObjectType, or the cast throws. Any other enum value skips
            // both cases and sets up no instances.
            m_type = (FileSystemObjectType)request.Tag;
            Permissions = new NTFSPermissionSet(m_type);
            switch (m_type)
            {
                case FileSystemObjectType.File:
                    {
                        // Keeps only the name part. For example "C:\Data\Report.TXT" gives
                        // "Report.TXT", which is looked up as "report.txt". Keys in Files must
                        // therefore be lowercase names, and a missing key throws.
                        FullPath = System.IO.Path.GetFileName(request.Path);
                        _files = request.Files;
                        advinstance.Init(_folders, _files, _files[FullPath.ToLower()].Instances.Keys.ToArray(), request.CheckedInstances);
                    }
                    break;
                case FileSystemObjectType.Folder:
                    {
                        // Folders are keyed by the whole path in lowercase.
                        FullPath = request.Path;
                        _folders = request.Folders;
                        advinstance.Init(_folders, _files, _folders[FullPath.ToLower()].Instances.Keys.ToArray(), request.CheckedInstances);
                    }
                    break;
            }
            // Shows the full request path even for a file, whose FullPath holds only the name.
            txtPath.Text = request.Path;
            return "Migrate";
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            m_errorProvider.SetError(this.txtPath, null);
        }

        public Control CreateAdvancedControl()
        {
            advinstance = new ucAdvInstances();
            return advinstance;
        }

        private void txtSourceAccount_TextChanged(object sender, EventArgs e)
        {
            m_errorProvider.SetError(this.txtSourceAccount, null);
        }

        private void txtTargetAccount_TextChanged(object sender, EventArgs e)
        {
            m_errorProvider.SetError(this.txtTargetAccount, null);
        }
        private void btnBrowseSourceUser_Click(object sender, EventArgs e)
        {
            try
            {
                // Key preview is switched off before the picker opens and turned back on only by
                // the button's Leave handler.
                if (this.ParentForm != null) { this.ParentForm.KeyPreview = false; }

                ObjectPicker.ADObject[] selObjs = this.ObjectPickerComponent1.ShowDialog(this);

                // MultiSelect is on, but only the first pick is used. An empty array throws on the
                // index, and the catch below then shows the error.
                if (selObjs == null || selObjs[0] == null)
                    return;

                // Setting Text fires TextChanged, which clears the icon. The error must therefore
                // be set after this line, not before.
                this.txtSourceAccount.Text = GetFormattedName(selObjs[0]);
                if (string.IsNullOrEmpty(this.txtSourceAccount.Text))
                    m_errorProvider.SetError(this.txtSourceAccount, "Failed retrieve account name.");

                // If GetSid throws, the box keeps the new name while the SID field keeps its old
                // value.
                m_sourceAccountSid = selObjs[0].GetSid().Value;
            }
            catch
            {
                m_errorProvider.SetError(this.txtSourceAccount, "Failed retrieve account name.");
            }
        }

        /// <summary>
        /// Returns the picked object's login name, or an empty string when the object is null or
        /// the lookup throws.
        /// </summary>
        private string GetFormattedName(ObjectPicker.ADObject selObjs)
        {
            try 
            {
                if (selObjs == null)
                    return string.Empty;

                return selObjs.GetLoginName();           
            }
            catch 
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same flow as the source button, filling the target box and SID.
        /// </summary>
        private void btnBrowseUserTarget_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ParentForm != null) { this.ParentForm.KeyPreview = false; }

                ObjectPicker.ADObject[] selObjs = this.ObjectPickerComponent1.ShowDialog(this);

                if (selObjs == null || selObjs[0] == null)
                    return;

                this.txtTargetAccount.Text = GetFormattedName(selObjs[0]);
                if (string.IsNullOrEmpty(this.txtTargetAccount.Text))
                    m_errorProvider.SetError(this.txtTargetAccount, "Failed retrieve account name.");

                m_targetAccountSid = selObjs[0].GetSid().Value;
            }
            catch
            {
                m_errorProvider.SetError(this.txtTargetAccount, "Failed retrieve account name.");
            }
        }

        /// <summary>
        /// Turns key preview back on once focus leaves the button after the picker closes.
        /// </summary>
        private void btnBrowseUserSource_Leave(object sender, EventArgs e)
        {
            if (this.ParentForm != null) { this.ParentForm.KeyPreview = true; }
        }

        private void btnBrowseUserTarget_Leave(object sender, EventArgs e)
        {
            if (this.ParentForm != null) { this.ParentForm.KeyPreview = true; }
        }

        /// <summary>
        /// Stops at the first failing check, so at most one new error icon appears per call. The
        /// instance panel is checked first. The SID fields are not checked, so typed names pass.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (!(advinstance.ValidateChildControl()))
                return false;

            // A path that is only spaces is not empty and passes.
            if (string.IsNullOrEmpty(this.txtPath.Text))
            {
                m_errorProvider.SetIconAlignment(this.txtPath, ErrorIconAlignment.MiddleLeft);
                m_errorProvider.SetError(this.txtPath, "Please insert source path.");
                return false;
            }

            if (string.IsNullOrEmpty(this.txtSourceAccount.Text))
            {
                m_errorProvider.SetIconAlignment(this.txtSourceAccount, ErrorIconAlignment.MiddleLeft);
                m_errorProvider.SetError(this.txtSourceAccount, "Please insert account.");
                return false;
            }

            if (string.IsNullOrEmpty(this.txtTargetAccount.Text))
            {
                m_errorProvider.SetIconAlignment(this.txtTargetAccount, ErrorIconAlignment.MiddleLeft);
                m_errorProvider.SetError(this.txtTargetAccount, "Please insert account.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes into the set that InitFilesDashbordUC created. Calling this before Init leaves
        /// Permissions null.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            UcFilesDashboardResponse res = new UcFilesDashboardResponse();
            Permissions.Path = this.txtPath.Text;
            Permissions.SourceAccount = this.txtSourceAccount.Text;
            Permissions.SourceAccountSid = m_sourceAccountSid;
            Permissions.TargetAccount = this.txtTargetAccount.Text;
            Permissions.TargetAccountSid = m_targetAccountSid;

            // Taken from the sub-folder checkbox; it is not tied to whether the object is a file
            // or a folder.
            Permissions.Recursive = this.ckbRecoursive.Checked;
            // Any state other than Add, including the designer default where Add is checked, is
            // handled by this test: Add when checked, otherwise Replace.
            Permissions.PermissionMigrationType = this.rbAdd.Checked ? (int) MigrationType.Add : (int)MigrationType.Replace;
            Permissions.OperationType = (int)FileAccessOperationType.MIGRATION;

            // The chained assignment stores the instance selection in both the SelectedInstances
            // property and the response.
            res.SelectedInstances = SelectedInstances = advinstance.SelectedInstances;
            res.Tag = Permissions;
            return res;
        }

        public string GetDescription()
        {
            return @"This action replaces Access Control Entries for a user account with another user account for a file / folder on all selected computers. Please provide the names for the user account to be replaced and the new user account. You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The picker is set to multi-select at enterprise-domain scope over LDAP,
        /// and it lists users, built-in groups, well-known principals and the universal, global and
        /// domain-local groups.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ObjectPicker.ObjectPickerSettings objectPickerSettings1 = new ObjectPicker.ObjectPickerSettings();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.txtTargetAccount = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.rbReplace = new System.Windows.Forms.RadioButton();
            this.txtSourceAccount = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label2 = new DevComponents.DotNetBar.LabelX();
            this.rbAdd = new System.Windows.Forms.RadioButton();
            this.label4 = new DevComponents.DotNetBar.LabelX();
            this.ckbRecoursive = new System.Windows.Forms.CheckBox();
            this.txtPath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.btnBrowseUserSource = new DevComponents.DotNetBar.ButtonX();
            this.btnBrowseUserTarget = new DevComponents.DotNetBar.ButtonX();
            this.ObjectPickerComponent1 = new ObjectPicker.ObjectPickerComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(10, 106);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(36, 15);
            this.labelX2.TabIndex = 81;
            this.labelX2.Text = "Action:";
            // 
            // txtTargetAccount
            // 
            this.txtTargetAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTargetAccount.Border.Class = "TextBoxBorder";
            this.txtTargetAccount.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtTargetAccount.Location = new System.Drawing.Point(104, 78);
            this.txtTargetAccount.Name = "txtTargetAccount";
            this.txtTargetAccount.Size = new System.Drawing.Size(281, 20);
            this.txtTargetAccount.TabIndex = 1;
            this.txtTargetAccount.TextChanged += new System.EventHandler(this.txtTargetAccount_TextChanged);
            // 
            // rbReplace
            // 
            this.rbReplace.AutoSize = true;
            this.rbReplace.Location = new System.Drawing.Point(163, 104);
            this.rbReplace.Name = "rbReplace";
            this.rbReplace.Size = new System.Drawing.Size(65, 17);
            this.rbReplace.TabIndex = 3;
            this.rbReplace.Text = "Replace";
            this.rbReplace.UseVisualStyleBackColor = true;
            // 
            // txtSourceAccount
            // 
            this.txtSourceAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSourceAccount.Border.Class = "TextBoxBorder";
            this.txtSourceAccount.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSourceAccount.Location = new System.Drawing.Point(104, 43);
            this.txtSourceAccount.Name = "txtSourceAccount";
            this.txtSourceAccount.Size = new System.Drawing.Size(281, 20);
            this.txtSourceAccount.TabIndex = 0;
            this.txtSourceAccount.TextChanged += new System.EventHandler(this.txtSourceAccount_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackgroundStyle.Class = "";
            this.label2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 15);
            this.label2.TabIndex = 73;
            this.label2.Text = "Selected Path:";
            // 
            // rbAdd
            // 
            this.rbAdd.AutoSize = true;
            this.rbAdd.Checked = true;
            this.rbAdd.Location = new System.Drawing.Point(104, 104);
            this.rbAdd.Name = "rbAdd";
            this.rbAdd.Size = new System.Drawing.Size(44, 17);
            this.rbAdd.TabIndex = 2;
            this.rbAdd.TabStop = true;
            this.rbAdd.Text = "Add";
            this.rbAdd.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackgroundStyle.Class = "";
            this.label4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label4.Location = new System.Drawing.Point(10, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 15);
            this.label4.TabIndex = 74;
            this.label4.Text = "Source Account:";
            // 
            // ckbRecoursive
            // 
            this.ckbRecoursive.AutoSize = true;
            this.ckbRecoursive.Location = new System.Drawing.Point(103, 127);
            this.ckbRecoursive.Name = "ckbRecoursive";
            this.ckbRecoursive.Size = new System.Drawing.Size(131, 17);
            this.ckbRecoursive.TabIndex = 4;
            this.ckbRecoursive.Text = "Apply to all sub folders";
            this.ckbRecoursive.UseVisualStyleBackColor = true;
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Border.Class = "TextBoxBorder";
            this.txtPath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtPath.Location = new System.Drawing.Point(104, 10);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(308, 20);
            this.txtPath.TabIndex = 5;
            this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 83);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(80, 15);
            this.labelX1.TabIndex = 77;
            this.labelX1.Text = "Target Account:";
            // 
            // btnBrowseUserSource
            // 
            this.btnBrowseUserSource.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowseUserSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseUserSource.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowseUserSource.Location = new System.Drawing.Point(391, 44);
            this.btnBrowseUserSource.Name = "btnBrowseUserSource";
            this.btnBrowseUserSource.Size = new System.Drawing.Size(21, 19);
            this.btnBrowseUserSource.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowseUserSource.TabIndex = 82;
            this.btnBrowseUserSource.TabStop = false;
            this.btnBrowseUserSource.Text = "...";
            this.btnBrowseUserSource.Click += new System.EventHandler(this.btnBrowseSourceUser_Click);
            this.btnBrowseUserSource.Leave += new System.EventHandler(this.btnBrowseUserSource_Leave);
            // 
            // btnBrowseUserTarget
            // 
            this.btnBrowseUserTarget.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowseUserTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseUserTarget.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowseUserTarget.Location = new System.Drawing.Point(391, 79);
            this.btnBrowseUserTarget.Name = "btnBrowseUserTarget";
            this.btnBrowseUserTarget.Size = new System.Drawing.Size(21, 19);
            this.btnBrowseUserTarget.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowseUserTarget.TabIndex = 83;
            this.btnBrowseUserTarget.TabStop = false;
            this.btnBrowseUserTarget.Text = "...";
            this.btnBrowseUserTarget.Click += new System.EventHandler(this.btnBrowseUserTarget_Click);
            this.btnBrowseUserTarget.Leave += new System.EventHandler(this.btnBrowseUserTarget_Leave);
            // 
            // ObjectPickerComponent1
            // 
            objectPickerSettings1.DownLevelFilter = ObjectPicker.ObjectPickerDownlevelFilter.ALL_WELLKNOWN_SIDS;
            objectPickerSettings1.MultiSelect = true;
            objectPickerSettings1.Scope = ObjectPicker.ObjectPickerScopeType.ENTERPRISE_DOMAIN;
            objectPickerSettings1.ScopeOptions = ObjectPicker.ObjectPickerScopeOptions.PROVIDER_LDAP | ObjectPicker.ObjectPickerScopeOptions.SELECT_USERS;
            objectPickerSettings1.SkipTargetComputerDCCheck = true;
            objectPickerSettings1.UpLevelFilter = ObjectPicker.ObjectPickerUplevelFilter.INCLUDE_ADVANCED_VIEW | ObjectPicker.ObjectPickerUplevelFilter.USERS | ObjectPicker.ObjectPickerUplevelFilter.BUILTIN_GROUPS | ObjectPicker.ObjectPickerUplevelFilter.WELL_KNOWN_PRINCIPALS | ObjectPicker.ObjectPickerUplevelFilter.UNIVERSAL_GROUPS_DL | ObjectPicker.ObjectPickerUplevelFilter.UNIVERSAL_GROUPS_SE | ObjectPicker.ObjectPickerUplevelFilter.GLOBAL_GROUPS_DL | ObjectPicker.ObjectPickerUplevelFilter.GLOBAL_GROUPS_SE | ObjectPicker.ObjectPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL | ObjectPicker.ObjectPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE;
            this.ObjectPickerComponent1.Settings = objectPickerSettings1;
            // 
            // ucMigrationSingle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnBrowseUserTarget);
            this.Controls.Add(this.btnBrowseUserSource);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.txtTargetAccount);
            this.Controls.Add(this.rbReplace);
            this.Controls.Add(this.txtSourceAccount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rbAdd);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ckbRecoursive);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.labelX1);
            this.Name = "ucMigrationSingle";
            this.Size = new System.Drawing.Size(422, 150);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
