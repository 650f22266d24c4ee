/*
 * A WinForms step for a copy-or-move dialog that fills a read-only source box and an editable
 * target box from a request, checks the target, and packs the user's choices into a response. It
 * has a file mode and a folder mode, chosen by whether the request carries a files dictionary.
 * CreateAdvancedControl must run before InitFilesDashbordUC or Validate, because both use the
 * folder selector it creates. FullPath is shared state: initialization sets it, tree selection
 * replaces it, and GetFilesDashbordUCResponse overwrites it with the source text.
 */
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterUI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public class ucCopyMove : UserControl, IFilesDashboardUC
    {
        /// <summary>
        /// Set only in file mode, by GetFilesDashbordUCResponse, to the target folder joined with
        /// the source file name.
        /// </summary>
        private string _targetFilePath;
        private string _targetPath;
        private string fullPath;

        private bool _isMoveOperation;
        private CopyMoveAttributes _attributes;

        /// <summary>
        /// Backs SelectedInstances, copied from the selector when the response is built.
        /// </summary>
        private Dashboards.Shared.ProviderDescriptor[] _instances;

        private ucAdvFolders _selector;

        #region ctor and public properties

        public ucCopyMove()
        {
            InitializeComponent();

            // Captured after InitializeComponent, so it holds the designer height of 111.
            this._originalHeight = this.Size.Height;
        }

        public string TargetFilePath
        {
            get { return _targetFilePath; }
            private set { _targetFilePath = value; }
        }
        
        public bool IsMoveOperation
        {
            get { return _isMoveOperation; }
            private set { _isMoveOperation = value; }
        }

        public string TargetPath
        {
            get { return _targetPath; }
            private set { _targetPath = value; }
        }

        /// <summary>
        /// Read live from the checkbox rather than stored.
        /// </summary>
        public bool Overwrite
        {
            get { return this.cbxOverwite.Checked; }
        }

        public string FullPath
        {
            get
            {
                return fullPath;
            }
            protected set
            {
                fullPath = value;
            }
        }

        public CopyMoveAttributes Attributes
        {
            get
            {
                return _attributes;
            }
            set
            {
                _attributes = value;
            }
        }

        #endregion

        public Dashboards.Shared.ProviderDescriptor[] SelectedInstances
        {
            get {return _instances; }
            protected set {_instances = value; }
        }

        #region IFilesDashboardUC Members

        /// <summary>
        /// Both dictionaries are looked up by a lower-cased key: the file name in file mode and the
        /// whole path in folder mode. The dictionary indexer throws if the key is absent. Returns
        /// the dialog title.
        /// </summary>
        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            _folders = request.Folders;
            _files = request.Files;

            sourceFolder.Text = request.Path;
            this.FullPath = request.Path;

            if (_files != null)
            {
                // Adds a backslash after the colon when the path has none, so "C:" becomes "C:\".
                // Replace acts on every colon in the string.
                if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
                {
                    request.Path = request.Path.Replace(":", @":\");
                }

                // In file mode FullPath becomes the parent directory, e.g. "C:\data\a.txt" gives
                // "C:\data".
                _selector.Init(_folders, _files, _files[Path.GetFileName(request.Path).ToLower()].Instances.Keys.ToArray(), request.Path, request.Nodes, request.CheckedInstances, false);
                this.FullPath = Path.GetDirectoryName(request.Path);
            }
            else
            {
                _selector.Init(_folders, _files, _folders[request.Path.ToLower()].Instances.Keys.ToArray(), request.Path, request.Nodes, request.CheckedInstances, false);
            }

            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
            {
                request.Path = request.Path.Replace(":", @":\");
            }
            // The default target equals the source folder, or the parent folder in file mode, so
            // Validate rejects it until the user or a tree selection changes it.
            targetFolder.Text = FullPath;
            
            if (_files != null)
            {
                // FullPath is the parent directory here, so for "C:\data\a.txt" the title ends in
                // "data".
                return "Copy / Move " + Path.GetFileName(FullPath);
            }
            else
            {
                // Written back so the caller sees the folder path used.
                request.Path = FullPath;
                return "Copy / Move " + FullPath;
            }

        }

        /// <summary>
        /// The selector's tree selection drives FullPath and the target box through
        /// OnTreeViewAfterSelect.
        /// </summary>
        public Control CreateAdvancedControl()
        {
            _selector = new ucAdvFolders();

            _selector.TreeViewAfterSelect += new EventHandler<TreeViewEventArgs>(OnTreeViewAfterSelect);
            return _selector;
        }

        private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            FolderTreeNode folderTree = e.Node as FolderTreeNode;

            this.FullPath = folderTree.RelativaPath;
            // Setting Text fires targetFolder_TextChanged, which clears any shown error.
            targetFolder.Text = folderTree.RelativaPath;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure; all path comparisons ignore case.
        /// With source "C:\data\a.txt", the target "c:\DATA" fails the parent-folder check and
        /// "\share" fails the relative check.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            try
            {
                if (!_selector.Validate())
                {
                    return false;
                }

                if (string.Compare(sourceFolder.Text, targetFolder.Text, true) == 0)
                {
                    _errorProvider.SetIconAlignment(targetFolder, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(targetFolder, "Invalid target.\r\nTarget and source folders can't be identical.");
                    return false;
                }

                if (String.IsNullOrEmpty(targetFolder.Text))
                {
                    _errorProvider.SetIconAlignment(targetFolder, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(targetFolder, "Target can't be empty.");
                    return false;
                }

                if (targetFolder.Text.StartsWith("\\"))
                {
                    _errorProvider.SetIconAlignment(targetFolder, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(targetFolder, "Target path must be relative.");
                    return false;
                }

                if (string.Compare(targetFolder.Text, Path.GetDirectoryName(sourceFolder.Text), true) == 0)
                {
                    _errorProvider.SetIconAlignment(targetFolder, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(targetFolder, "Invalid target.\r\nTarget and source folders can't be identical.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _errorProvider.SetIconAlignment(targetFolder, ErrorIconAlignment.MiddleLeft);
                _errorProvider.SetError(targetFolder, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Each call replaces Attributes and updates FullPath, TargetPath and IsMoveOperation as
        /// side effects.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            UcFilesDashboardResponse response = new UcFilesDashboardResponse();

            response.SelectedInstances = this.SelectedInstances = _selector.SelectedInstances;
            
            response.Source = FullPath = sourceFolder.Text;
            response.Target = TargetPath = targetFolder.Text;
            IsMoveOperation = moveRadioBtn.Checked;

            // A bare drive such as "D:" gets a backslash before Path.Combine. Otherwise the
            // combine would give the drive-relative "D:a.txt" instead of "D:\a.txt".
            if (response.Source.EndsWith(":"))
            {
                response.Source = response.Source + @"\";
            }

            if (response.Target.EndsWith(":"))
            {
                response.Target = response.Target + @"\";
            }

            // In file mode the target names the file, not the folder: target "D:\" and source
            // "C:\data\a.txt" give "D:\a.txt".
            if (_files != null)
            {
                response.Target = TargetFilePath = Path.Combine(response.Target, Path.GetFileName(sourceFolder.Text));
            }

            this.Attributes = new CopyMoveAttributes();
            Attributes.IsMoveOperation = this.IsMoveOperation;
            Attributes.Overwrite = this.Overwrite;
            Attributes.IsIgnoreFailure = cbxIgnoreFailure.Checked;

            // The caller receives the flags through the untyped Tag.
            response.Tag = this.Attributes;

            return response;
        }

        public string GetDescription()
        {
            return "This action copies or moves files and folders locally within the selected machine/s. Please select a new destination for the files or folders. You can expand the “Targets” panel in order to choose the operation target/s.";
        }
        #endregion


        /// <summary>
        /// Any edit removes the error set by Validate.
        /// </summary>
        private void targetFolder_TextChanged(object sender, EventArgs e)
        {
            _errorProvider.SetError(targetFolder, null);
        }

        #region Properties

        protected int _originalHeight;

        /// <summary>
        /// Keyed by lower-cased path or file name. In folder mode _files is null.
        /// </summary>
        protected Dictionary<string, CalnoRix.FileMasterEngine.EngineFolderInfo> _folders;
        protected Dictionary<string, CalnoRix.FileMasterEngine.EngineFileInfo> _files;

        #endregion

        #region Component Designer generated code

        private IContainer components;
        private ErrorProvider _errorProvider;
        protected DevComponents.DotNetBar.Controls.CheckBoxX cbxOverwite;
        protected RadioButton moveRadioBtn;
        protected RadioButton copyRadioBtn;
        protected TextBox sourceFolder;
        protected TextBox targetFolder;
        protected Label label4;
        protected Label label5;
        protected Label label2;
        protected DevComponents.DotNetBar.Controls.CheckBoxX cbxIgnoreFailure;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copy is checked by default, so IsMoveOperation stays false unless Move is picked. The
        /// source box is disabled, so only the target can be edited.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this._errorProvider = new ErrorProvider(this.components);
            this.cbxOverwite = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.moveRadioBtn = new RadioButton();
            this.copyRadioBtn = new RadioButton();
            this.sourceFolder = new TextBox();
            this.targetFolder = new TextBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label2 = new Label();
            this.cbxIgnoreFailure = new DevComponents.DotNetBar.Controls.CheckBoxX();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // cbxOverwite
            // 
            this.cbxOverwite.BackColor = Color.Transparent;
            this.cbxOverwite.BackgroundStyle.Class = "";
            this.cbxOverwite.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxOverwite.FocusCuesEnabled = false;
            this.cbxOverwite.Location = new Point(62, 85);
            this.cbxOverwite.Name = "cbxOverwite";
            this.cbxOverwite.Size = new Size(100, 23);
            this.cbxOverwite.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxOverwite.TabIndex = 4;
            this.cbxOverwite.Text = "Overwrite";
            // 
            // moveRadioBtn
            // 
            this.moveRadioBtn.AutoSize = true;
            this.moveRadioBtn.BackColor = Color.Transparent;
            this.moveRadioBtn.Location = new Point(118, 62);
            this.moveRadioBtn.Name = "moveRadioBtn";
            this.moveRadioBtn.Size = new Size(52, 17);
            this.moveRadioBtn.TabIndex = 3;
            this.moveRadioBtn.Text = "Move";
            this.moveRadioBtn.UseVisualStyleBackColor = false;
            // 
            // copyRadioBtn
            // 
            this.copyRadioBtn.AutoSize = true;
            this.copyRadioBtn.BackColor = Color.Transparent;
            this.copyRadioBtn.Checked = true;
            this.copyRadioBtn.Location = new Point(65, 62);
            this.copyRadioBtn.Name = "copyRadioBtn";
            this.copyRadioBtn.Size = new Size(49, 17);
            this.copyRadioBtn.TabIndex = 2;
            this.copyRadioBtn.TabStop = true;
            this.copyRadioBtn.Text = "Copy";
            this.copyRadioBtn.UseVisualStyleBackColor = false;
            // 
            // sourceFolder
            // 
            this.sourceFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sourceFolder.Enabled = false;
            this.sourceFolder.Location = new Point(65, 10);
            this.sourceFolder.Name = "sourceFolder";
            this.sourceFolder.Size = new Size(347, 20);
            this.sourceFolder.TabIndex = 0;
            // 
            // targetFolder
            // 
            this.targetFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.targetFolder.Location = new Point(65, 36);
            this.targetFolder.Name = "targetFolder";
            this.targetFolder.Size = new Size(347, 20);
            this.targetFolder.TabIndex = 1;
            this.targetFolder.TextChanged += new EventHandler(this.targetFolder_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(10, 15);
            this.label4.Name = "label4";
            this.label4.Size = new Size(44, 13);
            this.label4.TabIndex = 35;
            this.label4.Text = "Source:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = Color.Transparent;
            this.label5.Location = new Point(11, 64);
            this.label5.Name = "label5";
            this.label5.Size = new Size(40, 13);
            this.label5.TabIndex = 33;
            this.label5.Text = "Action:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(10, 41);
            this.label2.Name = "label2";
            this.label2.Size = new Size(41, 13);
            this.label2.TabIndex = 34;
            this.label2.Text = "Target:";
            // 
            // cbxIgnoreFailure
            // 
            this.cbxIgnoreFailure.BackColor = Color.Transparent;
            this.cbxIgnoreFailure.BackgroundStyle.Class = "";
            this.cbxIgnoreFailure.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxIgnoreFailure.FocusCuesEnabled = false;
            this.cbxIgnoreFailure.Location = new Point(139, 85);
            this.cbxIgnoreFailure.Name = "cbxIgnoreFailure";
            this.cbxIgnoreFailure.Size = new Size(100, 23);
            this.cbxIgnoreFailure.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxIgnoreFailure.TabIndex = 36;
            this.cbxIgnoreFailure.Text = "Ignore Failures";
            // 
            // ucCopyMove
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.cbxIgnoreFailure);
            this.Controls.Add(this.cbxOverwite);
            this.Controls.Add(this.moveRadioBtn);
            this.Controls.Add(this.copyRadioBtn);
            this.Controls.Add(this.sourceFolder);
            this.Controls.Add(this.targetFolder);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Name = "ucCopyMove";
            this.Size = new Size(422, 111);
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Holds the three operation flags, which default to false. GetFilesDashbordUCResponse fills
    /// them and passes them in the response Tag.
    /// </summary>
    public class CopyMoveAttributes
    {
        private bool _isMoveOperation;
        private bool _overwrite;
        private bool _ignoreFailure;

        public CopyMoveAttributes()
        {

        }

        public bool IsMoveOperation
        {
            get { return _isMoveOperation; }
            set { _isMoveOperation = value; }
        }

        public bool Overwrite
        {
            get { return _overwrite; }
            set { _overwrite = value; }
        }

        public bool IsIgnoreFailure
        {
            get { return _ignoreFailure; }
            set { _ignoreFailure = value; }
        }
    }
}
