/*
 * Dashboard user control that gathers a source path, an account and an NTFS permission set for an
 * add or replace permission action. The host must call CreateAdvancedControl first, because
 * InitFilesDashbordUC and Validate both use the _advControl it creates. After that come
 * InitFilesDashbordUC, then Validate, then GetFilesDashbordUCResponse, which writes the form
 * inputs into Permissions and returns that set as the response Tag. The browse button opens an
 * object picker, and the picked account fills the account box and stores its SID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;

using Dashboards.Shared;
using CalnoRix.FileMasterUI.Dialogs.UserControls;

using CalnoRix.General;
using CalnoRix.FileMasterEngine;
using CalnoRix.NTFSPermissions;
using CalnoRix.ObjectPicker;
using System.Diagnostics;
using System.Security.Principal;

using DevComponents.DotNetBar;
using System.Linq;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucAddReplacePermission : UserControl, IFilesDashboardUC
    {
        #region Members

        FileSystemObjectType _type;
        /// <summary>
        /// Set only by GetUserName after a picker selection; typing in the account box by hand
        /// leaves it unchanged.
        /// </summary>
        string _sourceAccountSid;
        NTFSPermissionSet _permissions;
        string _fullPath;
        ProviderDescriptor[] _selectedInstances;

        protected int _originalHeight;
        /// <summary>
        /// Both dictionaries are keyed by lowercased full path, which is why lookups use
        /// FullPath.ToLower().
        /// </summary>
        protected Dictionary<string, EngineFileInfo> _files;
        protected Dictionary<string, EngineFolderInfo> _folders;
        ucAdvInstances _advControl;

        IContainer components;
        ErrorProvider errorProvider;
        protected ucNTFSPermissionBox ntfsPermissionBox1;
        CheckBox ckbRecoursive;
        protected TextBoxX txtAccount;
        protected LabelX label4;
        protected TextBoxX txtPath;
        protected LabelX label2;
        ButtonX btnBrowse;
        ObjectPickerComponent objectPickerComponent;
        #endregion
        #region Constructor

        public ucAddReplacePermission()
        {
            InitializeComponent();
            _originalHeight = this.Size.Height;
        }

        #endregion
        #region Properties

        public NTFSPermissionSet Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }
        public string FullPath
        {
            get { return _fullPath; }
            protected set { _fullPath = value; }
        }

        public ProviderDescriptor[] SelectedInstances
        {
            get { return _selectedInstances; }
            protected set { _selectedInstances = value; }
        }
        #endregion
        #region IFilesDashboardUC

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            try
            {
                // A domain name equal to the machine name means a local logon; the picker below is
                // scoped to the enterprise domain, so browsing is turned off.
                if (Environment.UserDomainName == Environment.MachineName)
                    btnBrowse.Enabled = false;

                this.FullPath = request.Path;
                this._files = request.Files;
                this._folders = request.Folders;

                // Files win when the request carries both dictionaries. With neither, _type keeps
                // its default value and _advControl is not initialized here.
                if (this._files != null)
                {
                    this._type = FileSystemObjectType.File;
                    EngineFileInfo fileInfo;
                    // If the path is not in the dictionary, the targets control is left
                    // uninitialized by this call.
                    if (this._files.TryGetValue(this.FullPath.ToLower(), out fileInfo))
                        _advControl.Init(this._folders, this._files, fileInfo.Instances.Keys.ToArray(), request.CheckedInstances);
                }
                else if (this._folders != null)
                {
                    this._type = FileSystemObjectType.Folder;
                    EngineFolderInfo folderInfo;
                    if (this._folders.TryGetValue(this.FullPath.ToLower(), out folderInfo))
                        _advControl.Init(this._folders, this._files, folderInfo.Instances.Keys.ToArray(), request.CheckedInstances);
                }
                // A new set replaces any earlier one each time this runs;
                // GetFilesDashbordUCResponse fills this same object.
                this.Permissions = new NTFSPermissionSet(_type);
                ntfsPermissionBox1.Init(this.Permissions);
                // The path comes from request.Tag only when it is a string; otherwise the box is
                // empty and Validate will reject it.
                txtPath.Text = request.Tag as string;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the title is still returned with
                // whatever state was set before the failure.
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Unexpected error occurred during initialize user control for Add/Replace Permission.\r\n" +
                    sxEventLog.GetExceptionDescription(ex, true));
            }

            return "Add/Replace Permissions";
        }

        public Control CreateAdvancedControl()
        {
            _advControl = new ucAdvInstances();
            return _advControl;
        }

        /// <summary>
        /// Checks run in a fixed order (targets, path, account) and stop at the first failure, so
        /// at most one new error icon appears per call.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (!_advControl.ValidateChildControl())
                return false;

            if (string.IsNullOrEmpty(txtPath.Text))
            {
                errorProvider.SetIconAlignment(txtPath, ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(txtPath, "Please insert source path.");
                return false;
            }

            if (string.IsNullOrEmpty(txtAccount.Text))
            {
                errorProvider.SetIconAlignment(txtAccount, ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(txtAccount, "Please insert account.");
                return false;
            }

            return true;
        }

        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            // The chained assignment stores the chosen targets both in this control's
            // SelectedInstances and in the response.
            UcFilesDashboardResponse response = new UcFilesDashboardResponse
            {
                SelectedInstances = SelectedInstances = _advControl.SelectedInstances
            };
            // Mutates and returns the same Permissions instance on every call.
            Permissions.Path = txtPath.Text;
            Permissions.SourceAccount = txtAccount.Text;
            Permissions.SourceAccountSid = _sourceAccountSid;
            Permissions.Recursive = ckbRecoursive.Checked;
            response.Tag = Permissions;
            return response;
        }

        public string GetDescription()
        {
            return "This action modifies the security descriptors for the specified file / folder. Provide an account name to modify in the object’s ACL. You can expand the “Targets” panel in order to choose the operation target/s.";
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Any edit clears the error icon that Validate set on this box.
        /// </summary>
        private void path_TextChanged(object sender, EventArgs e)
        {
            errorProvider.SetError(txtPath, null);
        }

        private void account_TextChanged(object sender, EventArgs e)
        {
            errorProvider.SetError(txtAccount, null);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                // Form key preview is turned off while the picker is open and turned back on in
                // btnBrowse_Leave.
                if (this.ParentForm != null)
                    this.ParentForm.KeyPreview = false;

                ADObject[] pickUsers = objectPickerComponent.ShowDialog(this);
                // A null result means nothing was picked; the picker is single-select, so only the
                // first element is read.
                if (pickUsers == null)
                    return;

                txtAccount.Text = GetUserName(pickUsers[0]);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unexpected error occurred during formated user account name.\r\nError: " + ex.Message);
            }
        }

        /// <summary>
        /// Besides returning the login name, this records the account SID as a side effect, and
        /// only when one is available.
        /// </summary>
        string GetUserName(ADObject user)
        {
            if (user == null)
                return string.Empty;
            var sid = user.GetSid();
            if (sid != null)
                _sourceAccountSid = sid.Value;
            return user.GetLoginName();
        }

        private void btnBrowse_Leave(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
                this.ParentForm.KeyPreview = true;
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
        /// The picker is configured for single selection across the enterprise domain, allowing
        /// users plus built-in, universal, global and domain-local groups and well-known
        /// principals.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ObjectPickerSettings objectPickerSettings = new ObjectPickerSettings();
            errorProvider = new ErrorProvider(components);
            ckbRecoursive = new CheckBox();
            txtAccount = new TextBoxX();
            label4 = new LabelX();
            txtPath = new TextBoxX();
            label2 = new LabelX();
            ntfsPermissionBox1 = new ucNTFSPermissionBox();
            objectPickerComponent = new ObjectPickerComponent(components);
            btnBrowse = new ButtonX();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            SuspendLayout();
            errorProvider.ContainerControl = this;
            ckbRecoursive.AutoSize = true;
            ckbRecoursive.Location = new System.Drawing.Point(10, 284);
            ckbRecoursive.Name = "ckbRecoursive";
            ckbRecoursive.Size = new System.Drawing.Size(131, 17);
            ckbRecoursive.TabIndex = 4;
            ckbRecoursive.Text = "Apply to all sub folders";
            ckbRecoursive.UseVisualStyleBackColor = true;
            txtAccount.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtAccount.Border.Class = "TextBoxBorder";
            txtAccount.Border.CornerType = eCornerType.Square;
            txtAccount.Location = new System.Drawing.Point(132, 46);
            txtAccount.Name = "txtAccount";
            txtAccount.Size = new System.Drawing.Size(248, 20);
            txtAccount.TabIndex = 2;
            txtAccount.TextChanged += new System.EventHandler(account_TextChanged);
            label4.AutoSize = true;
            label4.BackgroundStyle.Class = "";
            label4.BackgroundStyle.CornerType = eCornerType.Square;
            label4.Location = new System.Drawing.Point(10, 51);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(91, 15);
            label4.TabIndex = 56;
            label4.Text = "Selected Account:";
            txtPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtPath.Border.Class = "TextBoxBorder";
            txtPath.Border.CornerType = eCornerType.Square;
            txtPath.Location = new System.Drawing.Point(132, 10);
            txtPath.Name = "txtPath";
            txtPath.Size = new System.Drawing.Size(280, 20);
            txtPath.TabIndex = 0;
            txtPath.TextChanged += new System.EventHandler(path_TextChanged);
            label2.AutoSize = true;
            label2.BackgroundStyle.Class = "";
            label2.BackgroundStyle.CornerType = eCornerType.Square;
            label2.Location = new System.Drawing.Point(10, 15);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(74, 15);
            label2.TabIndex = 54;
            label2.Text = "Selected Path:";
            ntfsPermissionBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ntfsPermissionBox1.BackColor = System.Drawing.Color.Transparent;
            ntfsPermissionBox1.Location = new System.Drawing.Point(5, 79);
            ntfsPermissionBox1.Margin = new Padding(4);
            ntfsPermissionBox1.Name = "ntfsPermissionBox1";
            ntfsPermissionBox1.Size = new System.Drawing.Size(411, 203);
            ntfsPermissionBox1.TabIndex = 3;
            objectPickerSettings.DownLevelFilter = ObjectPickerDownlevelFilter.ALL_WELLKNOWN_SIDS;
            objectPickerSettings.MultiSelect = false;
            objectPickerSettings.Scope = ObjectPickerScopeType.ENTERPRISE_DOMAIN;
            objectPickerSettings.ScopeOptions = ObjectPickerScopeOptions.PROVIDER_LDAP | ObjectPickerScopeOptions.SELECT_USERS;
            objectPickerSettings.SkipTargetComputerDCCheck = true;
            objectPickerSettings.UpLevelFilter = ObjectPickerUplevelFilter.INCLUDE_ADVANCED_VIEW | ObjectPickerUplevelFilter.USERS
                | ObjectPickerUplevelFilter.BUILTIN_GROUPS | ObjectPickerUplevelFilter.WELL_KNOWN_PRINCIPALS
                | ObjectPickerUplevelFilter.UNIVERSAL_GROUPS_DL | ObjectPickerUplevelFilter.UNIVERSAL_GROUPS_SE
                | ObjectPickerUplevelFilter.GLOBAL_GROUPS_DL | ObjectPickerUplevelFilter.GLOBAL_GROUPS_SE
                | ObjectPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL | ObjectPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE;
            objectPickerComponent.Settings = objectPickerSettings;
            btnBrowse.AccessibleRole = AccessibleRole.PushButton;
            btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowse.ColorTable = eButtonColor.OrangeWithBackground;
            btnBrowse.Location = new System.Drawing.Point(387, 46);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(25, 20);
            btnBrowse.Style = eDotNetBarStyle.StyleManagerControlled;
            btnBrowse.TabIndex = 1;
            btnBrowse.Text = "...";
            btnBrowse.Click += new System.EventHandler(btnBrowse_Click);
            btnBrowse.Leave += new System.EventHandler(btnBrowse_Leave);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnBrowse);
            Controls.Add(ntfsPermissionBox1);
            Controls.Add(ckbRecoursive);
            Controls.Add(txtAccount);
            Controls.Add(label4);
            Controls.Add(txtPath);
            Controls.Add(label2);
            Name = "ucAddReplacePermission";
            Size = new System.Drawing.Size(422, 307);
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
