/*
 * Collects the inputs for revoking an account's permissions on a file or folder and returns them
 * as an NTFSPermissionSet. CreateAdvancedControl must run before the other members, because
 * InitFilesDashbordUC, Validate and GetFilesDashbordUCResponse all use the ucAdvInstances view it
 * creates. InitFilesDashbordUC fills the path, loads the instance keys for the file or folder into
 * that view and creates the permission set. Validate then checks the view and the form, and
 * GetFilesDashbordUCResponse copies the form values into the set. The browse button opens the
 * object picker, which fills the account box and records the account SID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.Controls.FileMaster;
using CalnoRix.FileMasterEngine;
using CalnoRix.NTFSPermissions;
using CalnoRix.ObjectPicker;
using FolderTreeNode = CalnoRix.FileMasterUI.Controls.FolderTreeNode;
namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public partial class ucRevokePermission : UserControl, IFilesDashboardUC
    {
        #region fields

        protected int _originalHeight;

        /// <summary>
        /// Lookups use a lower-cased key, so entries must be keyed in lower case to be found.
        /// </summary>
        protected Dictionary<string, EngineFileInfo> _files;
        protected Dictionary<string, EngineFolderInfo> _folders;

        /// <summary>
        /// SID of the account last chosen in the picker; it is kept when the picker returns no SID
        /// and is not reset by typing in the account box.
        /// </summary>
        private string _accountSource;
        /// <summary>
        /// Created by InitFilesDashbordUC, so GetFilesDashbordUCResponse dereferences it only after
        /// that call.
        /// </summary>
        private NTFSPermissionSet _permissions;
        private string _sourcePath;
        private Dashboards.Shared.ProviderDescriptor[] _selectedInstances;
        private ucAdvInstances _instancesView;

        #endregion

        public ucRevokePermission()
        {
            InitializeComponent();
            _originalHeight = Size.Height;
        }

        public NTFSPermissionSet Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        public string FullPath
        {
            get { return _sourcePath; }
            protected set { _sourcePath = value; }
        }

        public Dashboards.Shared.ProviderDescriptor[] SelectedInstances
        {
            get => _selectedInstances;
            protected set { _selectedInstances = value; }
        }

        #region Implementation of IFilesDashbordUC

        private void txtSourcePath_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(txtPath, null);
        }

        private void txtAccountSource_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(txtAccount, null);
        }

        private void rbAllow_CheckedChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(groupBox1, null);
        }

        private void rbDeny_CheckedChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(groupBox1, null);
        }

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            // The two names match when the user is logged on with a local rather than a domain
            // account, so browsing the directory is turned off.
            if (Environment.UserDomainName == Environment.MachineName)
            {
                btnBrowseUserSource.Enabled = false;
            }

            FullPath = txtPath.Text = request.Path;

            _files = request.Files;
            _folders = request.Folders;

            // request.Tag must hold a boxed FileSystemObjectType or this cast throws; for any
            // other value neither case runs, but Permissions is still created.
            FileSystemObjectType result = (FileSystemObjectType)request.Tag;
            switch (result)
            {
                case FileSystemObjectType.File:
                    // Files are keyed by name alone, e.g. "C:\Data\Report.txt" becomes
                    // "Report.txt" and is looked up as "report.txt"; a missing key throws
                    // KeyNotFoundException.
                    FullPath = Path.GetFileName(request.Path);

                    _instancesView.Init(
                        _folders,
                        _files,
                        _files[FullPath.ToLower()].Instances.Keys.ToArray(),
                        request.CheckedInstances);

                    break;
                case FileSystemObjectType.Folder:
                    // Folders are looked up by the full request path in lower case.
                    _instancesView.Init(
                        _folders,
                        _files,
                        _folders[FullPath.ToLower()].Instances.Keys.ToArray(),
                        request.CheckedInstances);
                    break;
            }

            Permissions = new NTFSPermissionSet(result);

            return "Revoke Permission";
        }

        public Control CreateAdvancedControl()
        {
            _instancesView = new ucAdvInstances();
            return _instancesView;
        }

        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            // Checks stop at the first failure, so at most one new error icon is set per call.
            if (!_instancesView.Validate())
            {
                return false;
            }

            // Only null or empty text is rejected, so a path of spaces passes.
            if (string.IsNullOrEmpty(txtPath.Text))
            {
                errorProvider1.SetIconAlignment(txtPath, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(txtPath, "Please insert source path.");
                return false;
            }

            if (string.IsNullOrEmpty(txtAccount.Text))
            {
                errorProvider1.SetIconAlignment(txtAccount, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(txtAccount, "Please insert account.");
                return false;
            }

            // Either or both boxes may be checked, but at least one is required.
            if (!rbAllow.Checked && !rbDeny.Checked)
            {
                errorProvider1.SetError(groupBox1, "Please choose Allow and/or Deny to revoke.");
                return false;
            }


            return true;
        }

        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            UcFilesDashboardResponse response = new UcFilesDashboardResponse();

            // Also stores the selection on this control.
            response.SelectedInstances = SelectedInstances = _instancesView.SelectedInstances;

            // Writes into the same set on each call, so a set returned earlier changes too.
            Permissions.Path = txtPath.Text;
            Permissions.SourceAccount = txtAccount.Text;
            // Null when no account was chosen through the picker.
            Permissions.SourceAccountSid = _accountSource;
            Permissions.Recursive = ckbRecoursive.Checked;

            Permissions.Allow = rbAllow.Checked;
            Permissions.Deny = rbDeny.Checked;
            Permissions.OperationType = OperationTypes.Revokes;

            response.Tag = Permissions;

            return response;
        }

        public string GetDescription()
        {
            return
                @"This action modifies the security descriptors for the specified file / folder. Provide an account name to modify in the object’s ACL. You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        #endregion

        #region Implementation of Object picker

        /// <summary>
        /// Key preview is turned off while the picker is open so the parent form does not handle
        /// its keystrokes; btn_Search_Leave turns it back on.
        /// </summary>
        private void btnBrowseUserSource_Click(object sender, EventArgs e)
        {
            try
            {
                if (ParentForm != null)
                {
                    ParentForm.KeyPreview = false;
                }

                ADObject[] objects = _picker.ShowDialog(this);
                // Only the first picked object is used; an empty array throws here and lands in
                // the catch, which shows the error.
                if (objects == null || objects[0] == null) return;

                txtAccount.Text = GetObject(objects[0]);

                if (string.IsNullOrEmpty(txtAccount.Text))
                {
                    errorProvider1.SetError(txtAccount, "Failed retrieve account name.");
                }
            }
            catch
            {
                errorProvider1.SetError(txtAccount, "Failed retrieve account name.");
            }
        }

        /// <summary>
        /// Sets _accountSource as a side effect when a SID is available; any exception yields an
        /// empty string, which the caller reports as an error.
        /// </summary>
        private string GetObject(ADObject item)
        {
            try
            {
                if (item == null) return string.Empty;

                var sid = item.GetSid();
                if (sid != null) _accountSource = sid.Value;
                return item.GetLoginName();
            }
            catch
            {
                return string.Empty;
            }
        }

        private void btn_Search_Leave(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.KeyPreview = true;
            }
        }

        #endregion
    }
}
