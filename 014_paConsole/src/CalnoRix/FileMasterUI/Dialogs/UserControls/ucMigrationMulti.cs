/*
 * Builds a permission-migration request for one selected file or folder from a CSV of account
 * pairs, a Add/Replace/Remove choice and a recursion flag. The host must call
 * CreateAdvancedControl before InitFilesDashbordUC, because initialization passes the available
 * instances to the ucAdvInstances control it creates. InitFilesDashbordUC creates a fresh
 * NTFSPermissionSet. Validate then fills its MigrationCollection from the CSV.
 * GetFilesDashbordUCResponse sets the remaining fields and returns the set as the response Tag.
 * Validate must succeed before the response is taken, or MigrationCollection is not filled from
 * the current file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Dashboards.Shared;
using CalnoRix.MasterService;
using CalnoRix.FileMasterEngine;
using CalnoRix.NTFSPermissions;
using CalnoRix.General;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucMigrationMulti : System.Windows.Forms.UserControl, IFilesDashboardUC
    {
        private NTFSPermissionSet _permissions;
        private FileSystemObjectType _type;

        /// <summary>
        /// InitFilesDashbordUC assigns only the dictionary that matches the object type. The other
        /// keeps its previous value, null on first use, and is passed to _advInstances as it
        /// stands.
        /// </summary>
        protected Dictionary<string, EngineFileInfo> _files;
        protected Dictionary<string, EngineFolderInfo> _folders;
        ProviderDescriptor[] _selectedInstances;
        string _fullPath;

        /// <summary>
        /// Taken after InitializeComponent, so it is the height the designer code sets, 115.
        /// </summary>
        protected int  _originalHeight;

        ucAdvInstances _advInstances;
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("CalnoRix.FileMasterUI.Dialogs.UserControls.ucMigrationMulti");
        private System.ComponentModel.IContainer components;
        private OpenFileDialog openFileDialog;
        private ErrorProvider errorProvider;
        protected DevComponents.DotNetBar.LabelX labelX1;
        protected DevComponents.DotNetBar.LabelX label2;
        protected DevComponents.DotNetBar.LabelX labelX2;
        private System.Windows.Forms.RadioButton rbAdvAdd;
        private System.Windows.Forms.CheckBox ckbRecursive;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtFilePathToLoad;
        private System.Windows.Forms.RadioButton rbAdvRemove;
        private System.Windows.Forms.RadioButton rbAdvReplace;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtPath;
        protected DevComponents.DotNetBar.ButtonX btnBrowse;

        public ucMigrationMulti()
        {
            InitializeComponent();

            _originalHeight = this.Size.Height;
        }

        public NTFSPermissionSet Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        public ProviderDescriptor[] SelectedInstances
        {
            get { return _selectedInstances; }
            protected set { _selectedInstances = value; }
        }

        public string FullPath
        {
            get { return _fullPath; }
            protected set { _fullPath = value; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Key preview is switched off while the file dialog is in use and switched back on in
            // btnBrowse_Leave when focus leaves the button.
            if (this.ParentForm != null)
            {
                this.ParentForm.KeyPreview = false;
            }

            openFileDialog.Filter = "(*.csv)|*.csv";
            // Clearing FileName stops the dialog from preselecting the previously chosen file.
            openFileDialog.FileName = "";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtFilePathToLoad.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Returns false, with the message shown on the CSV path box, if reading fails or anything
        /// throws. That includes a null Permissions when InitFilesDashbordUC has not run. Each CSV
        /// row becomes one MigrationAccounts: column 0 is the source account, column 1 the target,
        /// and further columns are ignored. A one-column row leaves the target unset.
        /// </summary>
        private bool LoadMigrationAccounts()
        {
            bool b = true;

            try
            {
                var rows = (CalnoRix.General.sxCSVFile.ReadCSVFile(this.txtFilePathToLoad.Text, out var rowCount, out var columnCount, 0, Encoding.Default, out var error));
                // A non-null error string signals a read failure. It is rethrown so the catch
                // below reports it the same way as any exception.
                if (error != null)
                {
                    throw new Exception(error);
                }

                MigrationAccountsCollection accounts = new MigrationAccountsCollection();
                for (int i = 0; i < rowCount; i++)
                {
                    MigrationAccounts account = new MigrationAccounts();

                    for (int j = 0; j < columnCount; j++)
                    {
                        if (j == 0)
                        {
                            account.SourceAccount = rows[i, j];
                        }
                        else if (j == 1)
                        {
                            account.TargetAccount = rows[i, j];
                        }
                    }

                    accounts.Add(account);
                }

                // Replaces any collection from an earlier Validate call, so repeated validation
                // does not add duplicate pairs.
                this.Permissions.MigrationCollection = accounts;
            }
            catch (Exception ex)
            {
                errorProvider.SetError(this.txtFilePathToLoad, ex.Message);
                b = false;
            }

            return b;
        }

        #region IFilesDashboardUC Members

        /// <summary>
        /// Tag must hold a FileSystemObjectType or the cast throws. For a file, only the name part
        /// is looked up, lowercased, in _files. For example, a path ending in Report.TXT is looked
        /// up as "report.txt". For a folder, the whole path is lowercased. A missing key throws
        /// KeyNotFoundException. The instance keys of the found entry become the choices offered
        /// with request.CheckedInstances. Any other type skips both branches, but txtPath is still
        /// filled.
        /// </summary>
        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            _type = (FileSystemObjectType)request.Tag;
            Permissions = new NTFSPermissionSet(_type);

            switch (_type)
            {
                case FileSystemObjectType.File:
                    FullPath = System.IO.Path.GetFileName(request.Path);

                    _files = request.Files;
                    this._advInstances.Init(this._folders, this._files, this._files[this.FullPath.ToLower()].Instances.Keys.ToArray(), request.CheckedInstances);
                    break;
                case FileSystemObjectType.Folder:
                    FullPath = request.Path;

                    _folders = request.Folders;
                    this._advInstances.Init(this._folders, this._files, this._folders[this.FullPath.ToLower()].Instances.Keys.ToArray(), request.CheckedInstances);
                    break;
            }

            this.txtPath.Text = request.Path;

            return "Migrate";
        }

        /// <summary>
        /// Each call replaces _advInstances, so the instance that InitFilesDashbordUC initializes
        /// is the latest one created here.
        /// </summary>
        public Control CreateAdvancedControl()
        {
            _advInstances = new ucAdvInstances();
            return _advInstances;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one error icon shows at a
        /// time. The instance selection is checked first, then the selected path, the CSV path, the
        /// file's existence, and finally the CSV load. The load also writes
        /// Permissions.MigrationCollection.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (_advInstances.ValidateChildControl() == false)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.txtPath.Text))
            {
                errorProvider.SetIconAlignment(this.txtPath, ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(this.txtPath, "Please insert file path.");
                return false;
            }

            if (string.IsNullOrEmpty(this.txtFilePathToLoad.Text))
            {
                errorProvider.SetIconAlignment(this.txtFilePathToLoad, ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(this.txtFilePathToLoad, "Please insert file path to load accounts.");
                return false;
            }

            try
            {
                if (File.Exists(this.txtFilePathToLoad.Text) == false)
                {
                    errorProvider.SetIconAlignment(this.txtFilePathToLoad, ErrorIconAlignment.MiddleLeft);
                    errorProvider.SetError(this.txtFilePathToLoad, "File is not exist.");
                    return false;
                }
            }
            catch (Exception EX)
            {
                errorProvider.SetIconAlignment(this.txtFilePathToLoad, ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(this.txtFilePathToLoad, EX.Message);
                return false;
            }

            try
            {
                if (LoadMigrationAccounts() == false)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _log.Error("Unexpected error occurred.\r\n" + CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
                return false;
            }

            return true;
        }

        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            UcFilesDashboardResponse response = new UcFilesDashboardResponse();

            Permissions.Path = this.txtPath.Text;
            Permissions.Recursive = ckbRecursive.Checked;
            // If Add is checked the type is Add, else if Replace is checked it is Replace, and
            // otherwise it is Remove. Add is checked by default in InitializeComponent.
            Permissions.PermissionMigrationType = this.rbAdvAdd.Checked ? MigrationType.Add : (this.rbAdvReplace.Checked ? MigrationType.Replace : MigrationType.Remove);
            Permissions.OperationType = OperationType.Migrate;

            // The chained assignment keeps the selection in the SelectedInstances property and
            // also returns it in the response.
            response.SelectedInstances = SelectedInstances = _advInstances.SelectedInstances;
            response.Tag = Permissions;

            return response;
        }

        public string GetDescription()
        {
            // The no-header rule matters because LoadMigrationAccounts treats every row as an
            // account pair. A header line would become a migration entry.
            return "This action replaces Access Control Entries for a user account with another user account for a file / folder on all selected computers. Please provide a comma-delimited list of accounts to be translated. The CSV file should contain two columns, the old account names and new account names in the format of DOMAINNAME/username, with no header row. You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        #endregion

        private void txtBaseFolder_Click(object sender, EventArgs e)
        {
            // Clicking a text box clears its error icon. Validate sets the icon again on its next
            // failing run.
            errorProvider.SetError(txtPath, null);
        }

        private void txtFilePathToLoad_Click(object sender, EventArgs e)
        {
            errorProvider.SetError(txtFilePathToLoad, null);
        }

        private void btnBrowse_Leave(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                this.ParentForm.KeyPreview = true;
            }
        }

        /// <summary>
        /// ErrorProvider is created with the components container, so disposing the container
        /// releases it too.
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
        /// Sets fixed positions for all controls. Add is preselected, and only the two text boxes
        /// and the browse button have event handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.label2 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.rbAdvAdd = new System.Windows.Forms.RadioButton();
            this.ckbRecursive = new System.Windows.Forms.CheckBox();
            this.txtFilePathToLoad = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.rbAdvRemove = new System.Windows.Forms.RadioButton();
            this.rbAdvReplace = new System.Windows.Forms.RadioButton();
            this.txtPath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(10, 69);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(36, 15);
            this.labelX1.TabIndex = 97;
            this.labelX1.Text = "Action:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackgroundStyle.Class = "";
            this.label2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 15);
            this.label2.TabIndex = 95;
            this.label2.Text = "Selected Path:";
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(10, 46);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(92, 15);
            this.labelX2.TabIndex = 90;
            this.labelX2.Text = "File Path To Load:";
            // 
            // rbAdvAdd
            // 
            this.rbAdvAdd.AutoSize = true;
            this.rbAdvAdd.Checked = true;
            this.rbAdvAdd.Location = new System.Drawing.Point(125, 67);
            this.rbAdvAdd.Name = "rbAdvAdd";
            this.rbAdvAdd.Size = new System.Drawing.Size(44, 17);
            this.rbAdvAdd.TabIndex = 2;
            this.rbAdvAdd.TabStop = true;
            this.rbAdvAdd.Text = "Add";
            this.rbAdvAdd.UseVisualStyleBackColor = true;
            // 
            // ckbRecursive
            // 
            this.ckbRecursive.AutoSize = true;
            this.ckbRecursive.Location = new System.Drawing.Point(124, 90);
            this.ckbRecursive.Name = "ckbRecoursive";
            this.ckbRecursive.Size = new System.Drawing.Size(131, 17);
            this.ckbRecursive.TabIndex = 5;
            this.ckbRecursive.Text = "Apply to all sub folders";
            this.ckbRecursive.UseVisualStyleBackColor = true;
            // 
            // txtFilePathToLoad
            // 
            this.txtFilePathToLoad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilePathToLoad.Border.Class = "TextBoxBorder";
            this.txtFilePathToLoad.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFilePathToLoad.Location = new System.Drawing.Point(125, 41);
            this.txtFilePathToLoad.MinimumSize = new System.Drawing.Size(0, 20);
            this.txtFilePathToLoad.Name = "txtFilePathToLoad";
            this.txtFilePathToLoad.Size = new System.Drawing.Size(262, 20);
            this.txtFilePathToLoad.TabIndex = 1;
            this.txtFilePathToLoad.Click += new System.EventHandler(this.txtFilePathToLoad_Click);
            // 
            // rbAdvRemove
            // 
            this.rbAdvRemove.AutoSize = true;
            this.rbAdvRemove.Location = new System.Drawing.Point(246, 67);
            this.rbAdvRemove.Name = "rbAdvRemove";
            this.rbAdvRemove.Size = new System.Drawing.Size(65, 17);
            this.rbAdvRemove.TabIndex = 4;
            this.rbAdvRemove.Text = "Remove";
            this.rbAdvRemove.UseVisualStyleBackColor = true;
            // 
            // rbAdvReplace
            // 
            this.rbAdvReplace.AutoSize = true;
            this.rbAdvReplace.Location = new System.Drawing.Point(175, 67);
            this.rbAdvReplace.Name = "rbAdvReplace";
            this.rbAdvReplace.Size = new System.Drawing.Size(65, 17);
            this.rbAdvReplace.TabIndex = 3;
            this.rbAdvReplace.Text = "Replace";
            this.rbAdvReplace.UseVisualStyleBackColor = true;
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Border.Class = "TextBoxBorder";
            this.txtPath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtPath.Location = new System.Drawing.Point(125, 10);
            this.txtPath.MinimumSize = new System.Drawing.Size(0, 20);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(287, 20);
            this.txtPath.TabIndex = 6;
            this.txtPath.Click += new System.EventHandler(this.txtBaseFolder_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(392, 41);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(20, 20);
            this.btnBrowse.TabIndex = 0;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.btnBrowse.Leave += new System.EventHandler(this.btnBrowse_Leave);
            // 
            // ucMigrationMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.rbAdvAdd);
            this.Controls.Add(this.ckbRecursive);
            this.Controls.Add(this.txtFilePathToLoad);
            this.Controls.Add(this.rbAdvRemove);
            this.Controls.Add(this.rbAdvReplace);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.btnBrowse);
            this.Name = "ucMigrationMulti";
            this.Size = new System.Drawing.Size(422, 115);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
